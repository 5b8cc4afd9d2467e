// Stand-in for the app's own server and the stock-data service, used only to run the app here;
// the app's /api calls, the two legal pages and the stock-data /query calls (SYMBOL_SEARCH,
// GLOBAL_QUOTE), all on http://127.0.0.1:{Port}. State lives in Store.cs.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Server;

// Runs a local web server that answers the app's /api calls for accounts, watchlists, alerts,
// notifications, feedback and ratings. It also serves two fixed legal pages and imitates the
// stock-data service's SYMBOL_SEARCH and GLOBAL_QUOTE queries. Configuration gives the port (5178
// by default), the data file path and the stock-data key, plus the password, salt and input-vector
// strings from which EncryptCloudKey turns that key into the cloudKey every login returns. Each
// /api and /query handler does its work inside store.Run and reads or changes the users,
// watchlists and alerts held by one Store. Most /api errors go through Fail: JSON with hasError
// true, status 404 for something not found and 422 for a missing or out-of-range field.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var config = builder.Configuration;
var port = config.GetValue("Port", 5178);
var dataPath = Path.GetFullPath(Path.Combine(builder.Environment.ContentRootPath, config["DataFile"] ?? "data.json"));
var stockKey = config["StockDataKey"] ?? "";
var cloudKey = EncryptCloudKey(stockKey, config["CloudKeyPasswordHash"] ?? "", config["CloudKeySalt"] ?? "", config["CloudKeyInputVector"] ?? "");
var store = new Store(dataPath);

var app = builder.Build();
app.Urls.Clear();
app.Urls.Add($"http://127.0.0.1:{port}");
app.Lifetime.ApplicationStarted.Register(() =>
{
    Console.WriteLine($"data file: {dataPath}");
    Console.WriteLine($"Server listening on http://127.0.0.1:{port}");
});

IResult Ok(object body) => Results.Ok(body);
IResult Fail(string message, int status = 404) => Results.Json(new { hasError = true, message }, statusCode: status);
IResult Done() => Ok(new { hasError = false, message = (string)null });
IEnumerable<T> Page<T>(IEnumerable<T> items, int? take, int? offset)
{
    items = items.Skip(Math.Max(0, offset ?? 0));
    return take is int t && t >= 0 ? items.Take(t) : items;
}
string Text(string s) => (s ?? "").Replace("\r", " ").Replace("\n", " ");
string Mail(string s) => string.IsNullOrWhiteSpace(s) ? "(none)" : s;
double? R4(double? d) => d is double x ? Math.Round(x, 4) : null;
void Log(string line) => Store.Log(line);
IResult NoUser(long? id) => Fail($"unknown user {id}");
Dictionary<string, string> Dict(params string[] kv) => kv.Chunk(2).ToDictionary(p => p[0], p => p[1]);

// ---- Account ----
app.MapPost("/api/Account/Login", (LoginRequest r) => store.Run(() =>
{
    if (string.IsNullOrWhiteSpace(r.RegistrationId)) return Fail("registrationId is required", 422);
    var user = store.Users.FirstOrDefault(u => u.RegistrationId == r.RegistrationId);
    if (user == null)
    {
        store.Users.Add(user = new User { Id = store.NewUserId(), RegistrationId = r.RegistrationId });
        Log($"user created: id {user.Id} registration {r.RegistrationId} type {r.RegistrationType}");
    }
    user.PlayerId = r.PlayerId ?? user.PlayerId;
    var m = store.Market.InAppMessage;
    return Ok(new
    {
        hasError = false, message = (string)null, userId = user.Id, isNeedShowRateUsPopup = user.RateUsShownAt == null,
        inAppMessage = m == null ? null : new { description = m.Description, messageId = m.MessageId }, cloudKey,
    });
}));

app.MapPost("/api/Account/resetstate", (ResetRequest r) => store.Run(() =>
{
    var user = store.Users.FirstOrDefault(u => u.RegistrationId == r.RegistrationId);
    if (user == null) return Done();
    var lists = store.Watchlists.Where(w => w.UserId == user.Id).Select(w => w.Id).ToHashSet();
    var removed = store.Alerts.RemoveAll(a => lists.Contains(a.WatchlistId));
    store.Watchlists.RemoveAll(w => lists.Contains(w.Id));
    user.Order.Clear();
    user.RateUsShownAt = null;
    Log($"user state reset: user {user.Id} ({lists.Count} watchlists, {removed} alerts removed, rate-us cleared)");
    return Done();
}));

// ---- Watchlists ----
app.MapPost("/api/Watchlist/Add", (WatchlistAddRequest r) => store.Run(() =>
{
    var user = store.UserById(r.UserId);
    if (user == null) return NoUser(r.UserId);
    if (string.IsNullOrWhiteSpace(r.Title)) return Fail("title is required", 422);
    var w = new Watchlist { Id = store.NewWatchlistId(), UserId = user.Id, Title = r.Title.Trim() };
    store.Watchlists.Add(w);
    user.Order.Insert(0, w.Id);
    Log($"watchlist added: id {w.Id} \"{Text(w.Title)}\" user {user.Id}");
    return Ok(w.Id);
}));

app.MapGet("/api/Watchlist/GetAll", (long? userId, int? take, int? offset) => store.Run(() =>
{
    var user = store.UserById(userId);
    if (user == null) return NoUser(userId);
    var rows = user.Order.Select(id => store.WatchlistById(id)).Select(w => new
    {
        id = w.Id, title = w.Title, alertsCount = store.AlertsCount(w.Id), triggeredCount = store.TriggeredCount(w.Id),
    });
    return Ok(new { notificationsCount = store.NotificationsCount(user.Id), watchlists = Page(rows, take, offset).ToList() });
}));

app.MapGet("/api/Watchlist/Remove", (long? id) => store.Run(() =>
{
    var w = store.WatchlistById(id);
    if (w == null) return Fail($"unknown watchlist {id}");
    var removed = store.Alerts.RemoveAll(a => a.WatchlistId == w.Id);
    store.Watchlists.Remove(w);
    store.UserById(w.UserId).Order.Remove(w.Id);
    Log($"watchlist removed: id {w.Id} \"{Text(w.Title)}\" user {w.UserId} ({removed} alerts removed)");
    return Ok(new { notificationsCount = store.NotificationsCount(w.UserId) });
}));

app.MapPost("/api/Watchlist/Update", (WatchlistUpdateRequest r) => store.Run(() =>
{
    var w = store.WatchlistById(r.Id);
    if (w == null) return Fail($"unknown watchlist {r.Id}");
    if (string.IsNullOrWhiteSpace(r.Title)) return Fail("title is required", 422);
    Log($"watchlist renamed: id {w.Id} \"{Text(w.Title)}\" -> \"{Text(w.Title = r.Title.Trim())}\"");
    return Done();
}));

app.MapPost("/api/Watchlist/reorder", (ReorderRequest r) => store.Run(() =>
{
    var user = store.UserById(r.UserId);
    if (user == null) return NoUser(r.UserId);
    var ids = r.ReorderedWatchlistsIds ?? new List<long>();
    // Each id must be one of the user's watchlists, once. A shorter list (the app only knows the
    // pages it loaded) goes first and the rest keep their current order.
    if (ids.Distinct().Count() != ids.Count || ids.Any(id => !user.Order.Contains(id)))
        return Ok(new { hasError = true, message = "the ids do not match the user's watchlists" });
    user.Order = ids.Concat(user.Order.Where(id => !ids.Contains(id))).ToList();
    Log($"watchlists reordered: user {user.Id} [{string.Join(",", user.Order)}]");
    return Done();
}));

// ---- Alerts ----
app.MapPost("/api/Alert/Add", (AlertAddRequest r) => store.Run(() =>
{
    var w = store.WatchlistById(r.WatchlistId);
    if (w == null) return Fail($"unknown watchlist {r.WatchlistId}");
    if (r.AlertWhen is < 1 or > 8) return Fail($"unknown alertWhen {r.AlertWhen}", 422);
    var symbol = (r.CompanyName ?? r.SymbolInfo?.Symbol ?? "").Trim().ToUpperInvariant();
    var c = store.Quote(symbol);
    double? start = double.TryParse(r.SymbolInfo?.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out var sp) && sp > 0 ? sp : c?.Price;
    if (symbol.Length == 0 || start == null) return Fail($"unknown symbol {symbol}");
    var a = new Alert
    {
        Id = store.NewAlertId(), WatchlistId = w.Id, Symbol = symbol, When = r.AlertWhen, Value = r.Value, Start = start.Value,
        FullName = c?.Name ?? r.SymbolInfo?.Name ?? symbol, Created = DateTime.UtcNow,
    };
    store.Alerts.Add(a);
    Log($"alert added: id {a.Id} {a.Symbol} when {a.When} value {a.Value} start {a.Start} watchlist {w.Id}");
    store.Refresh();
    return Ok(new
    {
        id = a.Id, companyName = a.Symbol, companyFullName = a.FullName, alertWhen = a.When, value = a.Value, watchlistId = w.Id,
        companyInfo = c == null ? null : new
        {
            price = c.Price, day_change = R4(c.Change), change_pct = R4(c.ChangePct), price_open = c.Open,
            close_yesterday = c.PreviousClose, volume = (int)Math.Min(c.Volume, int.MaxValue), day_high = c.High,
            day_low = c.Low, week_high = c.YearHigh, week_low = c.YearLow,
        },
        alertsCount = store.AlertsCount(w.Id), triggeredAlertsCount = store.TriggeredCount(w.Id), createdDateUtc = a.Created,
    });
}));

app.MapGet("/api/Alert/GetAll", (long? watchlistId, long? userId, string sortType, int? take, int? offset) => store.Run(() =>
{
    var w = store.WatchlistById(watchlistId);
    if (w == null) return Fail($"unknown watchlist {watchlistId}");
    var all = store.AlertsOf(w.Id);
    var sorted = (sortType ?? "").ToLowerInvariant() switch
    {
        "reversealphabetical" => all.OrderByDescending(a => a.Symbol, StringComparer.OrdinalIgnoreCase),
        "higth_lowvariance" => all.OrderByDescending(a => a.Variance),
        "low_higthvariance" => all.OrderBy(a => a.Variance),
        _ => all.OrderBy(a => a.Symbol, StringComparer.OrdinalIgnoreCase),
    };
    object Row(Alert a, Company c) => new
    {
        id = a.Id, createdDateUtc = a.Created, companyName = a.Symbol, companyFullName = a.FullName, alertWhen = a.When,
        value = a.Value, variance = a.Variance, watchlistId = a.WatchlistId, isTriggered = a.Triggered, price = c?.Price,
        dayChange = R4(c?.Change), changePct = R4(c?.ChangePct), priceOpen = c?.Open, closeYesterday = c?.PreviousClose,
        volume = c?.Volume, dayHigh = c?.High, dayLow = c?.Low, yearHigh = c?.YearHigh, yearLow = c?.YearLow,
    };
    return Ok(new
    {
        alerts = Page(sorted.ThenBy(a => a.Id), take, offset).Select(a => Row(a, store.Quote(a.Symbol))).ToList(), alertsCount = store.AlertsCount(w.Id), triggeredAlertsCount = store.TriggeredCount(w.Id),
        notificationsCount = store.NotificationsCount(w.UserId),
    });
}));

app.MapPost("/api/Alert/Update", (AlertUpdateRequest r) => store.Run(() =>
{
    var a = store.AlertById(r.AlertId);
    if (a == null) return Fail($"unknown alert {r.AlertId}");
    if (r.AlertWhen is < 1 or > 8) return Fail($"unknown alertWhen {r.AlertWhen}", 422);
    (a.When, a.Value, a.Triggered, a.TriggeredAt, a.Viewed) = (r.AlertWhen, r.Value, false, null, false);
    Log($"alert updated: id {a.Id} {a.Symbol} when {a.When} value {a.Value}");
    store.Refresh();
    return Done();
}));

app.MapGet("/api/Alert/Remove", (long? id) => store.Run(() =>
{
    var a = store.AlertById(id);
    if (a == null) return Fail($"unknown alert {id}");
    store.Alerts.Remove(a);
    var w = store.WatchlistById(a.WatchlistId);
    Log($"alert removed: id {a.Id} {a.Symbol} watchlist {w.Id}");
    return Ok(new
    {
        alertsCount = store.AlertsCount(w.Id), triggeredAlertsCount = store.TriggeredCount(w.Id),
        notificationsCount = store.NotificationsCount(w.UserId),
    });
}));

app.MapGet("/api/Alert/GetTriggered", (long? userId) => store.Run(() =>
{
    if (store.UserById(userId) == null) return NoUser(userId);
    object Row(Alert a, Company c) => new
    {
        id = a.Id, companyName = a.Symbol, companyFullName = a.FullName, alertWhen = a.When, value = a.Value,
        yearHigh = c?.YearHigh, yearLow = c?.YearLow, changePct = c?.ChangePct.ToString("0.00"), watchlistId = a.WatchlistId,
        isTriggered = true, watchlistName = store.WatchlistById(a.WatchlistId).Title, dateUpdated = a.TriggeredAt, isViewed = a.Viewed,
    };
    var triggered = store.AlertsOfUser(userId.Value).Where(a => a.Triggered).OrderByDescending(a => a.TriggeredAt).ThenByDescending(a => a.Id);
    return Ok(new { alerts = triggered.Select(a => Row(a, store.Quote(a.Symbol))).ToList() });
}));

// ---- Notifications, feedback, ratings ----
app.MapPost("/api/Notification/mark", (MarkRequest r) => store.Run(() =>
{
    // Answers every asked id that is triggered and now viewed (also ones viewed earlier, which the
    // app would otherwise keep as unread); only the newly marked ones are logged.
    var alerts = (r.AlertsIds ?? new List<long>()).Distinct().Select(id => store.AlertById(id)).Where(a => a is { Triggered: true }).ToList();
    var marked = alerts.Where(a => !a.Viewed).ToList();
    marked.ForEach(a => a.Viewed = true);
    if (marked.Count > 0) Log($"alerts marked viewed: [{string.Join(",", marked.Select(a => a.Id))}]");
    return Ok(new { viewedAlertsIds = alerts.Select(a => a.Id).ToList() });
}));

app.MapPost("/api/Feedback/AddFeedback", (FeedbackRequest r) => store.Run(() =>
{
    if (store.UserById(r.UserId) == null) return NoUser(r.UserId);
    if (string.IsNullOrWhiteSpace(r.Details)) return Fail("details are required", 422);
    store.Saved.Add(r);
    Log($"feedback stored: user {r.UserId} type {r.Type} \"{Text(r.Details)}\" email {Mail(r.Email)}");
    return Done();
}));

app.MapPost("/api/AppRating/AddMark", (MarkAppRequest r) => store.Run(() =>
{
    if (store.UserById(r.UserId) == null) return NoUser(r.UserId);
    if (r.AppRating is < 1 or > 5) return Fail($"appRating must be 1..5, got {r.AppRating}", 422);
    store.Saved.Add(r);
    Log($"app rating stored: user {r.UserId} rating {r.AppRating}");
    return Done();
}));

app.MapPost("/api/RateUs/UpdateLastShowRateUsPopup", (UserRequest r) => store.Run(() =>
{
    var user = store.UserById(r.UserId);
    if (user == null) return NoUser(r.UserId);
    user.RateUsShownAt = DateTime.UtcNow;
    Log($"rate-us popup recorded: user {user.Id} at {user.RateUsShownAt:u}");
    return Done();
}));

app.MapPost("/api/RateUs/SaveAppRating", (SaveRatingRequest r) => store.Run(() =>
{
    if (store.UserById(r.UserId) == null) return NoUser(r.UserId);
    if (r.AppRating is < 1 or > 5) return Fail($"appRating must be 1..5, got {r.AppRating}", 422);
    store.Saved.Add(r);
    Log($"app rating stored: user {r.UserId} rating {r.AppRating} features \"{Text(r.Features)}\" improvements \"{Text(r.Improvements)}\" email {Mail(r.Email)}");
    return Done();
}));

// ---- Legal pages ----
IResult Html(string title, string text) => Results.Content(
    $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1><p>{text}</p></body></html>", "text/html; charset=utf-8");
app.MapGet("/TermsAndConditions", () => Html("Terms and Conditions", "Local test server. The stock prices here are made up, for testing only."));
app.MapGet("/PrivacyPolicy", () => Html("Privacy Policy", "Local test server. What you send stays in memory and is gone when it stops."));

// ---- Stock-data service ----
app.MapGet("/query", (string function, string keywords, string symbol, string apikey) => store.Run(() =>
{
    if (apikey != stockKey) return Results.Json(Dict("Error Message", "Invalid API key"), statusCode: 401);
    string F4(double d) => d.ToString("0.0000");
    bool Has(string s, string q) => (s ?? "").Contains(q, StringComparison.OrdinalIgnoreCase);
    bool Starts(string s, string q) => (s ?? "").StartsWith(q, StringComparison.OrdinalIgnoreCase);
    switch ((function ?? "").ToUpperInvariant())
    {
        case "SYMBOL_SEARCH":
            var q = (keywords ?? "").Replace('+', ' ').Trim();
            double Score(Company c) => c.Symbol.Equals(q, StringComparison.OrdinalIgnoreCase) ? 1
                : Starts(c.Symbol, q) ? 0.8 : Starts(c.Name, q) ? 0.6 : Has(c.Symbol, q) ? 0.5 : 0.4;
            // Market hours and timezone are fixed here. Region, type and currency also fall back
            // to fixed values when a company lacks them. The stock-data service reports these for
            // each listing's own market.
            var matches = store.Market.Companies.Where(c => q.Length > 0 && (Has(c.Symbol, q) || Has(c.Name, q)))
                .OrderByDescending(Score).ThenBy(c => c.Symbol, StringComparer.OrdinalIgnoreCase).Take(10)
                .Select(c => Dict("1. symbol", c.Symbol, "2. name", c.Name ?? c.Symbol, "3. type", c.Type ?? "Equity",
                    "4. region", c.Region ?? "United States", "5. marketOpen", "09:30", "6. marketClose", "16:00",
                    "7. timezone", "UTC-04", "8. currency", c.Currency ?? "USD", "9. matchScore", F4(Score(c)))).ToList();
            return Ok(new { bestMatches = matches });
        case "GLOBAL_QUOTE":
            var c = store.Quote(symbol);
            // The latest trading day here is always today's UTC date, even on a weekend. The
            // stock-data service gives the last day the market actually traded.
            var quote = c == null ? Dict() : Dict("01. symbol", c.Symbol, "02. open", F4(c.Open), "03. high", F4(c.High),
                "04. low", F4(c.Low), "05. price", F4(c.Price), "06. volume", c.Volume.ToString(),
                "07. latest trading day", DateTime.UtcNow.ToString("yyyy-MM-dd"), "08. previous close", F4(c.PreviousClose),
                "09. change", F4(c.Change), "10. change percent", F4(c.ChangePct) + "%");
            return Ok(new Dictionary<string, object> { ["Global Quote"] = quote });
        default:
            return Ok(Dict("Error Message", $"Invalid API call: unknown function '{function}'."));
    }
}));

app.Run();

// The app decrypts this with the same key and IV derivation (AES-CBC, PKCS7).
static string EncryptCloudKey(string plain, string password, string salt, string inputVector)
{
    using var aes = Aes.Create();
    aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 32);
    return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), MD5.HashData(Encoding.UTF8.GetBytes(inputVector))));
}

record LoginRequest(string UserName, string Password, string PlayerId, string RegistrationId, int RegistrationType);
record ResetRequest(string RegistrationId);
record WatchlistAddRequest(string Title, long UserId);
record WatchlistUpdateRequest(long Id, string Title);
record ReorderRequest(long UserId, List<long> ReorderedWatchlistsIds);
record SymbolInfo(string Symbol, string Name, string Price);
record AlertAddRequest(string CompanyName, int AlertWhen, double Value, long WatchlistId, SymbolInfo SymbolInfo);
record AlertUpdateRequest(int AlertWhen, double Value, long AlertId);
record MarkRequest(List<long> AlertsIds);
record FeedbackRequest(long UserId, int Type, string Details, string Email);
record MarkAppRequest(long UserId, int AppRating);
record UserRequest(long UserId);
record SaveRatingRequest(long UserId, int AppRating, string Features, string Improvements, string Email);
