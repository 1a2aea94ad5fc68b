// Stand-in for the TORTATEC back end's database: in-memory state seeded from seed.json, plus the geometry and price rules.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server
{
    public class Seed
    {
        public SeedSettings Settings;
        public Dictionary<string, string> AppVersion;
        public List<SeedStation> Stations;
        public List<SeedRoute> Routes;
        public List<SeedRegion> Regions;
        public List<SeedWindow> PriceByTime, PriceByStopStation, PriceByRegions;
        public List<SeedStation> Places;
        public List<SeedDriver> Drivers;
        public List<Customer> Customers;
    }

    public class SeedSettings
    {
        public int OTPDuration, NearbyRadiusMeters, ReverseRadiusMeters, SpeedKmh, FreeWaitMinutes, WaitBlockMinutes, WaitBlockPrice, VndPerPoint;
        public string Hotline;
    }

    public class SeedStation
    {
        public string Oid, Name, Address;
        public double Lat, Lng;
    }

    public class SeedRoute
    {
        public string Oid, Code, Name;
        public int Capacity, Price;
        public List<string> Departures;
        public List<SeedStop> Stops;
    }

    public class SeedStop
    {
        public string Station;
        public int Offset, Wait;
    }

    public class SeedRegion
    {
        public string Oid, Code, Name;
        public List<double[]> Points;
    }

    public class SeedWindow
    {
        public string Oid, Name;
        public TimeSpan Start, End;
        public List<SeedPrice> Items;

        public bool Contains(TimeSpan t)
        {
            TimeSpan end = End == TimeSpan.Zero ? TimeSpan.FromDays(1) : End;
            return Start <= end ? Start <= t && t < end : t >= Start || t < end;
        }
    }

    public class SeedPrice
    {
        public string Description, From, To;
        public TimeSpan Block;
        public int Price;
    }

    public class SeedDriver
    {
        public string Oid, Name, Phone, Plate, VehicleOid, VehicleId, AvatarUrl;
        public double Lat, Lng;
    }

    public class Customer
    {
        public Guid Oid;
        public string Code, Phone, ContactPhone, Password, PasswordHash, FullName, Email, Address, AvatarURL;
        public int Gender, Score;
        public DateTime BirthDay;
        public bool Active;
    }

    public class Otp
    {
        public string Phone, Code, Purpose;
        public DateTime ExpiresAt;
    }

    // A location of an order, in the app's LocationApiModel shape: PickOnTime = arrival there, WaitingTime = departure.
    public class Stop
    {
        public Guid LocationOid;
        public string LocationName, Address, RegionOid;
        public int Order;
        public bool Status;
        public DateTime PickOnTime, WaitingTime;
        public double AddressLat, AddressLng;
        public List<string> ListRegionOid;
    }

    public class Order
    {
        public Guid Oid, CustomerOid;
        public string Code, TicketId, Description, CustomerNote, Promotion, CancelReason;
        public Passenger PassengerInfo;
        public int ServiceType, Status, PaymentType, NextStop = 1;
        public List<Stop> Locations;
        public bool Timer;
        public DateTime AppointmentTime, IssueDate, AcceptedOn, ArrivedOn, OnboardOn, CompletedOn, PaidOn, CancelledOn;
        public TimeSpan Estimate;
        public double Price, ExpectedTotal, Total; // Price: the app's own reckoning; ExpectedTotal: the server's
        public SeedDriver Driver;
        public double DriverLat, DriverLng;
    }

    public static class Codes
    {
        public const int Success = 0, LoginInvalid = 10, ClientAccountNotExists = 11, AccountNotActivate = 12, AccountAlreadyExists = 13,
            UserPwdNotMatch = 14, ClientVerifyCodeNotFound = 15, OutsideOperatingArea = 6, NoCurrentTrip = 30, TripNotComplete = 130,
            CancelNotAllowed = 131, NotLoggedIn = 301, ValidationError = 400, NotFound = 404, NoPricePolicy = 405, WrongState = 409;
        public const int TaxiByHour = 70, TaxiByPickupPoint = 71;
        public const int New = 0, Accepted = 1, DriverArrived = 2, OnTrip = 3, AtStopPoint = 4, Completed = 5, Paid = 6, Rejected = 7, Obsolete = 9;
    }

    public class Store
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public Seed Data;
        public List<SeedStation> Places;
        public Dictionary<string, Customer> Customers = new Dictionary<string, Customer>();
        public Dictionary<string, Guid> Tokens = new Dictionary<string, Guid>();
        public Dictionary<string, Otp> Otps = new Dictionary<string, Otp>();
        public List<Order> Orders = new List<Order>();
        public Dictionary<string, (byte[] Bytes, string Type)> Avatars = new Dictionary<string, (byte[], string)>();
        public ConcurrentDictionary<string, Guid> Connections = new ConcurrentDictionary<string, Guid>();
        private int customerCount, orderCount;

        public Store(string seedFile)
        {
            Data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Json);
            Places = Data.Places.Concat(Data.Stations).ToList();
            foreach (Customer customer in Data.Customers)
            {
                Add(customer).Active = true;
            }
        }

        public static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("tortatec:" + password)));
        }

        public static string Phone(string phone)
        {
            phone = (phone ?? string.Empty).Trim().Replace(" ", string.Empty);
            return phone.StartsWith("+84") ? "0" + phone.Substring(3) : phone;
        }

        // Registers a customer given with a plain Password (from the data file or the app), kept only as its hash.
        public Customer Add(Customer customer)
        {
            (customer.Oid, customer.Code, customer.Phone) = (Guid.NewGuid(), "KH" + (++customerCount).ToString("D4"), Phone(customer.Phone));
            (customer.ContactPhone, customer.PasswordHash, customer.Password) = (customer.Phone, Hash(customer.Password), null);
            Customers[customer.Phone] = customer;
            return customer;
        }

        public Customer Find(string phone)
        {
            Customers.TryGetValue(Phone(phone), out Customer customer);
            return customer;
        }

        public Customer ByToken(string token)
        {
            if (token == null || !Tokens.TryGetValue(token, out Guid oid))
            {
                return null;
            }
            return Customers.Values.FirstOrDefault(c => c.Oid == oid);
        }

        public string NewToken(Customer customer)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            Tokens[token] = customer.Oid;
            return token;
        }

        public Otp NewOtp(string phone, string purpose)
        {
            Otp otp = new Otp
            {
                Phone = Phone(phone),
                Purpose = purpose,
                Code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"),
                ExpiresAt = DateTime.Now.AddSeconds(Data.Settings.OTPDuration)
            };
            Otps[otp.Phone] = otp;
            return otp;
        }

        public bool CheckOtp(string phone, string purpose, string code)
        {
            return Otps.TryGetValue(Phone(phone), out Otp otp) && otp.Purpose == purpose && otp.Code == (code ?? string.Empty).Trim() && otp.ExpiresAt > DateTime.Now;
        }

        public void AddOrder(Order order)
        {
            order.Oid = Guid.NewGuid();
            order.IssueDate = DateTime.Now;
            order.Code = "DH" + DateTime.Now.ToString("yyMMdd") + (++orderCount).ToString("D4");
            Orders.Add(order);
        }

        public void RevokeTokens(Guid customerOid)
        {
            foreach (string token in Tokens.Where(t => t.Value == customerOid).Select(t => t.Key).ToList())
            {
                Tokens.Remove(token);
            }
        }

        public static string Derive(string seed, int n)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(seed + "/" + n))).ToString();
        }

        public Order ActiveOrder(Guid customerOid)
        {
            return Orders.LastOrDefault(o => o.CustomerOid == customerOid && o.Status <= Codes.Completed);
        }

        public List<string> ConnectionsOf(Guid customerOid)
        {
            return Connections.Where(c => c.Value == customerOid).Select(c => c.Key).ToList();
        }

        public SeedStation Station(string oid)
        {
            return Data.Stations.First(s => s.Oid == oid);
        }

        // Regions whose polygon holds the point (ray casting on Lat/Lng).
        public List<string> RegionsAt(double lat, double lng)
        {
            List<string> result = new List<string>();
            foreach (SeedRegion region in Data.Regions)
            {
                bool inside = false;
                List<double[]> p = region.Points;
                for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
                {
                    if ((p[i][1] > lng) != (p[j][1] > lng) && lat < (p[j][0] - p[i][0]) * (lng - p[i][1]) / (p[j][1] - p[i][1]) + p[i][0])
                    {
                        inside = !inside;
                    }
                }
                if (inside)
                {
                    result.Add(region.Oid);
                }
            }
            return result;
        }

        public static double Meters(double lat1, double lng1, double lat2, double lng2)
        {
            double rad = Math.PI / 180, dLat = (lat2 - lat1) * rad, dLng = (lng2 - lng1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public static SeedWindow Window(List<SeedWindow> windows, DateTime at)
        {
            return windows.FirstOrDefault(w => w.Contains(at.TimeOfDay));
        }

        // Hourly rent: each block of the window covers its Block of time for its Price; the last block repeats.
        public List<(SeedPrice Item, TimeSpan From)> HourBlocks(TimeSpan duration, DateTime at)
        {
            List<(SeedPrice, TimeSpan)> blocks = new List<(SeedPrice, TimeSpan)>();
            SeedWindow window = Window(Data.PriceByTime, at);
            TimeSpan covered = TimeSpan.Zero;
            for (int i = 0; window != null && covered < duration; i++)
            {
                SeedPrice item = window.Items[Math.Min(i, window.Items.Count - 1)];
                blocks.Add((item, covered));
                covered += item.Block;
            }
            return blocks;
        }

        // Price of the i-th stop (1-based): the region-pair price for the first, the stop-station policy for the others.
        public int? StopPrice(Order order, int i, DateTime at)
        {
            if (i == 1)
            {
                SeedWindow window = Window(Data.PriceByRegions, at);
                List<SeedPrice> items = window?.Items.Where(p => order.Locations[0].ListRegionOid.Contains(p.From) && order.Locations[1].ListRegionOid.Contains(p.To)).ToList();
                return items == null || items.Count == 0 ? null : items.Min(p => p.Price);
            }
            SeedWindow stations = Window(Data.PriceByStopStation, at);
            return stations?.Items[Math.Min(i - 1, stations.Items.Count - 1)].Price;
        }

        public double? ExpectedPrice(Order order, DateTime at)
        {
            if (order.ServiceType == Codes.TaxiByHour)
            {
                List<(SeedPrice Item, TimeSpan From)> blocks = HourBlocks(order.Estimate, at);
                return blocks.Count == 0 ? null : blocks.Sum(b => b.Item.Price);
            }
            double sum = 0;
            for (int i = 1; i < order.Locations.Count; i++)
            {
                int? price = StopPrice(order, i, at);
                if (price == null)
                {
                    return null;
                }
                sum += price.Value;
            }
            return sum;
        }
    }
}
