/*
 * Covers the app's first screens: a new phone's login page, signing in, a saved user's next start,
 * the store version offer, an offline start and device registration. Each test drives a TestPhone
 * on fresh storage. Tests that restart keep the phone in a plain variable and dispose the last one
 * before asserting, so a failing assertion still releases it.
 */
using Xunit;

namespace TORBERA.Tests;

public class StartTests
{
    [Fact]
    public void NewPhone_OpensLoginPage_AndSignUpShowsTheHrAlert()
    {
        using var phone = new TestPhone();

        Assert.StartsWith("== LoginPage ==", phone.Screen);
        Assert.Contains("UsernameEntry: <Username>", phone.Screen);
        Assert.Contains("PasswordEntry: <Password>", phone.Screen);
        Assert.Contains("!! Sing up: Please contact HR for create new user", phone.Do("tap Sing up"));
        Assert.DoesNotContain("!!", phone.Do("tap OK"));
    }

    [Fact]
    public void SignIn_OpensMainPageWithACardPerFrequencyAndItsCounts_AWrongPasswordAlerts()
    {
        using var phone = new TestPhone();

        // A wrong password alerts; the next line dismisses the alert, retypes only the password
        // and answers the notice that follows Login.
        Assert.Contains("!! CCP System: ไม่สามารถเข้าใช้งานระบบได้", phone.Do("type UsernameEntry somchai", "type PasswordEntry 9999", "tap Login"));
        var home = phone.Do("tap OK", "type PasswordEntry 1234", "tap Login", "tap OK");

        // Daily and Weekly each have a late occurrence undone; the one-time task is open; no Monthly task.
        Assert.StartsWith("== MainPage ==", home);
        Assert.Matches(@"- Daily \| All Tasks \| UpcomingTasks \| OverDue \| 1 \| \d+ \| hr \| 1 \| Task", home);
        Assert.Matches(@"- Weekly \| All Tasks \| UpcomingTasks \| OverDue \| 1 \| \d+ \| hr \| 1 \| Task", home);
        Assert.Matches(@"- One Time \| All Tasks \| UpcomingTasks \| OverDue \| 1 \| \d+ \| hr \| 0 \| Task", home);
        Assert.DoesNotContain("Monthly", home);
    }

    [Fact]
    public void SavedUser_IsSignedInOnTheNextStart()
    {
        var phone = new TestPhone();
        phone.SignIn();

        phone = phone.Restart();
        // After a restart the saved user is signed in without typing; tap OK dismisses what the
        // start shows first.
        var home = phone.Do("tap OK", "tap hamburgerButton");
        phone.Dispose();

        Assert.StartsWith("== MainPage ==", home);
        Assert.Contains("Somchai Jaidee", home);
    }

    [Fact]
    public void SavedUserStart_OffersANewerStoreVersion_YesOpensTheStore()
    {
        var phone = new TestPhone();
        phone.SignIn();
        // Writes a store-version entry into the phone's phone.json so the next start finds a newer
        // version in the store.
        var settings = Path.Combine(phone.Folder, "phone.json");
        var values = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(settings));
        values["store-version"] = "9.1";
        File.WriteAllText(settings, values.ToJsonString());

        phone = phone.Restart();
        Assert.Contains("!! New Version: :) ตอนนี้มีเวอร์ชั่นใหม่สำหรับ iCalendar กรุณา Update Version ใหม่? [Yes] [No]", phone.Screen);
        // No dismisses the offer and OK the notice after it, and no >> opened line appears.
        var declined = phone.Do("tap No", "tap OK");
        Assert.StartsWith("== MainPage ==", declined);
        Assert.DoesNotContain(">> opened", declined);

        // The entry is still in phone.json, so a second restart makes the offer again.
        phone = phone.Restart();
        var accepted = phone.Do("tap Yes");
        phone.Dispose();
        Assert.Contains(">> opened market://details", accepted);
        Assert.StartsWith("== MainPage ==", accepted);
    }

    [Fact]
    public void OfflineStart_AlertsAndOffersReconnect_WhichSignsInOnceOnline()
    {
        var phone = new TestPhone();
        phone.SignIn();
        // Going offline before the restart leaves the new phone offline too, so it starts on
        // FirstPage.
        phone.Do("offline");

        phone = phone.Restart();
        Assert.StartsWith("== FirstPage ==", phone.Screen);
        Assert.Contains("!! Connectivity Error: กรุณาตราวจสอบ Internet ของท่าน", phone.Screen);
        Assert.Contains("(Reconnect to Application)", phone.Do("tap OK", "tap OK"));
        // Reconnecting while still offline only alerts again.
        Assert.Contains("!! Connectivity Error", phone.Do("tap Reconnect to Application"));
        var home = phone.Do("tap OK", "online", "tap Reconnect to Application");
        phone.Dispose();

        Assert.StartsWith("== MainPage ==", home);
        Assert.Contains("- Daily |", home);
    }

    [Fact]
    public async Task SignIn_RegistersThisPhoneOnce()
    {
        using var phone = new TestPhone();
        phone.SignIn();
        phone.Do("tap hamburgerButton", "tap Logout", "tap ตกลง");
        phone.SignIn();

        // Signing in twice on one phone must leave a single device entry for the user.
        var device = Assert.Single(await NetworkServicePushNotic.GetDevice("1001"));
        Assert.Equal("TORBERA Phone", device.device);
        Assert.Equal("Android", device.devicebrand);
        Assert.False(string.IsNullOrEmpty(device.payid));
    }
}
