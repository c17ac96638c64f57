// Stand-in for the Android device (inside the engine stand-in): Java objects keep their class and
// arguments. Settings: IXNENO_ANDROID_PACKAGES (installed packages, comma-separated),
// IXNENO_ANDROID_ID (default the machine's id), IXNENO_LAUNCH_URL (the launch intent's data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaException : Exception { public AndroidJavaException(string m) : base(m) { } }

    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        public object[] args { get; }
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className; this.args = args;
            if (className == "android.content.Intent" && args.Length > 0 && args[0] is string action) fields["action"] = action;
            if (className == "android.content.Intent") fields["categories"] = new List<string>();
        }
        static string Env(string k) => Environment.GetEnvironmentVariable(k);
        internal static IEnumerable<string> Installed => (Env("IXNENO_ANDROID_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        internal static string AndroidId => Env("IXNENO_ANDROID_ID") ?? (File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName);

        public void Call(string method, params object[] a) => Call<object>(method, a);
        public T Call<T>(string method, params object[] a)
        {
            object r = null;
            switch (method)
            {
                case "setComponent": fields["component"] = a[0]; r = this; break;
                case "addCategory": ((List<string>)fields["categories"]).Add((string)a[0]); r = this; break;
                case "setFlags": fields["flags"] = (int)a[0]; r = this; break;
                case "addFlags": fields["flags"] = (fields.TryGetValue("flags", out var f) ? (int)f : 0) | (int)a[0]; r = this; break;
                case "setData": fields["data"] = a[0]; r = this; break;
                case "setAction": fields["action"] = a[0]; r = this; break;
                case "putExtra": fields["extra." + a[0]] = a[1]; r = this; break;
                case "getContentResolver": r = new AndroidJavaObject("android.content.ContentResolver"); break;
                case "getPackageManager": r = new AndroidJavaObject("android.content.pm.PackageManager"); break;
                case "getLaunchIntentForPackage":
                    if (Installed.Contains((string)a[0]))
                    { var i = new AndroidJavaObject("android.content.Intent", "android.intent.action.MAIN"); i.fields["package"] = a[0]; r = i; }
                    break;
                case "getIntent":
                    r = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW");
                    ((AndroidJavaObject)r).fields["data"] = Env("IXNENO_LAUNCH_URL"); break;
                case "getDataString": r = fields.GetValueOrDefault("data")?.ToString(); break;
                case "toString": r = className == "android.net.Uri" ? (string)args[0] : className; break;
                case "startActivity": StartActivity((AndroidJavaObject)a[0]); break;
                case "moveTaskToBack": Debug.Log("Android: task moved to the background"); r = true; break;
                case "show": Debug.Log("Android: " + className + " shown: " + string.Join(" | ", fields.Values)); break;
                case "setTitle": case "setMessage": case "setPositiveButton": fields[method] = a[0]; r = this; break;
                case "create": r = this; break;
            }
            // A method missing from the switch above does nothing and returns default, whereas
            // Unity calls into Java and throws AndroidJavaException when the method does not
            // exist.
            return r is T t ? t : default;
        }
        static void StartActivity(AndroidJavaObject intent)
        {
            var component = intent.fields.GetValueOrDefault("component") as AndroidJavaObject;
            var package = component != null ? (string)component.args[0] : intent.fields.GetValueOrDefault("package") as string;
            Debug.Log($"Android: startActivity action={intent.fields.GetValueOrDefault("action")} component={(component == null ? "" : string.Join("/", component.args))} " +
                      $"categories={string.Join(",", (List<string>)intent.fields["categories"])} flags=0x{intent.fields.GetValueOrDefault("flags") ?? 0:x} data={intent.fields.GetValueOrDefault("data")}");
            // Only an intent that names a package missing from IXNENO_ANDROID_PACKAGES fails, and
            // nothing is launched either way; on Android an intent with no package can also fail
            // to resolve.
            if (package != null && !Installed.Contains(package))
                throw new AndroidJavaException("android.content.ActivityNotFoundException: Unable to find explicit activity class " + package);
        }
        public T Get<T>(string field) => fields.TryGetValue(field, out var v) && v is T t ? t : default;
        public T GetStatic<T>(string field)
        {
            object r = field switch
            {
                "currentActivity" => new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity"),
                "FLAG_ACTIVITY_NEW_TASK" => 0x10000000,
                "FLAG_ACTIVITY_CLEAR_TOP" => 0x04000000,
                "ACTION_VIEW" => "android.intent.action.VIEW",
                "ACTION_MAIN" => "android.intent.action.MAIN",
                "CATEGORY_LAUNCHER" => "android.intent.category.LAUNCHER",
                "LENGTH_LONG" => 1,
                "LENGTH_SHORT" => 0,
                _ => null
            };
            return r is T t ? t : default;
        }
        public T CallStatic<T>(string method, params object[] a)
        {
            object r = method switch
            {
                "getString" when className == "android.provider.Settings$Secure" && (string)a[1] == "android_id" => AndroidId,
                "parse" => new AndroidJavaObject("android.net.Uri", a[0]),
                "makeText" => new AndroidJavaObject("android.widget.Toast", a.Skip(1).ToArray()) { fields = { ["text"] = a[1] } },
                _ => null
            };
            return r is T t ? t : default;
        }
        public void CallStatic(string method, params object[] a) => CallStatic<object>(method, a);
        /// <summary>
        /// Dispose is empty here, so nothing is released, whereas Unity's Dispose frees the Java
        /// object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
