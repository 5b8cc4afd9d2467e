// Stand-in for Android.Content, Android.Content.Res, Android.Content.PM and Android.Provider:
// contexts, intents, bound services, the app's resources and assets, and the device's secure
// settings. Files and settings live in the device data folder (the Personal folder, as on Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    public enum Bind
    {
        AutoCreate = 1
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(Context context, Type type) => ComponentType = type;

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Type ComponentType { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
    }

    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        /// <summary>
        /// Where the device hands an intent that opens another app: (action, data).
        /// </summary>
        public static event Action<string, string> ActivityStarted;

        public virtual Context ApplicationContext => Application.Context;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Java.IO.File FilesDir => new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        /// <summary>
        /// Only the input method service is known here, and each call makes a new manager; any
        /// other name gives null, where Android returns the matching system service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? new InputMethodManager() : null;

        /// <summary>
        /// Creates the service, and hands its binder to the connection on the main looper.
        /// </summary>
        public bool BindService(Intent service, IServiceConnection connection, Bind flags)
        {
            // Each call makes a new service instance, and the flags are ignored; Android keeps one
            // running instance of a service and reuses it for later bindings.
            var instance = (Service)Activator.CreateInstance(service.ComponentType);
            instance.OnCreate();
            var binder = instance.OnBind(service);
            Looper.MainLooper.Post(() => connection.OnServiceConnected(new ComponentName(), binder));
            return true;
        }

        /// <summary>
        /// Releases a binding; as on Android, the connection hears nothing of it.
        /// </summary>
        public void UnbindService(IServiceConnection connection) { }

        /// <summary>
        /// Nothing is started here: only the action and the data text go to ActivityStarted. An
        /// intent made for an activity type therefore arrives with a null action and null data.
        /// </summary>
        public virtual void StartActivity(Intent intent) => ActivityStarted?.Invoke(intent.Action, intent.Data?.ToString());
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple,
        SingleTop
    }
}

namespace Android.Content.Res
{
    using Android.Util;

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) =>
            ResourceTable.App.OpenFile("Assets/" + fileName) ?? throw new Java.IO.FileNotFoundException(fileName);
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        /// <summary>
        /// Density is fixed at 1 in this stub, so one dip is one pixel; Android reports the
        /// screen's real density.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 1f };

        public class Theme : Java.Lang.Object
        {
        }
    }

    /// <summary>
    /// The app's resources: the generated Resource class (found through its
    /// ResourceDesignerAttribute) for names and ids, and the resource files embedded in its assembly.
    /// </summary>
    public class ResourceTable
    {
        private static ResourceTable _app;
        private readonly Assembly _assembly;
        private readonly Dictionary<(string Type, string Name), int> _ids = new Dictionary<(string, string), int>();
        private readonly Dictionary<int, (string Type, string Name)> _names = new Dictionary<int, (string, string)>();
        private Dictionary<string, string> _strings;

        private ResourceTable(Type resourceClass)
        {
            _assembly = resourceClass.Assembly;
            foreach (var nested in resourceClass.GetNestedTypes().Where(t => t.Name != "Styleable"))
                foreach (var field in nested.GetFields().Where(f => f.FieldType == typeof(int) && f.IsLiteral))
                {
                    var value = (int)field.GetRawConstantValue();
                    _ids[(nested.Name, field.Name)] = value;
                    _names[value] = (nested.Name, field.Name);
                }
        }

        public static ResourceTable App => _app ??= new ResourceTable(AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() is { IsApplication: true } attribute ? a.GetType(attribute.FullName) : null)
            .First(t => t != null));

        public int GetId(string type, string name) => _ids.TryGetValue((type, name), out var id) ? id : 0;

        public string GetName(int id) => _names.TryGetValue(id, out var name) ? name.Name : null;

        public string GetType(int id) => _names.TryGetValue(id, out var name) ? name.Type : null;

        /// <summary>
        /// Resolves "@+id/x", "@id/x", "@layout/x" and the like to an id; other text gives 0.
        /// </summary>
        public int Resolve(string reference)
        {
            if (reference == null || !reference.StartsWith("@"))
                return 0;
            var parts = reference.TrimStart('@', '+').Split('/');
            var type = parts[0] switch { "id" => "Id", "anim" => "Animation", "attr" => "Attribute", var t => char.ToUpper(t[0]) + t[1..] };
            return GetId(type, parts[1]);
        }

        /// <summary>
        /// "@string/x" becomes the string's text; other text is returned as it is.
        /// </summary>
        public string ResolveText(string text)
        {
            if (text == null || !text.StartsWith("@string/"))
                return text;
            _strings ??= _assembly.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/"))
                .SelectMany(n => XDocument.Load(OpenFile(n)).Root.Elements("string"))
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            return _strings.TryGetValue(text["@string/".Length..], out var value) ? value : text;
        }

        public XDocument Load(int id) => _names.TryGetValue(id, out var name)
            ? Load(name.Type == "Animation" ? "anim" : name.Type.ToLowerInvariant(), name.Name) ?? throw new InvalidOperationException($"No resource file for {name.Type}.{name.Name}")
            : throw new InvalidOperationException($"No resource with id {id}");

        private XDocument Load(string folder, string name)
        {
            using var stream = OpenFile($"Resources/{folder}/{name}.xml");
            return stream == null ? null : XDocument.Load(stream);
        }

        public Stream OpenFile(string path) => _assembly.GetManifestResourceStream(path);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device's id is made once, at random, and kept in the device data folder.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name)
            {
                // The resolver is ignored, and any name, not only AndroidId, reads a file named
                // after it, which gets a new random 16-hex-digit value when missing; Android gives
                // null for a setting that does not exist.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, Convert.ToHexString(Guid.NewGuid().ToByteArray())[..16].ToLowerInvariant());
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public static Uri Parse(string text) => new Uri(text);

        public override string ToString() => _text;
    }
}

namespace Android.Media
{
    /// <summary>
    /// Only imported by the app.
    /// </summary>
    public static class MediaNamespace { }
}
