using System.Globalization;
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
}
