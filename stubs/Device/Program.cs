// Stand-in for the Android device and its launcher, the host's part and no more. It keeps the
// device's data in one folder, points the app at the server replacement, starts the launcher
// activity named in the app's manifest the way Android does (OnCreate, OnStart, OnResume on the
// main looper), then shows the screen as text once the main looper has been idle for a while,
// after each line of input:
//   tap ID [ROW]   type ID TEXT   pick ID ROW|TEXT   swipe LIST ROW [left|right]   drag LIST FROM TO
//   scroll LIST    menu ITEM-ID   dialog BUTTON-TEXT back   push [COUNT]   open-push   screen   quit
// A ROW is a list row's position; a view inside a row is named by its id and the row.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.OneSignal;
using GartaVel.Core.Configurations;
using Microcharts.Droid;
using Plugin.Notifications;
using Xamarin.Essentials;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

internal static class Program
{
    private static readonly List<string> _events = new List<string>();
    private static Looper _looper;
    private static FragmentActivity _activity;
    private static long _timerBaseline;

    private static void Main(string[] args)
    {
        var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "device.json"))).RootElement;
        string Setting(string name, string option)
        {
            var index = Array.IndexOf(args, option);
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : settings.GetProperty(name).GetString();
        }

        // The app's Personal folder (files, secure storage, the database, the device id).
        var dataFolder = Path.GetFullPath(Setting("DataFolder", "--data"));
        Directory.CreateDirectory(dataFolder);
        Environment.SetEnvironmentVariable("HOME", dataFolder);
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dataFolder);
        ApiEndpoints.ApiEndpoint = ApiEndpoints.AlphaVantageEndpoint = Setting("Server", "--server").TrimEnd('/');

        Context.ActivityStarted += (action, data) => Event($"browser: {data}");
        DeviceHandoff.Received += (kind, value) => Event($"{kind}: {value}");
        Activity.Finished += activity => Quit("app closed");

        var app = Assembly.Load(Setting("App", "--app"));
        _timerBaseline = Timer.ActiveCount;
        _looper = Looper.StartMainLooper();
        _looper.UnhandledException += ex =>
        {
            Console.Error.WriteLine(ex);
            Event($"crash: {ex.GetType().Name}: {ex.Message}");
        };
        _looper.Send(() => Launch(app));
        PrintScreen();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            if (line == "quit")
                Quit("quit");
            try
            {
                _looper.Send(() => Input(line));
            }
            catch (Exception ex)
            {
                Event($"error: {ex.Message}");
            }
            PrintScreen();
        }
        Quit("input closed");
    }

    /// <summary>
    /// Starts the launcher activity named in the manifest.
    /// </summary>
    private static void Launch(Assembly app)
    {
        XNamespace android = View.AndroidNamespace;
        using var manifestStream = app.GetManifestResourceStream("Properties/AndroidManifest.xml");
        // Only the LAUNCHER category is checked, and the first activity that carries it is
        // started, whereas Android's launcher also requires the MAIN action in the same intent
        // filter.
        var launcher = (string)XDocument.Load(manifestStream).Descendants("activity")
            .First(a => a.Descendants("category").Any(c => (string)c.Attribute(android + "name") == "android.intent.category.LAUNCHER"))
            .Attribute(android + "name");
        var activityType = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.Name == launcher || t.FullName == launcher);

        Application.Context = new Application();
        _activity = (FragmentActivity)Activator.CreateInstance(activityType);
        _activity.PerformCreate(null);
        _activity.PerformStart();
        _activity.PerformResume();
    }

    private static void Input(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string Word(int i) => i < words.Length ? words[i] : null;
        int? Row(int i) => int.TryParse(Word(i), out var row) ? row : (int?)null;
        string Rest(int i) => string.Join(' ', line.Split(' ', i + 1).Skip(i));

        switch (words[0])
        {
            case "tap":
                var view = Find(Word(1), Row(2));
                if (view is RecyclerView list && Row(2) == null)
                    list.TapEmptySpace();
                else if (!view.PerformClick())
                    Event($"{Word(1)} does nothing");
                break;
            case "type":
                var field = (TextView)Find(Word(1), null);
                field.RequestFocus();
                field.Replace(0, field.Length(), string.Empty);
                foreach (var character in words.Length > 2 ? Rest(2) : string.Empty)
                    field.Replace(field.Length(), 0, character.ToString());
                break;
            case "pick":
                var picker = Find(Word(1), null);
                if (picker is Spinner spinner)
                    spinner.SetSelection(Row(2) ?? Options(spinner).IndexOf(Rest(2)));
                else if (picker is AutoCompleteTextView search && search.IsPopupShowing)
                    search.PerformCompletion(Row(2) ?? Suggestions(search).IndexOf(Rest(2)));
                else
                    throw new InvalidOperationException($"{Word(1)} has nothing to pick");
                break;
            case "swipe":
                var swiped = (RecyclerView)Find(Word(1), null);
                var direction = Word(3) == "right" ? Android.Support.V7.Widget.Helper.ItemTouchHelper.Right : Android.Support.V7.Widget.Helper.ItemTouchHelper.Left;
                if (!swiped.TouchHelpers.Any(helper => helper.Swipe(Row(2).Value, direction)))
                    Event($"row {Row(2)} of {Word(1)} does not swipe");
                break;
            case "drag":
                var dragged = (RecyclerView)Find(Word(1), null);
                var handle = Tree(dragged.FindViewHolderForAdapterPosition(Row(2).Value).ItemView).FirstOrDefault(v => v.HasOnLongClickListener);
                handle?.PerformLongClick();
                if (!dragged.TouchHelpers.Any(helper => helper.Drag(Row(2).Value, Row(3).Value)))
                    Event($"row {Row(2)} of {Word(1)} does not drag");
                break;
            case "scroll":
                ((RecyclerView)Find(Word(1), null)).ScrollToEnd();
                break;
            case "menu":
                var popup = PopupMenu.Showing ?? throw new InvalidOperationException("no menu is open");
                popup.Pick(popup.Items.First(i => ResourceTable.App.GetName(i.ItemId) == Word(1)));
                break;
            case "dialog":
                var dialog = (AlertDialog)Dialog.Showing.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
                dialog.Buttons.First(b => string.Equals(b.Text, Rest(1), StringComparison.OrdinalIgnoreCase)).PerformClick();
                break;
            case "back":
                if (Dialog.Showing.Any())
                    Dialog.Showing.Last().Cancel();
                else if (PopupMenu.Showing != null)
                    PopupMenu.Showing.Dismiss();
                else
                    _activity.OnBackPressed();
                break;
            case "push":
                var payload = new Dictionary<string, object>();
                if (Row(1) != null)
                    payload["NotificationsCount"] = Row(1).Value;
                ((DeviceOneSignal)OneSignal.Current).Receive(payload);
                break;
            case "open-push":
                if (!((DeviceOneSignal)OneSignal.Current).Open())
                    Event("no push to open");
                break;
            case "screen":
                break;
            default:
                throw new InvalidOperationException($"unknown input: {words[0]}");
        }
    }

    /// <summary>
    /// A view on screen by its id name: in the open dialog if there is one, else in the visible
    /// screen; with a row, inside that row of a list (or the row itself, for the list's own id).
    /// </summary>
    private static View Find(string idName, int? row)
    {
        var id = ResourceTable.App.GetId("Id", idName ?? "");
        var roots = Dialog.Showing.Count > 0 ? new[] { ((AlertDialog)Dialog.Showing.Last()).View } : new[] { _activity.ContentView };
        foreach (var view in roots.Where(r => r != null).SelectMany(Visible))
        {
            if (row == null && view.Id == id)
                return view;
            if (row != null && view is RecyclerView list && (list.Id == id || Tree(list).Any(v => v.Id == id)))
            {
                list.ScrollToPosition(row.Value);
                list.Layout();
                var item = list.FindViewHolderForAdapterPosition(row.Value)?.ItemView ?? throw new InvalidOperationException($"{idName} has no row {row}");
                return list.Id == id ? item : Tree(item).First(v => v.Id == id);
            }
        }
        throw new InvalidOperationException($"no {idName} on screen");
    }

    private static IEnumerable<View> Tree(View view) =>
        new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Tree(group.GetChildAt(i))) : Enumerable.Empty<View>());

    /// <summary>
    /// The views a user sees: visible ones; of the fragment containers stacked over each other
    /// only the one in front; the drawer instead of the content while it is open.
    /// </summary>
    private static IEnumerable<View> Visible(View view) => Children(view).SelectMany(child => new[] { child }.Concat(Visible(child))).Prepend(view).Distinct();

    private static IEnumerable<View> Children(View view)
    {
        if (view.Visibility != ViewStates.Visible || !(view is ViewGroup group))
            return Enumerable.Empty<View>();
        var children = Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).Where(c => c.Visibility == ViewStates.Visible).ToList();
        if (group is DrawerLayout drawer)
            return drawer.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start) ? children.Skip(1) : children.Take(1);
        var containers = _activity.SupportFragmentManager.Fragments.Select(f => f.ContainerId).ToHashSet();
        var top = children.LastOrDefault(c => containers.Contains(c.Id) && c is ViewGroup g && g.ChildCount > 0);
        return children.Where(c => !containers.Contains(c.Id) || c == top);
    }

    private static List<string> Options(Spinner spinner) =>
        Enumerable.Range(0, spinner.Adapter?.Count ?? 0).Select(i => Text(spinner.Adapter.GetDropDownView(i, null, spinner))).ToList();

    private static List<string> Suggestions(AutoCompleteTextView search) =>
        Enumerable.Range(0, search.Adapter.Count).Select(i => Text(search.Adapter.GetView(i, null, search.Parent))).ToList();

    private static string Text(View row) => string.Join(" ", Tree(row).OfType<TextView>().Select(t => t.Text).Where(t => t.Length > 0));

    private static void PrintScreen()
    {
        WaitIdle();
        var screen = new StringBuilder("--- screen ---\n");
        _looper.Send(() =>
        {
            Print(screen, _activity.ContentView, 0);
            foreach (AlertDialog dialog in Dialog.Showing)
            {
                screen.AppendLine(string.IsNullOrEmpty(dialog.Title) ? "dialog" : $"dialog: {dialog.Title}");
                if (!string.IsNullOrEmpty(dialog.Message))
                    screen.AppendLine($"  {dialog.Message}");
                if (dialog.View != null)
                    Print(screen, dialog.View, 1);
                screen.AppendLine("  buttons: " + string.Join(" | ", dialog.Buttons.Select(b => b.Text)));
            }
            if (PopupMenu.Showing != null)
                screen.AppendLine("menu: " + string.Join(" | ", PopupMenu.Showing.Items.Select(i => $"{ResourceTable.App.GetName(i.ItemId)} \"{i.Title}\"")));
            lock (Toast.Shown)
            {
                screen.Append(string.Concat(Toast.Shown.Select(t => $"toast: {t}\n")));
                Toast.Shown.Clear();
            }
            screen.AppendLine($"badge: {((DeviceNotifications)CrossNotifications.Current).Badge}, pushes shown: {((DeviceOneSignal)OneSignal.Current).Shown.Count}");
        });
        lock (_events)
        {
            screen.Append(string.Concat(_events.Select(e => e + "\n")));
            _events.Clear();
        }
        Console.Write(screen.Append("--- end ---\n"));
        Console.Out.Flush();
    }

    /// <summary>
    /// One line a visible view with an id or a text; children indented beneath.
    /// </summary>
    private static void Print(StringBuilder screen, View view, int depth)
    {
        var name = ResourceTable.App.GetName(view.Id);
        var text = view is TextView textView ? textView.Text : null;
        var line = new List<string>();
        if (name != null)
            line.Add(name);
        if (!string.IsNullOrEmpty(text))
            line.Add($"\"{text.Replace("\n", "\\n")}\"");
        if (view is EditText edit && string.IsNullOrEmpty(text))
            line.Add(edit.Hint == null ? "(empty)" : $"(hint: {edit.Hint})");
        if (view is TextView colored && colored.CurrentTextColor != Android.Graphics.Color.Black)
            line.Add($"color {new Android.Graphics.Color(colored.CurrentTextColor)}");
        if (view is ImageView image && image.ImageResourceId != 0)
            line.Add($"<{ResourceTable.App.GetName(image.ImageResourceId)}>");
        if (view.Background != null && line.Count > 0)
            line.Add($"[{view.Background.Name}]");
        if (view is ChartView chart && chart.Chart?.Entries != null)
            line.Add("chart " + string.Join(" ", chart.Chart.Entries.Select(e => $"{e.Value:0.##}")));
        if (view is Spinner spinner)
        {
            var options = Options(spinner);
            line.Add($"selected \"{(spinner.SelectedItemPosition >= 0 ? options[spinner.SelectedItemPosition] : "")}\" of: " + string.Join(" | ", options));
        }
        if (!view.Enabled)
            line.Add("(disabled)");
        if (view is ViewGroup && !(view is RecyclerView) && !(view is AdapterView) && !Children(view).Any())
            return;
        if (line.Count > 0 && !(view.Parent is RecyclerView))
            screen.Append(' ', depth * 2).AppendLine(string.Join(" ", line));
        var childDepth = line.Count > 0 ? depth + 1 : depth;
        if (view is AutoCompleteTextView search && search.IsPopupShowing)
            foreach (var (suggestion, index) in Suggestions(search).Select((s, i) => (s, i)))
                screen.Append(' ', childDepth * 2).AppendLine($"suggestion {index}: {suggestion}");
        if (view is RecyclerView list)
        {
            var count = list.GetAdapter()?.ItemCount ?? 0;
            for (var i = 0; i < list.ChildCount; i++)
            {
                var row = list.GetChildAt(i);
                screen.Append(' ', childDepth * 2).AppendLine($"row {list.GetChildAdapterPosition(row)}:");
                Print(screen, row, childDepth + 1);
            }
            if (list.ChildCount < count)
                screen.Append(' ', childDepth * 2).AppendLine($"({count} rows, {list.ChildCount} shown from row {list.FirstVisiblePosition})");
            return;
        }
        foreach (var child in Children(view))
            Print(screen, child, childDepth);
    }

    private static void Event(string text)
    {
        lock (_events)
            _events.Add(text);
    }

    /// <summary>
    /// Waits until the main looper has nothing queued and no timer is running (a request, a
    /// delay, a debounce) for a while, or at most fifteen seconds.
    /// </summary>
    private static void WaitIdle()
    {
        var start = Environment.TickCount64;
        var quietSince = start;
        while (Environment.TickCount64 - start < 15000)
        {
            Thread.Sleep(10);
            if (!_looper.IsIdle || Timer.ActiveCount > _timerBaseline)
                quietSince = Environment.TickCount64;
            else if (Environment.TickCount64 - quietSince >= 200)
                return;
        }
    }

    private static void Quit(string reason)
    {
        if (_activity != null)
            _looper.Send(() =>
            {
                _activity.PerformPause();
                _activity.PerformStop();
                _activity.PerformDestroy();
            });
        Console.WriteLine($"--- {reason} ---");
        Console.Out.Flush();
        Environment.Exit(0);
    }
}
