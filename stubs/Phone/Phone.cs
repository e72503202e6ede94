// The phone that is started: it plays Android's part for the app on this machine. Its storage is the folder of
// TORBERA_PHONE_DIR, else stubs/Phone/data. It starts the calendar API stand-in on 127.0.0.1 (unless TORBERA_API names
// one), points the phone's network at it, starts the activity marked MainLauncher and carries out the lines it reads,
// printing the screen once each has settled.
using System.Diagnostics;
using System.Net;
using System.Reflection;
using Android.App;
using Android.OS;
using Plugin.Connectivity;
using Plugin.Media;
using Xamarin.Forms.Platform.Android;

namespace TORBERA.Stubs;

public sealed class Phone : IDisposable
{
    readonly Looper looper = new Looper();
    readonly Process server;
    Exception crash;
    bool closed;

    public static void Main()
    {
        var screen = Console.Out;
        Console.SetOut(Console.Error);
        using var phone = new Phone();
        screen.Write(phone.Start());
        for (string line; !phone.Ended && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            screen.Write(phone.Do(line));
    }

    public Phone(string folder = null)
    {
        Folder = Path.GetFullPath(folder ?? Environment.GetEnvironmentVariable("TORBERA_PHONE_DIR")
            ?? Path.Combine(AppContext.BaseDirectory, "../../../data"));
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("TORBERA_PHONE_DIR", Folder);
        Api = new Uri(Environment.GetEnvironmentVariable("TORBERA_API") ?? StartServer(out server));
        HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new Network(Api);
        looper.Crashed = e => crash = e;
    }

    public string Folder { get; }

    /// <summary>
    /// Where the phone's network sends every request of the app.
    /// </summary>
    public Uri Api { get; }

    public bool Ended => crash != null || closed;

    static string StartServer(out Process process)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "CalendarApi.dll"));
        start.ArgumentList.Add("--urls=http://127.0.0.1:0");
        start.Environment["TORBERA_PHONE_PID"] = Environment.ProcessId.ToString();
        process = Process.Start(start);
        return process.StandardOutput.ReadLine() ?? throw new InvalidOperationException("The calendar API stand-in did not start.");
    }

    /// <summary>
    /// Starts the app as Android does, through the activity marked MainLauncher in the Android head.
    /// </summary>
    public string Start()
    {
        var activity = Assembly.Load("TORBERA.Droid").GetTypes()
            .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        looper.Post(_ => ((Android.App.Activity)Activator.CreateInstance(activity)).Create(null), null);
        return Show();
    }

    /// <summary>
    /// Carries out one line (tap X, type NAME TEXT, pick NAME VALUE, pull, back, offline, online, camera FILE|none)
    /// and returns the screen once the app has settled.
    /// </summary>
    public string Do(string line)
    {
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        var named = rest.Split(' ', 2);
        var value = named.Length > 1 ? named[1] : "";
        var done = Ended || words[0] switch
        {
            "tap" => OnScreen(s => s.Tap(rest)),
            "type" => OnScreen(s => s.Type(named[0], value)),
            "pick" => OnScreen(s => s.Pick(named[0], value)),
            "pull" => OnScreen(s => s.Pull()),
            "back" => OnScreen(s => closed = !s.Back()) || true,
            "offline" or "online" => (CrossConnectivity.Current.IsConnected = words[0] == "online") || true,
            "camera" => Camera(rest),
            _ => line.Trim() == "",
        };
        return (done ? "" : $"?? {line.Trim()}: nothing on the screen answers that\n") + Show();
    }

    /// <summary>
    /// Sets what the camera photographs next: a picture file, or none for no camera.
    /// </summary>
    static bool Camera(string picture)
    {
        if (picture != "none" && !File.Exists(picture))
            return false;
        CrossMedia.Current.Picture = picture == "none" ? picture : Path.GetFullPath(picture);
        return true;
    }

    bool OnScreen(Func<Screen, bool> act) => looper.Invoke(() => act(Screen.Current));

    /// <summary>
    /// The screen once the app has settled.
    /// </summary>
    public string Show()
    {
        var settled = looper.Settle(TimeSpan.FromSeconds(60));
        var screen = Ended ? null : looper.Invoke(() => Screen.Current.Render());
        if (crash != null)
            return $"!! The app has stopped: {crash}\n";
        if (closed)
            return "== the app has closed ==\n";
        return (settled ? "" : "~~ the app is still busy ~~\n") + screen;
    }

    public void Dispose()
    {
        looper.Invoke(() => { Screen.Current?.Dispose(); return 0; });
        looper.Dispose();
        server?.Kill();
        server?.WaitForExit();
    }

    /// <summary>
    /// The phone's network: every request goes to the stand-in, whatever host it names; when off, nothing answers.
    /// </summary>
    sealed class Network(Uri api) : IWebProxy
    {
        static readonly Uri Off = new Uri("http://127.0.0.1:9");

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => CrossConnectivity.Current.IsConnected ? api : Off;

        public bool IsBypassed(Uri host) => false;
    }
}
