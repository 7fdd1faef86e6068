// Stand-in for the Unity engine: the phone behind AndroidJavaObject (only the sign check's calls) and Ping.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string kind;
        internal AndroidJavaObject(string kind) { this.kind = kind; }

        public T Call<T>(string methodName, params object[] args) { return (T)Answer("call " + methodName, args); }
        public T Get<T>(string fieldName) { return (T)Answer("get " + fieldName, null); }
        public T GetStatic<T>(string fieldName) { return (T)Answer("static " + fieldName, null); }

        // The package manager's answers; any other call fails as a missing Java member would.
        object Answer(string member, object[] args)
        {
            switch (kind + " " + member)
            {
                case "com.unity3d.player.UnityPlayer static currentActivity": return new AndroidJavaObject("activity");
                case "activity call getPackageManager": return new AndroidJavaObject("packageManager");
                case "activity call getPackageName": return Application.identifier;
                case "packageManager static GET_SIGNATURES": return 64;
                case "packageManager call getPackageInfo":
                    if (args.Length == 2 && Application.identifier.Equals(args[0]) && args[1] is int) return new AndroidJavaObject("packageInfo");
                    throw new Exception("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
                case "packageInfo get signatures":
                    // The signatures come from the file named by the APK_CERT_FILE environment
                    // variable; when that variable is unset or the file is absent, the field is
                    // null, whereas Android gives the app's signing certificates.
                    string file = Environment.GetEnvironmentVariable("APK_CERT_FILE");
                    if (string.IsNullOrEmpty(file) || !File.Exists(file)) return null;
                    return new[] { new AndroidJavaObject("signature") };
                case "signature call toByteArray": return File.ReadAllBytes(Environment.GetEnvironmentVariable("APK_CERT_FILE"));
            }
            throw new Exception("java.lang.NoSuchMethodError: " + kind + " " + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public sealed class Ping
    {
        readonly Task task;

        public Ping(string address)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var ping = new System.Net.NetworkInformation.Ping();
                    await ping.SendPingAsync(address, 2000).ConfigureAwait(false);
                }
                catch (Exception) { }
            });
        }

        public bool isDone { get { return task.IsCompleted; } }
    }
}
