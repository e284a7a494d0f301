// Stand-in for the app's REST back end: builds the web app, its in-memory store and the /api/ calls.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.Options;
using SupervisionMobile.Models;
using SupervisionMobile.ViewModel;

namespace Server
{
    public static class ServerHost
    {
        public static WebApplication Build(string[] args)
        {
            string seedFile = Path.Combine(AppContext.BaseDirectory, "seed.json");
            var rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                {
                    seedFile = args[++i];
                }
                else
                {
                    rest.Add(args[i]);
                }
            }

            var builder = WebApplication.CreateBuilder(rest.ToArray());
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.PropertyNameCaseInsensitive = true;
                o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            });
            var app = builder.Build();
            var json = app.Services.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;
            var store = new Store(JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), json), json);
            var api = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) =>
                ctx.Arguments.Any(a => a == null) ? Results.BadRequest("The request has no body.") : await next(ctx));
            Map(api, store);
            return app;
        }

        static void Map(RouteGroupBuilder api, Store store)
        {
            api.MapPost("/Authentication", (LoginViewModel m) =>
            {
                var u = store.Seed.Users.FirstOrDefault(x => string.Equals(x.UserName, m.UserName, StringComparison.OrdinalIgnoreCase));
                if (u == null || u.Password != m.Password || !u.Active)
                {
                    return Results.Unauthorized();
                }
                // The token is a new random value that no route here checks. Calls with any Bearer
                // header, or none, are answered, unlike a back end that authorizes by token.
                return Results.Ok(new
                {
                    uid = u.UserId.ToString(), token = Guid.NewGuid().ToString("N"), u.Active, u.AudioReadText,
                    u.OfficerName, u.OfficerPhone, u.OfficerEmail, appid = store.Seed.App.AppId, chavi = Guid.NewGuid().ToString("N")
                });
            });

            api.MapGet("/User/{id:int}", (int id) =>
            {
                var u = store.User(id);
                if (u == null)
                {
                    return Results.NotFound();
                }
                var c = store.Company(u.CompanyId);
                return Results.Ok(new
                {
                    u.UserId, u.FirstName, u.FullName, u.CompanyId, c?.CompanyName, CompanyOfficeAddress = c?.Office,
                    u.OfficerName, OfficerPhoneNo = u.OfficerPhone, u.CaseNumber, u.Court,
                    u.Address1, u.Address2, u.City, u.State, u.Zip, u.Phone, u.EmployerName,
                    u.EmployerAddress1, u.EmployerAddress2, u.EmployerCity, u.EmployerState, u.EmployerZip
                });
            });

            api.MapGet("/Company/{id:int}", (int id) =>
            {
                var c = store.Company(id);
                return c == null ? Results.NotFound() : Results.Ok(new
                {
                    c.CompanyID, c.CompanyName, c.Website, c.Phone, c.CheckInLastDate, c.TC,
                    c.IsPaymentAllowed, c.DBA, c.IsProduction, c.IsCheckinAllowed
                });
            });

            api.MapPost("/User/payment-due", (PaymentDueViewModel m) =>
            {
                lock (store)
                {
                    var u = store.User(m.UserID);
                    if (u == null)
                    {
                        return Results.NotFound();
                    }
                    var c = store.Company(u.CompanyId);
                    decimal cents = Math.Round(m.AmountEntered, 2, MidpointRounding.AwayFromZero);
                    var f = c?.FeeItems.FirstOrDefault(x => cents >= x.MinAmount && cents <= x.MaxAmount);
                    return Results.Ok(new
                    {
                        u.PaymentDueID, UserID = u.UserId, u.TotalAmount, u.MinimumAmount, u.RunningBalance, u.TotalFeesCharged,
                        u.FirstName, u.LastName, m.AmountEntered, u.CompanyId,
                        feeitem = f == null ? null : new
                        {
                            f.FeeItemID, c.CompanyID, f.FeeRangeID, f.IsFlatFeeCharged, f.FlatFee, f.PercentFee, f.FixedFee, f.FeeType
                        }
                    });
                }
            });

            api.MapPost("/Payment", (PaymentViewModel p) =>
            {
                lock (store)
                {
                    if (p.PaymentID == 0)
                    {
                        // No card is charged: any number that passes the Luhn check counts as paid
                        // and gets a random TxnID, where a payment back end would charge the card.
                        bool ok = Luhn(p.CardNo);
                        p.PaymentID = store.Charges.Count + 1;
                        p.TxnID = ok ? Random.Shared.NextInt64(1000000000, 9999999999).ToString() : null;
                        p.ErrorMessages = ok ? null : new List<PaymentViewModel.ErrorMessage>
                        {
                            new PaymentViewModel.ErrorMessage { Code = "InvalidCardNumber", Description = "The credit card number is invalid." }
                        };
                        store.Charges[p.PaymentID] = new Charge { UserID = p.UserID, Amount = p.Amount, ServiceCharge = p.ServiceCharge, Succeeded = ok };
                        var copy = JsonSerializer.SerializeToNode(p, store.Json).AsObject();
                        copy["CardNo"] = p.CardNo == null || p.CardNo.Length < 4 ? p.CardNo : "XXXX" + p.CardNo[^4..];
                        copy.Remove("CVV");
                        store.Print("Payment", copy);
                        return Results.Ok(p);
                    }
                    if (!store.Charges.TryGetValue(p.PaymentID, out var charge) || store.User(charge.UserID) == null)
                    {
                        return Results.NotFound();
                    }
                    if (!charge.Succeeded || charge.Applied)
                    {
                        return Results.Conflict(charge.Applied ? "This payment has already been applied." : "This payment did not go through.");
                    }
                    var u = store.User(charge.UserID);
                    u.RunningBalance -= charge.Amount - charge.ServiceCharge;
                    charge.Applied = true;
                    store.Print("PaymentApplied", new { p.PaymentID, charge.UserID, charge.Amount, charge.ServiceCharge, u.RunningBalance });
                    return Results.Ok(p);
                }
            });

            api.MapPost("/File/upload", async (HttpRequest req) =>
            {
                var file = req.HasFormContentType ? (await req.ReadFormAsync()).Files["file"] : null;
                if (file == null)
                {
                    return Results.BadRequest("No file was sent.");
                }
                string name = Guid.NewGuid().ToString("N") + "-" + (Path.GetFileName(file.FileName) is { Length: > 0 } n ? n : "file");
                using var ms = new MemoryStream();
                await file.CopyToAsync(ms);
                lock (store)
                {
                    store.Files[name] = ms.ToArray();
                    store.Print("File", new { file = name, bytes = ms.Length });
                }
                return Results.Text(name);
            });

            api.MapPost("/CheckIn", (JsonObject c) =>
            {
                lock (store)
                {
                    int id = store.CheckIns.Count + 1;
                    c["CheckInId"] = id;
                    store.CheckIns.Add(c);
                    store.Print("CheckIn", c);
                    return Results.Ok(id);
                }
            });

            api.MapPost("/EventLog/SaveEvent", (JsonObject e) => Results.Ok(store.Log(new JsonArray(e))));
            api.MapPost("/EventLog", (JsonArray list) => Results.Ok(store.Log(list)));

            // Routing matches the path with or without its trailing slash (mapping both would be ambiguous).
            api.MapPost("/AppConfiguration/GetConfigurationSettings/", (ConfigurationVm m) =>
            {
                var a = store.Seed.App;
                m.AppId = a.AppId;
                m.CurrentVersionNo = m.IsAndroid ? a.AndroidVersion : a.IosVersion;
                m.Result = m.UserAppVersionNo < m.CurrentVersionNo ? 3 : 1;
                m.AndroidAppstoreUrl = m.Result == 3 ? a.AndroidAppstoreUrl : null;
                m.IosAppstoreUrl = m.Result == 3 ? a.IosAppstoreUrl : null;
                return Results.Ok(m);
            });
        }

        static bool Luhn(string number)
        {
            string d = new string((number ?? "").Where(ch => ch != ' ' && ch != '-').ToArray());
            if (d.Length < 12 || d.Length > 19 || !d.All(char.IsAsciiDigit))
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < d.Length; i++)
            {
                int v = (d[d.Length - 1 - i] - '0') * (i % 2 == 1 ? 2 : 1);
                sum += v > 9 ? v - 9 : v;
            }
            return sum % 10 == 0;
        }
    }

    public class Store
    {
        public Store(Seed seed, JsonSerializerOptions json)
        {
            Seed = seed;
            Json = json;
        }

        public Seed Seed { get; }
        public JsonSerializerOptions Json { get; }
        public Dictionary<int, Charge> Charges { get; } = new();
        public Dictionary<string, byte[]> Files { get; } = new();
        public List<JsonObject> CheckIns { get; } = new();
        public List<JsonObject> EventLogs { get; } = new();

        public SeedUser User(int id) => Seed.Users.FirstOrDefault(u => u.UserId == id);

        public SeedCompany Company(int id) => Seed.Companies.FirstOrDefault(c => c.CompanyID == id);

        public void Print(string kind, object item) => Console.Out.WriteLine($"STORED {kind} {JsonSerializer.Serialize(item, Json)}");

        public bool Log(JsonArray list)
        {
            lock (this)
            {
                foreach (var e in list.OfType<JsonObject>())
                {
                    e["EventLogId"] = EventLogs.Count + 1;
                    EventLogs.Add(e);
                    Print("EventLog", e);
                }
            }
            return true;
        }
    }
}
