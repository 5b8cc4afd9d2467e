// Stand-in for the app's own server and the stock-data service, used only to run the app here;
// this file holds the in-memory state (users, watchlists, alerts), the data-file reader and the
// alert evaluation. Nothing is persisted: a restart starts from empty.
using System.Text.Json;

namespace Server;

// Quote row and file shape of the data file (public fields; the reader includes fields).
public class Company
{
    public string Symbol, Name, Type, Region, Currency;
    public double Price, Open, High, Low, PreviousClose, YearHigh, YearLow;
    public long Volume;
    public double Change => Price - PreviousClose;
    public double ChangePct => PreviousClose == 0 ? 0 : Change / PreviousClose * 100;
}

public class InAppMessage { public string MessageId, Description; }

public class MarketData
{
    public InAppMessage InAppMessage;
    public List<Company> Companies = new();
}

public class User
{
    public long Id;
    public string RegistrationId, PlayerId;
    public DateTime? RateUsShownAt;
    public List<long> Order = new(); // watchlist ids, in the user's order
}

public class Watchlist
{
    public long Id, UserId;
    public string Title;
}

public class Alert
{
    public long Id, WatchlistId;
    public string Symbol, FullName;
    public int When;
    public double Value, Start, Variance;
    public DateTime Created;
    public DateTime? TriggeredAt;
    public bool Triggered, Viewed;
}

public class Store(string dataPath)
{
    static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
    readonly object _gate = new();
    MarketData _lastGood = new();
    string _lastError;
    long _nextUser = 1, _nextWatchlist = 1, _nextAlert = 1;

    public readonly List<User> Users = new();
    public readonly List<Watchlist> Watchlists = new();
    public readonly List<Alert> Alerts = new();
    public readonly List<object> Saved = new(); // feedback and ratings, kept for the run
    public MarketData Market { get; private set; } = new();

    public static void Log(string line) => Console.WriteLine(line);

    /// <summary>Runs one request under the lock, after re-reading the data file and re-evaluating alerts.</summary>
    public T Run<T>(Func<T> action)
    {
        lock (_gate)
        {
            Market = Load();
            Refresh();
            return action();
        }
    }

    MarketData Load()
    {
        try
        {
            if (!File.Exists(dataPath)) return _lastGood = new MarketData();
            using var stream = new FileStream(dataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            var data = JsonSerializer.Deserialize<MarketData>(stream, JsonOptions) ?? new MarketData();
            data.Companies = data.Companies?.Where(c => !string.IsNullOrWhiteSpace(c?.Symbol)).ToList() ?? new();
            _lastError = null;
            return _lastGood = data;
        }
        catch (Exception e) when (e is IOException or JsonException or UnauthorizedAccessException)
        {
            if (e.Message != _lastError) Log($"data file unreadable, using the last good copy: {_lastError = e.Message}");
            return _lastGood;
        }
    }

    public long NewUserId() => _nextUser++;
    public long NewWatchlistId() => _nextWatchlist++;
    public long NewAlertId() => _nextAlert++;

    public Company Quote(string symbol) =>
        Market.Companies.FirstOrDefault(c => string.Equals(c.Symbol, symbol?.Trim(), StringComparison.OrdinalIgnoreCase));

    public User UserById(long? id) => Users.FirstOrDefault(u => u.Id == id);
    public Watchlist WatchlistById(long? id) => Watchlists.FirstOrDefault(w => w.Id == id);
    public Alert AlertById(long? id) => Alerts.FirstOrDefault(a => a.Id == id);
    public IEnumerable<Alert> AlertsOf(long watchlistId) => Alerts.Where(a => a.WatchlistId == watchlistId);
    public IEnumerable<Alert> AlertsOfUser(long userId) =>
        Alerts.Where(a => WatchlistById(a.WatchlistId)?.UserId == userId);

    public int AlertsCount(long watchlistId) => AlertsOf(watchlistId).Count();
    public int TriggeredCount(long watchlistId) => AlertsOf(watchlistId).Count(a => a.Triggered);
    public int NotificationsCount(long userId) => AlertsOfUser(userId).Count(a => a.Triggered && !a.Viewed);

    /// <summary>Triggers every untriggered alert whose condition now holds; updates variances.</summary>
    public void Refresh()
    {
        foreach (var a in Alerts.Where(a => !a.Triggered))
        {
            var quote = Quote(a.Symbol);
            (a.Triggered, a.Variance) = Evaluate(a, quote);
            if (!a.Triggered) continue;
            (a.TriggeredAt, a.Viewed) = (DateTime.UtcNow, false);
            Log($"alert triggered: id {a.Id} {a.Symbol} when {a.When} value {a.Value} price {quote.Price} " +
                $"(watchlist {a.WatchlistId}, user {WatchlistById(a.WatchlistId)?.UserId})");
        }
    }

    /// <summary>Whether the alert's condition holds on this quote, and its progress (0..100).</summary>
    public static (bool Hit, double Variance) Evaluate(Alert a, Company c)
    {
        if (c == null) return (false, 0);
        double p = c.Price, s = a.Start, v = a.Value, pct = c.ChangePct;
        double up = s == 0 ? 0 : (p - s) / s * 100;
        var (hit, part, whole) = a.When switch
        {
            1 => (p <= v, s - p, s - v),
            2 => (p >= v, p - s, v - s),
            3 => (p <= c.YearLow, s - p, s - c.YearLow),
            4 => (p >= c.YearHigh, p - s, c.YearHigh - s),
            5 => (pct >= v, pct, v),
            6 => (-pct >= v, -pct, v),
            7 => (up >= v, up, v),
            8 => (-up >= v, -up, v),
            _ => (false, 0d, 0d),
        };
        if (hit) return (true, 100);
        return (false, whole == 0 ? 0 : Math.Round(Math.Clamp(part / whole * 100, 0, 100), 2));
    }
}
