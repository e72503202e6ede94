// Stand-in for what MainActivity and Resource.designer.cs call of Mono.Android and Xamarin.Forms.Platform.Android,
// and for the Xamarin.Forms platform services: Android cannot run on this machine. LoadApplication puts the app on
// the Screen; the phone (stubs/Phone) starts the activity and carries out the taps.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// What Android does to start the activity.
        /// </summary>
        public void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Resource ids are fixed here: there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Screen.Current?.Dispose();
            Screen.Current = new Screen(application);
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// This stub only sets the platform services and the system resource provider and ignores
        /// both arguments, whereas the real Forms.Init also sets up the Android renderers and much
        /// more.
        /// </summary>
        public static void Init(global::Android.App.Activity activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices((Looper)SynchronizationContext.Current);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PlatformServices : IPlatformServices
    {
        readonly Looper looper;

        public PlatformServices(Looper looper)
        {
            this.looper = looper;
        }

        public string RuntimePlatform => Device.Android;
        public bool IsInvokeRequired => !looper.IsCurrent;
        /// <summary>
        /// This is always Light here, whereas Android reports the phone's own dark or light
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(_ => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => looper.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        /// <summary>
        /// The address is only recorded for the screen to print, whereas Android hands it to
        /// another app, such as the browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => global::Xamarin.Forms.Platform.Android.Screen.Current.Open(uri);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        /// <summary>
        /// Every named size is 14 here, whereas Android gives a different size for each NamedSize.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        public Ticker CreateTicker() => new IdleTicker();

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>
    /// The app's own folder, "app" in the phone's storage.
    /// </summary>
    class AppStorage : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetEnvironmentVariable("TORBERA_PHONE_DIR") ?? ".", "app", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Nothing is drawn, so animations have no frames to tick.
    /// </summary>
    class IdleTicker : Ticker
    {
        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }
}
