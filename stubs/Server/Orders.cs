// Stand-in for the TORTATEC back end's sales orders: booking, current trip, cancel, bill, history, and the operator
// calls that play the driver's side of an order, each pushing the hub event SignalRService listens for.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;

namespace Server
{
    public class Passenger
    {
        public string PassengerOid, UserName, ContactPhone;
    }

    public static partial class Program
    {
        private static object CurrentOf(Order o)
        {
            return new
            {
                SalesOrderOid = o.Oid.ToString(), o.ServiceType, o.PassengerInfo, o.Locations, o.Description, o.Timer,
                o.AppointmentTime, o.Estimate, o.Promotion, Price = o.ExpectedTotal, TotalFinal = o.Total, o.Status, IsPassengerReceived = o.Status >= Codes.OnTrip,
                DriverOid = o.Driver?.Oid, DriverName = o.Driver?.Name, DriverPhone = o.Driver?.Phone, DriverAvatarUrl = o.Driver?.AvatarUrl,
                VehicleOid = o.Driver?.VehicleOid, LicensePlateNumber = o.Driver?.Plate,
                DoorToDoorTripOid = o.Driver == null ? null : Store.Derive(o.Driver.Oid, o.AcceptedOn.DayOfYear),
                Possition = new { Lat = o.DriverLat, Lng = o.DriverLng }
            };
        }

        private static object Ticket(Order o, string root)
        {
            return new
            {
                QRCodeData = root + "ticket/" + o.TicketId, OFAmount = (int)o.Total, TransactionSid = o.Code, VehicleId = o.Driver?.VehicleId,
                PrintedOn = o.CompletedOn.ToString("dd/MM/yyyy HH:mm"), S.Data.Settings.Hotline
            };
        }

        private static object Row(int order, string name, DateTime from, DateTime to, string address, double total)
        {
            return new { DisplayOrder = order, ServiceName = name, StartedOn = from, EndedOn = to, Address = address, Duration = to - from, ItemTotal = total };
        }

        private static object Item(int order, string name, bool waiting, DateTime from, DateTime to, string address, double total, List<object> rows)
        {
            return new
            {
                DisplayOrder = order, ServiceName = name, IsWaiting = waiting, StartedOn = from, EndedOn = to, Address = address,
                Duration = to - from, ItemTotal = total, ItemBillingDetailModels = rows
            };
        }

        // The bill as of its completion (or as of now while the trip runs): pickup row, then the hours or the stops with their waiting.
        private static (object Bill, double Total) Bill(Order o, string root)
        {
            DateTime end = o.CompletedOn != default ? o.CompletedOn : DateTime.Now;
            Stop pickup = o.Locations[0];
            List<object> details = new List<object> { Item(1, "Đón khách", false, o.AcceptedOn, o.OnboardOn, pickup.Address, 0, new List<object>()) };
            double total = 0;
            if (o.ServiceType == Codes.TaxiByHour)
            {
                TimeSpan used = end - o.OnboardOn;
                List<(SeedPrice Item, TimeSpan From)> blocks = S.HourBlocks(used > o.Estimate ? used : o.Estimate, o.OnboardOn);
                List<object> rows = blocks.Select((b, i) => Row(i + 1, b.Item.Description, o.OnboardOn + b.From, o.OnboardOn + b.From + b.Item.Block, pickup.Address, b.Item.Price)).ToList();
                total = blocks.Sum(b => b.Item.Price);
                details.Add(Item(2, "Thuê xe theo giờ", false, o.OnboardOn, end, o.Locations[o.Locations.Count - 1].Address, total, rows));
            }
            else
            {
                SeedSettings set = S.Data.Settings;
                DateTime previous = o.OnboardOn;
                for (int i = 1; i < o.Locations.Count; i++)
                {
                    Stop s = o.Locations[i];
                    DateTime arrived = s.PickOnTime != default ? s.PickOnTime : end;
                    double price = S.StopPrice(o, i, o.OnboardOn) ?? 0;
                    total += price;
                    details.Add(Item(details.Count + 1, "Điểm dừng " + i, false, previous, arrived, s.Address, price, new List<object>()));
                    previous = arrived;
                    if (s.WaitingTime > s.PickOnTime && s.PickOnTime != default)
                    {
                        TimeSpan free = TimeSpan.FromMinutes(set.FreeWaitMinutes), block = TimeSpan.FromMinutes(set.WaitBlockMinutes);
                        int count = (int)Math.Ceiling(Math.Max(0, (s.WaitingTime - s.PickOnTime - free).TotalMinutes) / set.WaitBlockMinutes);
                        List<object> rows = Enumerable.Range(0, count).Select(k => Row(k + 1, "Phí chờ " + set.WaitBlockMinutes + " phút", s.PickOnTime + free + block * k, s.PickOnTime + free + block * (k + 1), s.Address, set.WaitBlockPrice)).ToList();
                        total += count * set.WaitBlockPrice;
                        details.Add(Item(details.Count + 1, "Chờ tại điểm dừng " + i, true, s.PickOnTime, s.WaitingTime, s.Address, count * set.WaitBlockPrice, rows));
                        previous = s.WaitingTime;
                    }
                }
            }
            object bill = new
            {
                SalesOrderOid = o.Oid.ToString(), o.Code, DriverName = o.Driver?.Name, DriverPhone = o.Driver?.Phone, o.TicketId, o.ServiceType,
                Total = total, DiscountAmount = 0, TotalFinal = total, o.ExpectedTotal, o.Estimate, NumberOfStopStations = o.Locations.Count - 1,
                TicketInfo = Ticket(o, root), Details = details
            };
            return (bill, total);
        }

        private static Order Owned(HttpContext h, string oid)
        {
            Guid.TryParse(oid, out Guid id);
            Guid me = Me(h).Oid;
            return id == Guid.Empty ? S.ActiveOrder(me) : S.Orders.FirstOrDefault(o => o.Oid == id && o.CustomerOid == me);
        }

        private static void MapOrders(WebApplication app, RouteGroupBuilder auth)
        {
            // The body binds straight into a new order (the app's ApiBookingTripModel fields); the rest is the server's.
            Post<Order>(auth, "/SalesOrder/Booking", (o, h) =>
            {
                Customer me = Me(h);
                if (S.ActiveOrder(me.Oid) != null)
                {
                    return Reply(Codes.TripNotComplete, "Bạn còn một chuyến đi chưa hoàn thành");
                }
                bool hourly = o.ServiceType == Codes.TaxiByHour;
                if (o.Locations == null || o.Locations.Count == 0 || (!hourly && o.ServiceType != Codes.TaxiByPickupPoint))
                {
                    return Reply(Codes.ValidationError, "Thiếu thông tin đơn hàng hoặc loại dịch vụ không hợp lệ");
                }
                if (hourly ? o.Estimate <= TimeSpan.Zero : o.Locations.Count < 2)
                {
                    return Reply(Codes.ValidationError, hourly ? "Vui lòng chọn thời gian thuê" : "Vui lòng chọn điểm dừng");
                }
                o.CustomerOid = me.Oid;
                o.PassengerInfo ??= new Passenger { PassengerOid = me.Oid.ToString(), UserName = me.FullName, ContactPhone = me.Phone };
                for (int i = 0; i < o.Locations.Count; i++)
                {
                    Stop l = o.Locations[i];
                    List<string> regions = l.AddressLat != 0 && l.AddressLng != 0 ? S.RegionsAt(l.AddressLat, l.AddressLng) : new List<string>();
                    (l.LocationOid, l.Order, l.Status, l.PickOnTime, l.WaitingTime, l.ListRegionOid) = (Guid.NewGuid(), i, false, default, default, regions);
                    l.RegionOid = regions.Contains(l.RegionOid) ? l.RegionOid : regions.FirstOrDefault();
                }
                // The pickup, and for a rent by stops every stop, must lie in an operating region (an hourly destination may be a bare address).
                Stop outside = o.Locations.FirstOrDefault(l => l.RegionOid == null && (l.Order == 0 || !hourly));
                if (outside != null)
                {
                    return Reply(Codes.OutsideOperatingArea, "Địa điểm nằm ngoài vùng hoạt động: " + outside.Address);
                }
                double? price = S.ExpectedPrice(o, DateTime.Now);
                if (price == null)
                {
                    return Reply(Codes.NoPricePolicy, "Chưa có bảng giá cho chuyến đi này");
                }
                o.ExpectedTotal = price.Value;
                o.DriverLat = o.Locations[0].AddressLat;
                o.DriverLng = o.Locations[0].AddressLng;
                S.AddOrder(o);
                Log.LogInformation("Order {Code} ({Oid}) booked by {Phone}: service {Type}, {Count} locations, price {Price} (app said {ClientPrice})", o.Code, o.Oid, me.Phone, o.ServiceType, o.Locations.Count, o.ExpectedTotal, o.Price);
                return Ok(o.Oid.ToString(), "Đặt xe thành công");
            });

            Get(auth, "/SalesOrder/Current", h =>
            {
                Order o = S.ActiveOrder(Me(h).Oid);
                return o == null ? Reply(Codes.NoCurrentTrip, "Bạn không có chuyến đi nào") : Ok(CurrentOf(o));
            });

            Get(auth, "/SalesOrder/Trip/{oid}", h =>
            {
                Order o = Owned(h, (string)h.Request.RouteValues["oid"]);
                return o == null ? Reply(Codes.NotFound, "Không tìm thấy chuyến đi", null, 404)
                    : Bare(new { o.PassengerInfo, o.ServiceType, o.Locations, PromotionCode = o.Promotion, Total = o.Total > 0 ? o.Total : o.ExpectedTotal });
            });

            Post<Req>(auth, "/SalesOrder/Cancel", (q, h) =>
            {
                Order o = Owned(h, q.TripOid);
                if (o == null || o.Status > Codes.Completed)
                {
                    return Reply(Codes.NoCurrentTrip, "Không tìm thấy chuyến đi đang hoạt động");
                }
                if (o.Status > Codes.DriverArrived)
                {
                    return Reply(Codes.CancelNotAllowed, "Không thể hủy chuyến khi đã lên xe");
                }
                o.Status = Codes.Obsolete;
                o.CancelledOn = DateTime.Now;
                o.CancelReason = q.Reason ?? q.MessageReason;
                Log.LogInformation("Order {Code} cancelled by the customer: {Reason}", o.Code, o.CancelReason);
                return Ok(null, "Đã hủy chuyến");
            });

            Post<Req>(auth, "/SalesOrder/Bill", (q, h) =>
            {
                Order o = Owned(h, q.TripOid);
                if (o == null || o.Status == Codes.Obsolete || o.Status == Codes.Rejected)
                {
                    return o == null ? Reply(Codes.NotFound, "Không tìm thấy chuyến đi") : Reply(Codes.NoCurrentTrip, "Chuyến đi đã bị hủy nên không có hóa đơn");
                }
                return o.Status < Codes.OnTrip ? Reply(Codes.WrongState, "Chuyến đi chưa bắt đầu nên chưa có hóa đơn") : Ok(Bill(o, Root(h.Request)).Bill);
            });

            Post<Req>(auth, "/SalesOrder/History", (q, h) => Ok(S.Orders.Where(o => o.CustomerOid == Me(h).Oid).OrderByDescending(o => o.IssueDate).Select(o => new
            {
                SalesOrderOid = o.Oid.ToString(), o.Code, o.TicketId, o.IssueDate, o.Status, o.PaymentType, o.ServiceType, o.Total,
                RefererTotal = o.ExpectedTotal, o.Locations[0].Address, ContactName = o.PassengerInfo.UserName, o.PassengerInfo.ContactPhone,
                Description = o.CancelReason ?? o.CustomerNote ?? o.Description, TicketInfo = o.TicketId == null ? null : Ticket(o, Root(h.Request))
            }).ToList()));

            Get(app, "/ticket/{id}", h =>
            {
                Order o = S.Orders.FirstOrDefault(x => x.TicketId == (string)h.Request.RouteValues["id"]);
                return o == null ? Reply(Codes.NotFound, "Không tìm thấy vé", null, 404) : Bare(new { o.TicketId, o.Code, o.Total, o.Status, o.PaymentType, Plate = o.Driver?.Plate, o.CompletedOn });
            });
        }

        // The statuses each operator action starts from.
        private static readonly Dictionary<string, int[]> From = new Dictionary<string, int[]>
        {
            ["accept"] = new[] { Codes.New }, ["arrived"] = new[] { Codes.Accepted }, ["onboard"] = new[] { Codes.DriverArrived },
            ["stopreached"] = new[] { Codes.OnTrip }, ["continue"] = new[] { Codes.AtStopPoint }, ["complete"] = new[] { Codes.OnTrip, Codes.AtStopPoint },
            ["paid"] = new[] { Codes.Completed }, ["reject"] = new[] { Codes.New, Codes.Accepted, Codes.DriverArrived }
        };

        private static void MapOperator(WebApplication app)
        {
            Get(app, "/operator/otp", h => S.Otps.TryGetValue(Store.Phone(h.Request.Query["phone"]), out Otp otp)
                ? Ok(new { otp.Phone, otp.Code, otp.Purpose, otp.ExpiresAt }) : Reply(Codes.NotFound, "Chưa có mã OTP nào gửi tới số này", null, 404));

            Get(app, "/operator/orders", h => Ok(S.Orders.Select(o => new
            {
                o.Oid, o.Code, o.CustomerOid, o.PassengerInfo.ContactPhone, o.ServiceType, o.Status, o.PaymentType, o.ExpectedTotal, o.Total, o.TicketId,
                Driver = o.Driver?.Name, Plate = o.Driver?.Plate, Stops = o.Locations.Count - 1, o.NextStop, o.CancelReason
            }).ToList()));

            // POST /operator/{action}?order=<oid or code> | ?phone=<customer phone, for the current order>
            //   [&driver=<oid, phone or plate>] [&message=<text>] [&payment=1 cash | 2 transfer]
            app.MapPost("/operator/{action}", async (HttpRequest r, string action) =>
            {
                string evt = null;
                object payload = null;
                List<string> targets;
                Order o;
                action = action.ToLowerInvariant();
                lock (S)
                {
                    string key = r.Query["order"], message = r.Query["message"];
                    Customer customer = S.Find(r.Query["phone"]);
                    o = !string.IsNullOrEmpty(key) ? S.Orders.FirstOrDefault(x => x.Oid.ToString() == key.ToLowerInvariant() || x.Code == key)
                        : customer == null ? null : S.ActiveOrder(customer.Oid);
                    if (o == null || !From.ContainsKey(action))
                    {
                        return Reply(Codes.NotFound, o == null ? "Không tìm thấy đơn hàng" : "Không có thao tác " + action, null, 404);
                    }
                    string d = r.Query["driver"];
                    HashSet<string> busy = S.Orders.Where(x => x.Driver != null && x.Status >= Codes.Accepted && x.Status <= Codes.AtStopPoint).Select(x => x.Driver.Oid).ToHashSet();
                    SeedDriver driver = S.Data.Drivers.FirstOrDefault(x => string.IsNullOrEmpty(d) ? !busy.Contains(x.Oid) : x.Oid == d || x.Phone == d || x.Plate == d);
                    Stop stop = o.NextStop < o.Locations.Count ? o.Locations[o.NextStop] : null;
                    if (!From[action].Contains(o.Status) || (action == "stopreached" && stop == null) || (action == "accept" && driver == null))
                    {
                        return Reply(Codes.WrongState, "Không thể " + action + " đơn hàng ở trạng thái " + o.Status + (action == "accept" && driver == null ? " (không có tài xế phù hợp)" : ""), null, 409);
                    }
                    DateTime now = DateTime.Now;
                    switch (action)
                    {
                        case "accept":
                            (o.Driver, o.DriverLat, o.DriverLng, o.AcceptedOn, o.Status, evt) = (driver, driver.Lat, driver.Lng, now, Codes.Accepted, "DriverAcceptedSalesOrder");
                            break;
                        case "arrived":
                            (o.ArrivedOn, o.Locations[0].PickOnTime, o.Locations[0].Status, o.DriverLat, o.DriverLng, o.Status, evt) = (now, now, true, o.Locations[0].AddressLat, o.Locations[0].AddressLng, Codes.DriverArrived, "DriverArrivedVenue");
                            break;
                        case "onboard":
                            (o.OnboardOn, o.Locations[0].WaitingTime, o.Status, evt) = (now, now, Codes.OnTrip, "CustomerOnBoard");
                            break;
                        case "stopreached":
                            (stop.PickOnTime, stop.Status, o.DriverLat, o.DriverLng, o.Status, evt) = (now, true, stop.AddressLat, stop.AddressLng, Codes.AtStopPoint, "ArrivedAtStopPoint");
                            payload = new { SalesOrderOid = o.Oid.ToString(), o.Status, Message = string.IsNullOrEmpty(message) ? "Đã đến điểm dừng " + stop.Order + ": " + stop.Address : message };
                            break;
                        case "continue":
                            (stop.WaitingTime, o.NextStop, o.Status, evt) = (now, o.NextStop + 1, Codes.OnTrip, "ContinueSalesOrder");
                            break;
                        case "complete":
                            foreach (Stop s in o.Locations.Skip(1).Where(s => s.PickOnTime == default))
                            {
                                (s.PickOnTime, s.Status) = (now, true);
                            }
                            Stop last = o.Locations[o.Locations.Count - 1];
                            (o.DriverLat, o.DriverLng) = last.AddressLat != 0 ? (last.AddressLat, last.AddressLng) : (o.DriverLat, o.DriverLng);
                            (o.CompletedOn, o.TicketId) = (now, "VE" + o.Code.Substring(2));
                            (o.Total, o.Status, evt) = (Bill(o, Root(r)).Total, Codes.Completed, "ServiceOrderCompleted");
                            break;
                        case "paid":
                            (o.PaymentType, o.PaidOn, o.Status, evt) = (r.Query["payment"] == "2" ? 2 : 1, now, Codes.Paid, "UpdateCompletedOrderStatus");
                            Customer owner = S.Customers.Values.FirstOrDefault(c => c.Oid == o.CustomerOid);
                            if (owner != null)
                            {
                                owner.Score += (int)(o.Total / S.Data.Settings.VndPerPoint);
                            }
                            break;
                        case "reject":
                            (o.CancelReason, o.CancelledOn, o.Status, evt) = (string.IsNullOrEmpty(message) ? "Tài xế từ chối đơn hàng" : message, now, Codes.Rejected, "SalesOrderRejected");
                            break;
                    }
                    payload ??= new { SalesOrderOid = o.Oid.ToString(), o.Status };
                    targets = S.ConnectionsOf(o.CustomerOid);
                }
                if (targets.Count > 0)
                {
                    await Hub.Clients.Clients(targets).SendAsync(evt, payload);
                }
                Log.LogInformation("Operator {Action} on order {Code}: status {Status}, {Event} pushed to {Count} connection(s)", action, o.Code, o.Status, evt, targets.Count);
                return Ok(new { SalesOrderOid = o.Oid.ToString(), o.Code, o.Status, Event = evt, Pushed = targets.Count, Driver = o.Driver?.Name, Plate = o.Driver?.Plate, o.Total });
            });
        }
    }
}
