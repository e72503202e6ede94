/*
 * Drives the signed-in home screen, its drawer, password change, user switching, logout and
 * profile photo through TestPhone, checking each step by the rendered screen text. Tasks are added
 * behind the app's back by calling NetworkService directly. Those calls reach the same local
 * calendar API as the app because the phone routes requests through the process-wide default
 * proxy. Tests that call Restart keep the phone in a plain variable, since Restart disposes the
 * old phone and returns a new one to dispose by hand.
 */
using Xunit;

namespace TORBERA.Tests;

public class HomeTests
{
    /// <summary>
    /// Today plus days as yyyy-MM-dd, the form the service calls take; Iso(1) is tomorrow.
    /// </summary>
    static string Iso(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    /// <summary>
    /// Adds an Active task for empId straight through the service, starting tomorrow; frequency 3
    /// later shows as a Monthly card and 1 as a Daily one.
    /// </summary>
    static Task NewTask(string empId, int frequency, string subject) =>
        NetworkService.PostEvent(empId, frequency, "", "", "", subject, "-", Iso(1), "", "", "", "", "Active", empId, "", "");

    [Fact]
    public async Task Home_NamesTheUser_ReloadsOnPullAndRefresh_AndShowsRefreshWithoutTasks()
    {
        using var phone = new TestPhone();
        phone.SignIn();

        Assert.Contains("Somchai Jaidee", phone.Do("tap hamburgerButton"));
        await NewTask("1001", 3, "Clean the filters");
        // Tapping Home does not reload, so the task added behind the app's back stays hidden until
        // the pull on the next line.
        Assert.DoesNotContain("- Monthly", phone.Do("tap Home"));
        Assert.Contains("- Monthly |", phone.Do("pull"));

        // ตกลง confirms the logout question, leaving the login page ready for the next SignIn.
        phone.Do("tap hamburgerButton", "tap Logout", "tap ตกลง");
        var empty = phone.SignIn("malee", "5678");
        Assert.Contains("ท่านยังไม่มีงานใน List กรุณาติดต่อหัวหน้าทีมของท่าน", empty);
        await NewTask("1002", 1, "Sort the mail");
        Assert.Contains("- Daily |", phone.Do("tap Refresh"));
    }

    [Fact]
    public void Drawer_OpensAndCloses_AndLeadsToItsPages()
    {
        using var phone = new TestPhone();
        phone.SignIn();

        Assert.DoesNotContain("(Logout)", phone.Screen);
        Assert.Contains("- Switch User", phone.Do("tap hamburgerButton"));
        // A second hamburger tap closes the drawer again, so its Logout button drops out of the
        // render.
        Assert.DoesNotContain("(Logout)", phone.Do("tap hamburgerButton"));
        Assert.StartsWith("== ChangePasswordsPage ==", phone.Do("tap hamburgerButton", "tap Change Password"));
        Assert.StartsWith("== MainPage ==", phone.Do("tap Cancel"));
        Assert.StartsWith("== SwitchUserPage ==", phone.Do("tap hamburgerButton", "tap Switch User"));

        // back leaves SwitchUserPage for MainPage; each drawer Back then climbs one page, from the
        // occurrence list to the task list to home.
        phone.Do("back", "tap Daily", "tap Check the server room");
        Assert.StartsWith("== ListTasksPage ==", phone.Do("tap hamburgerButton", "tap Back"));
        Assert.StartsWith("== MainPage ==", phone.Do("tap hamburgerButton", "tap Back"));
    }

    [Fact]
    public async Task ChangePassword_AlertsOnEmptyOrUnequalFields_AndChangesItWhenEqual()
    {
        var phone = new TestPhone();
        phone.SignIn();
        phone.Do("tap hamburgerButton", "tap Change Password");

        Assert.Contains("!! แจ้งเตือน: กรุณาตรวจสอบข้อมูลให้ครบ", phone.Do("tap Save"));
        Assert.Contains("!! ผิดพลาด: รหัสผ่านไม่ตรงกัน", phone.Do("tap OK", "type newPassword 4321", "type confirmPassword 4322", "tap Save"));
        Assert.Contains("!! Update: ทำการบันทึกรายการสำเร็จ", phone.Do("tap OK", "type confirmPassword 4321", "tap Save"));
        Assert.StartsWith("== MainPage ==", phone.Do("tap OK"));
        // An empty answer for the old password shows that the change reached the service.
        Assert.Empty(await NetworkService.GetUserPassword("somchai", "1234"));

        phone = phone.Restart();
        var home = phone.Screen;
        // The screen is captured and the phone disposed before asserting, so a failing assertion
        // does not leave it running.
        phone.Dispose();
        Assert.StartsWith("== MainPage ==", home);
    }

    [Fact]
    public void SwitchUser_ListsTheUsersOfThisPhone_AndSignsInAsThePickedOne()
    {
        using var phone = new TestPhone();
        phone.SignIn("malee", "5678");
        phone.Do("tap hamburgerButton", "tap Logout", "tap ตกลง");
        phone.SignIn();

        var users = phone.Do("tap hamburgerButton", "tap Switch User");
        Assert.Contains("- somchai", users);
        Assert.Contains("- malee", users);
        var home = phone.Do("tap malee");
        Assert.StartsWith("== MainPage ==", home);
        Assert.Contains("Malee Srisuk", home);
        Assert.Contains("(Refresh)", home);
    }

    [Fact]
    public async Task Logout_AsksFirst_ClearsTheSavedUser_AndFromDetailPageDropsThisPhone()
    {
        var phone = new TestPhone();
        phone.SignIn();

        Assert.Contains("!! ออกจากระบบ: คุณต้องการออกจากระบบหรือไม่ [ตกลง] [ยกเลิก]", phone.Do("tap hamburgerButton", "tap Logout"));
        Assert.StartsWith("== MainPage ==", phone.Do("tap ยกเลิก"));
        phone.Do("tap Daily", "tap Check the server room", $"tap - | 0 | {TestPhone.Day(0)}", "tap hamburgerButton", "tap Logout");
        Assert.StartsWith("== LoginPage ==", phone.Do("tap ตกลง"));
        // No device is left for the user: logging out from the DetailPage removed this phone's
        // registration.
        Assert.Empty(await NetworkServicePushNotic.GetDevice("1001"));

        phone = phone.Restart();
        var start = phone.Screen;
        phone.Dispose();
        Assert.StartsWith("== LoginPage ==", start);
    }

    [Fact]
    public async Task ProfilePhoto_IsUploadedAndShownAsTheUsersPhoto_NoCameraAlerts()
    {
        var phone = new TestPhone();
        phone.SignIn();

        var page = phone.Do("tap hamburgerButton", "tap ImageUser");
        Assert.StartsWith("== TakePhotoEMPPage ==", page);
        Assert.Contains("[image photo, ", page);
        Assert.Contains("!! CYDEVEX Calendar: คุณได้ทำการเปลี่ยนรูป Profile สำเร็จ", phone.Do("tap Save"));
        var url = (await NetworkService.GetUserDataEmp("1001"))[0].urlpic;
        Assert.Matches(@"^http://cydevex-info2\.example/uploadfile/V2/Profile/File/1001/1001\d+\.jpg$", url);
        Assert.Contains($"[image {url}]", phone.Do("tap OK", "tap hamburgerButton"));
        // With the drawer open, back closes the app itself, so the test restarts on the same
        // storage to go on.
        Assert.StartsWith("== the app has closed ==", phone.Do("tap hamburgerButton", "back"));

        phone = phone.Restart();
        phone.Do("tap OK", "tap hamburgerButton", "tap ImageUser");
        // Fails must be created after the phone, because it wraps whatever default proxy the phone
        // installed and puts it back when disposed.
        using (TestPhone.Fails("/uploadfile/"))
            Assert.Contains("!! Error UploadImage: ", phone.Do("tap Save"));
        // A failed URL update raises no alert, leaves the page open and keeps the stored URL, as
        // the next two lines check.
        using (TestPhone.Fails("/apicalendar/V2/api/PushData/PutUpdateURL"))
            Assert.DoesNotContain("!! ", phone.Do("tap OK", "tap Save"));
        Assert.StartsWith("== TakePhotoEMPPage ==", phone.Screen);
        Assert.Equal(url, (await NetworkService.GetUserDataEmp("1001"))[0].urlpic);

        // camera none sets the next picture to none, so opening the photo page raises the No
        // Camera alert.
        Assert.Contains("!! No Camera: :( No camera avaiable [Close]", phone.Do("tap Cancel", "camera none", "tap hamburgerButton", "tap ImageUser"));
        Assert.DoesNotContain("!! No Camera", phone.Do("tap Close"));
        phone.Dispose();
    }
}
