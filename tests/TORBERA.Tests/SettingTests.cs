/*
 * Checks that Setting.Password moves a plainly saved password into secure storage and clears it.
 */
using Plugin.Settings;
using Xamarin.Essentials;
using Xunit;

namespace TORBERA.Tests;

public class SettingTests
{
    public SettingTests()
    {
        // Points TORBERA_PHONE_DIR, the phone's fallback storage folder, at a fresh folder for
        // each test instance.
        Environment.SetEnvironmentVariable("TORBERA_PHONE_DIR", Path.Combine(Path.GetTempPath(), "torbera-tests", Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public async Task Password_MovesFromPlainSettingsIntoSecureStorage_AndSettingItEmptyClearsIt()
    {
        CrossSettings.Current.AddOrUpdateValue("Password", "old-secret");

        // Reading moves the value: afterwards only secure storage holds it.
        Assert.Equal("old-secret", Setting.Password);
        Assert.False(CrossSettings.Current.Contains("Password"));
        Assert.Equal("old-secret", await SecureStorage.GetAsync("Password"));

        Setting.Password = "";
        Assert.Null(await SecureStorage.GetAsync("Password"));
        Assert.Equal("", Setting.Password);
    }
}
