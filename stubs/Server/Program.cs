// Stand-in for the TORTATEC back end: the ASP.NET Core host, the SignalR hub, and the account, profile, system,
// region and price-policy routes RestService calls (paths as ApiRoute builds them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    // The hub the app connects to anonymously; a connection is bound to a user through UpdateConnectionID.
    public class CustomerHub : Hub
    {
        public override Task OnDisconnectedAsync(Exception exception)
        {
            Program.S.Connections.TryRemove(Context.ConnectionId, out _);
            return base.OnDisconnectedAsync(exception);
        }
    }

    // One request body type for the small JSON bodies the app posts.
    public class Req
    {
        public string LoginPhoneNumber, Password, ConfirmPassword, FullName, ContactEmail, OTP, OldPassword, NewPassword, ConfirmNewPassword;
        public string ContactPhoneNumber, ContactAddress, AvatarURL, ConnectionID, TripOid, Reason, MessageReason;
        public int Gender;
        public DateTime BirthDay;
        public double Latitude, Longitude;
        public DateTimeOffset RunningTime;
    }

    public static partial class Program
    {
        public static Store S;
        public static ILogger Log;
        public static IHubContext<CustomerHub> Hub;

        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://localhost:5080");
            }
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            S = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.PropertyNamingPolicy = null);
            WebApplication app = builder.Build();
            Log = app.Logger;
            Hub = app.Services.GetRequiredService<IHubContext<CustomerHub>>();
            app.MapHub<CustomerHub>("/hubs/customer");

            RouteGroupBuilder anon = app.MapGroup("/api");
            RouteGroupBuilder auth = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) =>
            {
                string header = ctx.HttpContext.Request.Headers.Authorization.ToString();
                Customer user;
                lock (S)
                {
                    user = S.ByToken(header.StartsWith("Bearer ") ? header.Substring(7).Trim() : null);
                }
                if (user == null)
                {
                    return Reply(Codes.NotLoggedIn, "Bạn chưa đăng nhập hoặc phiên đăng nhập đã hết hạn", null, 401);
                }
                ctx.HttpContext.Items["user"] = user;
                return await next(ctx);
            });
            MapAccounts(app, anon, auth);
            MapSystem(anon);
            MapOrders(app, auth);
            MapRoutes(anon);
            MapMaps(app);
            MapOperator(app);
            app.Run();
        }

        public static IResult Reply(int code, string message, object data = null, int status = 200)
        {
            return Results.Json(new { ErrorCode = code, Oid = (string)null, Message = message, MessageReason = message, Data = data }, Store.Json, statusCode: status);
        }

        public static IResult Ok(object data = null, string message = "Thành công")
        {
            return Reply(Codes.Success, message, data);
        }

        public static IResult Bare(object dto, int status = 200)
        {
            return Results.Json(dto, Store.Json, statusCode: status);
        }

        public static Customer Me(HttpContext context)
        {
            return (Customer)context.Items["user"];
        }

        public static string Root(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host + "/";
        }

        private static void SendOtp(string phone, string purpose)
        {
            Otp otp = S.NewOtp(phone, purpose);
            Log.LogInformation("SMS to {Phone}: one-time code {Code} ({Purpose}), valid {Seconds} s", otp.Phone, otp.Code, purpose, S.Data.Settings.OTPDuration);
        }

        private static object ProfileOf(Customer c)
        {
            return new
            {
                Oid = c.Oid.ToString(), c.Code, c.FullName, c.Gender, c.BirthDay, ContactPhoneNumber = c.ContactPhone,
                ContactEmail = c.Email, ContactAddress = c.Address, c.AvatarURL
            };
        }

        private const string NoAccount = "Số điện thoại chưa được đăng ký", WrongOtp = "Mã OTP không đúng hoặc đã hết hạn",
            Mismatch = "Mật khẩu xác nhận không khớp", WrongPassword = "Mật khẩu không đúng", ShortPassword = "Mật khẩu phải có ít nhất 6 ký tự",
            OtpSent = "Mã OTP đã được gửi tới số điện thoại của bạn";

        // Maps a POST whose JSON body (an empty one when unreadable) is handled under the store's lock.
        public static void Post<T>(IEndpointRouteBuilder group, string path, Func<T, HttpContext, IResult> handler) where T : class, new()
        {
            group.MapPost(path, async (HttpContext h) =>
            {
                T body = null;
                try
                {
                    body = await h.Request.ReadFromJsonAsync<T>(Store.Json);
                }
                catch
                {
                }
                body ??= new T();
                lock (S)
                {
                    return handler(body, h);
                }
            });
        }

        public static void Get(IEndpointRouteBuilder group, string path, Func<HttpContext, IResult> handler)
        {
            group.MapGet(path, (HttpContext h) =>
            {
                lock (S)
                {
                    return handler(h);
                }
            });
        }

        private static void MapAccounts(WebApplication app, RouteGroupBuilder anon, RouteGroupBuilder auth)
        {
            Post<Req>(anon, "/Customer/Login", (q, h) =>
            {
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c == null)
                {
                    return Reply(Codes.ClientAccountNotExists, NoAccount, null, 400);
                }
                if (c.PasswordHash != Store.Hash(q.Password))
                {
                    return Reply(Codes.LoginInvalid, WrongPassword, null, 400);
                }
                if (!c.Active)
                {
                    return Reply(Codes.AccountNotActivate, "Tài khoản chưa được kích hoạt", null, 400);
                }
                return Bare(new { LoginPhoneNumber = c.Phone, Password = (string)null, Token = S.NewToken(c) });
            });

            Post<Req>(anon, "/Customer/Register", (q, h) =>
            {
                if (string.IsNullOrWhiteSpace(q.FullName) || string.IsNullOrWhiteSpace(q.Password) || !Regex.IsMatch(Store.Phone(q.LoginPhoneNumber), "^0[0-9]{9}$"))
                {
                    return Reply(Codes.ValidationError, "Vui lòng nhập đầy đủ thông tin và số điện thoại hợp lệ");
                }
                if (q.Password != q.ConfirmPassword)
                {
                    return Reply(Codes.UserPwdNotMatch, Mismatch);
                }
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c != null && c.Active)
                {
                    return Reply(Codes.AccountAlreadyExists, "Số điện thoại đã được đăng ký");
                }
                c ??= S.Add(new Customer { Phone = q.LoginPhoneNumber });
                c.PasswordHash = Store.Hash(q.Password);
                c.FullName = q.FullName;
                c.Email = q.ContactEmail;
                SendOtp(c.Phone, "register");
                return Ok(null, OtpSent);
            });

            Post<Req>(anon, "/Customer/ConfirmRegisterOTP", (q, h) =>
            {
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c == null || !S.CheckOtp(c.Phone, "register", q.OTP))
                {
                    return c == null ? Reply(Codes.ClientAccountNotExists, NoAccount) : Reply(Codes.ClientVerifyCodeNotFound, WrongOtp);
                }
                c.Active = true;
                S.Otps.Remove(c.Phone);
                return Ok(null, "Tài khoản đã được kích hoạt");
            });

            Post<Req>(anon, "/Customer/ForgotPassword", (q, h) =>
            {
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c == null || !c.Active)
                {
                    return Reply(Codes.ClientAccountNotExists, NoAccount);
                }
                SendOtp(c.Phone, "forgot");
                return Ok(null, OtpSent);
            });

            // The forgot-password code is checked here and again (then used up) by CreatePassword.
            Post<Req>(anon, "/Customer/ConfirmForgotPasswordOTP", (q, h) =>
            {
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c == null || !S.CheckOtp(c.Phone, "forgot", q.OTP))
                {
                    return c == null ? Reply(Codes.ClientAccountNotExists, NoAccount) : Reply(Codes.ClientVerifyCodeNotFound, WrongOtp);
                }
                return Ok(null, "Mã OTP hợp lệ");
            });

            Post<Req>(anon, "/Customer/CreatePassword", (q, h) =>
            {
                Customer c = S.Find(q.LoginPhoneNumber);
                if (c == null || !S.CheckOtp(c.Phone, "forgot", q.OTP))
                {
                    return c == null ? Reply(Codes.ClientAccountNotExists, NoAccount) : Reply(Codes.ClientVerifyCodeNotFound, WrongOtp);
                }
                if (q.Password == null || q.Password.Length < 6 || q.Password != q.ConfirmPassword)
                {
                    return q.Password != q.ConfirmPassword ? Reply(Codes.UserPwdNotMatch, Mismatch) : Reply(Codes.ValidationError, ShortPassword);
                }
                c.PasswordHash = Store.Hash(q.Password);
                S.Otps.Remove(c.Phone);
                S.RevokeTokens(c.Oid);
                return Ok(null, "Đã đặt lại mật khẩu");
            });

            Post<Req>(auth, "/Customer/ChangePassword", (q, h) =>
            {
                Customer c = Me(h);
                if (c.PasswordHash != Store.Hash(q.OldPassword))
                {
                    return Reply(Codes.LoginInvalid, "Mật khẩu cũ không đúng");
                }
                if (q.NewPassword == null || q.NewPassword.Length < 6 || q.NewPassword != q.ConfirmNewPassword)
                {
                    return q.NewPassword != q.ConfirmNewPassword ? Reply(Codes.UserPwdNotMatch, Mismatch) : Reply(Codes.ValidationError, ShortPassword);
                }
                c.PasswordHash = Store.Hash(q.NewPassword);
                return Ok(null, "Đổi mật khẩu thành công");
            });

            Post<Req>(auth, "/Customer/DeleteMe", (q, h) =>
            {
                Customer c = Me(h);
                if (c.PasswordHash != Store.Hash(q.Password))
                {
                    return Reply(Codes.LoginInvalid, WrongPassword);
                }
                S.Customers.Remove(c.Phone);
                S.RevokeTokens(c.Oid);
                foreach (string id in S.ConnectionsOf(c.Oid))
                {
                    S.Connections.TryRemove(id, out _);
                }
                return Ok(null, "Tài khoản đã được xóa");
            });

            Get(auth, "/Customer/Profile", h => Bare(ProfileOf(Me(h))));
            Get(auth, "/Customer/MyScore", h => Ok(Me(h).Score));

            Post<Req>(auth, "/Customer/UpdateProfile", (q, h) =>
            {
                if (string.IsNullOrWhiteSpace(q.FullName))
                {
                    return Reply(Codes.ValidationError, "Vui lòng nhập họ tên");
                }
                Customer c = Me(h);
                c.FullName = q.FullName.Trim();
                c.Gender = q.Gender;
                c.BirthDay = q.BirthDay;
                c.ContactPhone = string.IsNullOrWhiteSpace(q.ContactPhoneNumber) ? c.Phone : q.ContactPhoneNumber.Trim();
                c.Email = q.ContactEmail;
                c.Address = q.ContactAddress;
                c.AvatarURL = q.AvatarURL != null && q.AvatarURL.StartsWith("http") ? q.AvatarURL : c.AvatarURL;
                return Ok(ProfileOf(c), "Cập nhật thông tin thành công");
            });

            // Multipart, one part named "File"; the image is kept and served back at the URL returned in Data.
            auth.MapPost("/Customer/UploadAvatar", async (HttpContext h) =>
            {
                IFormFile file = null;
                MemoryStream stream = new MemoryStream();
                try
                {
                    file = (await h.Request.ReadFormAsync()).Files["File"];
                    await file.CopyToAsync(stream);
                }
                catch
                {
                }
                if (stream.Length == 0)
                {
                    return Reply(Codes.ValidationError, "Không có tệp ảnh (phần \"File\")");
                }
                lock (S)
                {
                    Customer c = Me(h);
                    string ext = Path.GetExtension(file.FileName).ToLowerInvariant();
                    string name = c.Oid.ToString("N") + "-" + S.Avatars.Count + (ext == "" ? ".jpg" : ext);
                    S.Avatars[name] = (stream.ToArray(), ext == ".png" ? "image/png" : "image/jpeg");
                    c.AvatarURL = Root(h.Request) + "avatars/" + name;
                    return Ok(c.AvatarURL, "Cập nhật ảnh đại diện thành công");
                }
            });

            Get(app, "/avatars/{name}", h => S.Avatars.TryGetValue((string)h.Request.RouteValues["name"], out (byte[] Bytes, string Type) image)
                ? Results.Bytes(image.Bytes, image.Type) : Results.NotFound());

            Post<Req>(auth, "/Customer/UpdateConnectionID", (q, h) =>
            {
                if (string.IsNullOrWhiteSpace(q.ConnectionID))
                {
                    return Reply(Codes.ValidationError, "Thiếu ConnectionID");
                }
                S.Connections[q.ConnectionID] = Me(h).Oid;
                return Ok(null, "Đã cập nhật ConnectionId");
            });
        }

        private static DateTime Clock(TimeSpan time)
        {
            return new DateTime(2000, 1, 1).Add(time);
        }

        private static object Polygon(SeedRegion region)
        {
            return new { region.Oid, region.Code, region.Name, Data = region.Points.Select(p => new { Lat = p[0], Lng = p[1] }) };
        }

        private static string RegionCode(string oid)
        {
            return S.Data.Regions.FirstOrDefault(r => r.Oid == oid)?.Code;
        }

        // A price-policy list: its time windows, each with its items in order.
        private static object Policies(List<SeedWindow> windows, Func<SeedWindow, SeedPrice, int, object> item)
        {
            return new
            {
                ErrorCode = 0, Message = "", Reason = "",
                ItemPricePolicy = windows.Select(w => new { w.Name, StartTime = Clock(w.Start), EndTime = Clock(w.End), Policy = w.Items.Select((p, i) => item(w, p, i)) })
            };
        }

        private static object ByTime(SeedWindow w, SeedPrice p, int i)
        {
            return new
            {
                ItemPriceListOid = w.Oid, ItemOid = Store.Derive(w.Oid, i), UoMOid = w.Items[0].Block == default ? "STOP" : "HOUR", Order = i + 1,
                p.Description, TimeValue = DateTime.MinValue.Add(p.Block), StandardPrice = p.Price, Currency = "VND"
            };
        }

        private static void MapSystem(RouteGroupBuilder anon)
        {
            anon.MapGet("/System/Setting", () => Bare(new { S.Data.Settings.OTPDuration }));
            anon.MapGet("/System/AppCustomerVersion", () => Ok(new { Android = S.Data.AppVersion["Android"], iOS = S.Data.AppVersion["iOS"] }));
            anon.MapGet("/System/DateTime", () => Ok(DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz")));
            anon.MapGet("/Region/Polygons", () => Ok(S.Data.Regions.Select(Polygon)));
            anon.MapGet("/Region/Polygon", () => Ok(Polygon(S.Data.Regions[0])));
            anon.MapGet("/PricePolicy/ByTime", () => Bare(Policies(S.Data.PriceByTime, ByTime)));
            anon.MapGet("/PricePolicy/ByStopStation", () => Bare(Policies(S.Data.PriceByStopStation, ByTime)));
            anon.MapGet("/PricePolicy/ByMultipleRegions", () => Bare(Policies(S.Data.PriceByRegions, (w, p, i) => new
            {
                RegionItemPriceListOid = Store.Derive(w.Oid, i), FromActiveRegionOid = p.From, FromRegionAreaCode = RegionCode(p.From),
                ToActiveRegionOid = p.To, ToRegionAreaCode = RegionCode(p.To), ItemOid = w.Oid, UoMOid = "TRIP", StandardPrice = p.Price,
                Order = i + 1, p.Description, PickupPointCountValue = 1, Currency = "VND"
            })));
        }
    }
}
