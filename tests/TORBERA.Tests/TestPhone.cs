using System.Globalization;
using System.Net;
using System.Net.Sockets;
using TORBERA.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORBERA.Tests;

/// <summary>
/// A phone started the way stubs/Phone starts it, on its own storage (a new phone unless a folder is given), driven
/// with the lines a user types.
/// </summary>
sealed class TestPhone : IDisposable
{
    readonly Phone phone;

    public TestPhone(string folder = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "torbera-tests", Guid.NewGuid().ToString("N"));
        phone = new Phone(Folder);
        Screen = phone.Start();
    }

    public string Folder { get; }

    public string Screen { get; private set; }

    public string Do(params string[] lines)
    {
        foreach (var line in lines)
            Screen = phone.Do(line);
        return Screen;
    }

    /// <summary>
    /// Signs in on LoginPage and answers the controls' trial notice.
    /// </summary>
    public string SignIn(string user = "somchai", string password = "1234") =>
        Do($"type UsernameEntry {user}", $"type PasswordEntry {password}", "tap Login", "tap OK");

    /// <summary>
    /// A new start of the app on this phone's storage.
    /// </summary>
    public TestPhone Restart()
    {
        Dispose();
        return new TestPhone(Folder);
    }

    /// <summary>
    /// A date counted in days from today, as the app shows it.
    /// </summary>
    public static string Day(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    public void Dispose() => phone.Dispose();

    /// <summary>
    /// Until disposed, every request whose path starts with path is answered with 500; the rest of the network is as before.
    /// </summary>
    public static IDisposable Fails(string path) => new FailingServer(path);

    sealed class FailingServer : IWebProxy, IDisposable
    {
        readonly IWebProxy network = HttpClient.DefaultProxy;
        readonly HttpListener server = new HttpListener();
        readonly Uri address;
        readonly string path;

        public FailingServer(string path)
        {
            this.path = path;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = new Uri($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
            probe.Stop();
            server.Prefixes.Add($"http://*:{address.Port}/");
            server.Start();
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var request = await server.GetContextAsync();
                    request.Request.InputStream.CopyTo(Stream.Null);
                    request.Response.StatusCode = 500;
                    request.Response.Close();
                }
            });
            HttpClient.DefaultProxy = this;
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) =>
            destination.AbsolutePath.StartsWith(path) ? address : network.GetProxy(destination);

        public bool IsBypassed(Uri host) => false;

        public void Dispose()
        {
            HttpClient.DefaultProxy = network;
            server.Stop();
        }
    }
}
