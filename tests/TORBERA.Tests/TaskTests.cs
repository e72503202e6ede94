/*
 * Exercises the task screens: frequency cards, a task's occurrences, where tapping each kind of
 * occurrence leads, finishing one with a note and photos, late remarks, creating a task, and
 * service calls made straight from the test. Occurrences are tapped by their row text built with
 * Day, so the text must match the rendered list exactly. Changes made behind the app's back
 * through NetworkService show only after a pull.
 */
using TORBERA.Model;
using Xunit;
using static TORBERA.Tests.TestPhone;

namespace TORBERA.Tests;

public class TaskTests
{
    /// <summary>
    /// Today plus days as yyyy-MM-dd; Day gives the same date in the form the app shows.
    /// </summary>
    static string Iso(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    [Fact]
    public async Task Card_ListsItsTasks_AndATaskItsOccurrences()
    {
        using var phone = new TestPhone();
        phone.SignIn();

        var tasks = phone.Do("tap Weekly");
        Assert.StartsWith("== ListTasksPage ==", tasks);
        Assert.Contains($"- Back up the database | {Iso(-10)} |", tasks);
        Assert.DoesNotContain("Check the server room", tasks);
        var occurrences = phone.Do("tap Back up the database");
        Assert.StartsWith("== ListTaskDetialPage ==", occurrences);
        // The rows must appear in this order, each ending in a newline, from ten days back to four
        // days ahead.
        Assert.Contains($"- {Day(-10)} | 0 | {Day(-10)}\n- - | 3 | {Day(-3)}\n- - | 0 | {Day(4)}\n", occurrences);

        // Records the occurrence due three days back as done today straight through the service;
        // the returned id, parsed as an int, then updates that header.
        var done = await NetworkService.PostHeader("1001", 2, "-", "Backed up", "", "InActive", Iso(-3), "1001", "-", "-", Iso(0), "");
        await NetworkService.PutTranstionHeader(int.Parse(done), "Backed up");
        Assert.Contains($"- {Day(0)} | 3 | {Day(-3)}", phone.Do("pull"));
        Assert.Contains("!! : Note : Run the weekly backup and check that it restores. [OK]", phone.Do("tap Read More"));

        Assert.StartsWith("== ListTasksPage ==", phone.Do("tap OK", "back", "back", "offline", "tap Weekly"));
        phone.Do("online", "back", "tap Weekly", "tap Back up the database", "offline");
        // Goes offline only after the occurrences have loaded, then checks that a DetailPage still
        // opens and that back climbs page by page to home.
        Assert.StartsWith("== DetailPage ==", phone.Do($"tap {Day(-10)} | 0 | {Day(-10)}"));
        Assert.StartsWith("== ListTaskDetialPage ==", phone.Do("back"));
        Assert.StartsWith("== ListTasksPage ==", phone.Do("back"));
        Assert.StartsWith("== MainPage ==", phone.Do("back"));
    }

    [Fact]
    public void EachOccurrenceState_LeadsWhereItsStatusSays()
    {
        using var phone = new TestPhone();
        phone.SignIn();
        phone.Do("tap Daily", "tap Check the server room");

        // The row with - in front, due today, opens DetailPage with its ถ่ายรูป button.
        var open = phone.Do($"tap - | 0 | {Day(0)}");
        Assert.StartsWith("== DetailPage ==", open);
        Assert.Contains("(ถ่ายรูป)", open);
        var doneInTime = phone.Do("back", $"tap {Day(-3)} | 0 | {Day(-3)}");
        Assert.StartsWith("== DetailPage ==", doneInTime);
        Assert.Contains("txt_Note: All normal", doneInTime);
        // This row leads to PopupRemarkPage instead, and Clear closes it before the next tap.
        Assert.StartsWith("== PopupRemarkPage ==", phone.Do("back", $"tap {Day(-1)} | 1 | {Day(-2)}"));
        // A row with - in front for yesterday asks first; OK carries on to the remark page.
        Assert.Contains("!! แจ้งเตือน: รายการที่ท่านเลือกเกินระยะเวลาที่กำหนด ท่านต้องการทำรายการต่อหรือไม่ [OK] [Cancle]",
            phone.Do("tap Clear", $"tap - | 1 | {Day(-1)}"));
        Assert.StartsWith("== PopupRemarkPage ==", phone.Do("tap OK"));
        // A row not due until tomorrow only alerts.
        Assert.Contains("!! แจ้งเตือน: ทำรายการไม่ได้ เนื่องจากยังไม่ถึงกำหนดเวลา [OK]", phone.Do("tap Clear", $"tap - | 0 | {Day(1)}"));
    }

    [Fact]
    public async Task OpenOccurrence_IsDoneWithANoteAndPhotos_ThenShowsThem()
    {
        using var phone = new TestPhone();
        phone.SignIn();
        phone.Do("tap Daily", "tap Check the server room", $"tap - | 0 | {Day(0)}");

        // A photo before any note is refused with an alert.
        Assert.Contains("!! CYDEVEX แจ้งเตือน: กรุณากรอกหมายเหตุรายการ", phone.Do("tap ถ่ายรูป"));
        // Each photo adds a line "- [image URL]"; l[9..^1] drops the nine characters "- [image "
        // and the closing bracket, leaving the URL.
        var photos = phone.Do("tap OK", "type txt_Note Temperature 22C", "tap ถ่ายรูป", "tap ถ่ายรูป").Split('\n')
            .Where(l => l.StartsWith("- [image http://files.example/uploadfile/V2/WORKSMART/File/")).Select(l => l[9..^1]).ToList();
        Assert.Equal(2, photos.Count);
        // A plain HttpClient also goes through the phone's default proxy, so the local calendar
        // API answers these hosts.
        foreach (var url in photos)
            Assert.True((await new HttpClient().GetAsync(url)).IsSuccessStatusCode);
        Assert.Contains("!! ยกเลิก: คุณต้องการยกเลิกรายการหรือไม่", phone.Do("tap Cancel"));
        // ยกเลิก answers the cancel question and keeps the page; saving offline then alerts.
        Assert.Contains("!! Connectivity Error", phone.Do("tap ยกเลิก", "offline", "tap Save"));
        // While Fails is in force, a new photo's upload gets 500 and alerts.
        using (Fails("/uploadfile/"))
            Assert.Contains("!! Error UploadImage: ", phone.Do("tap OK", "online", "tap ถ่ายรูป"));

        var list = phone.Do("tap OK", "online", "tap Save", "tap OK");
        Assert.StartsWith("== ListTaskDetialPage ==", list);
        var done = phone.Do($"tap {Day(0)} | 0 | {Day(0)}");
        Assert.Contains("txt_Note: Temperature 22C", done);
        Assert.Contains($"วันที่ทำ : {Iso(0)}", done);
        Assert.All(photos, url => Assert.Contains($"- [image {url}]", done));
        Assert.DoesNotContain("(ถ่ายรูป)", done);
        Assert.DoesNotContain("(Save)", done);
        // Tapping a photo opens its URL, which the phone reports as >> opened.
        Assert.Contains(">> opened " + photos[0], phone.Do("tap " + photos[0]));
    }

    [Fact]
    public void Remark_MustNotBeEmpty_IsKept_AndShowsNextTime()
    {
        using var phone = new TestPhone();
        phone.SignIn();
        phone.Do("tap Daily", "tap Check the server room", $"tap {Day(-1)} | 1 | {Day(-2)}");

        // Saving with no remark alerts; once the remark is typed, the save succeeds.
        Assert.Contains("!! แจ้งเตือน: กรุณากรอกหมายเหตุ [OK]", phone.Do("tap Save"));
        Assert.Contains("!! แจ้งเตือน: ทำรายการสำเร็จ", phone.Do("tap OK", "type txtremark Waited for parts", "tap Save"));
        var detail = phone.Do("tap OK");
        Assert.StartsWith("== DetailPage ==", detail);
        Assert.Contains("txt_Note: Done a day late", detail);
        Assert.Contains("txtremark: Waited for parts", phone.Do("back", $"tap {Day(-1)} | 1 | {Day(-2)}"));
        Assert.StartsWith("== ListTaskDetialPage ==", phone.Do("tap Clear"));
    }

    [Fact]
    public void NewTask_NeedsEveryFieldAndAFutureStart_ThenListsUnderItsFrequency()
    {
        using var phone = new TestPhone();
        phone.SignIn();

        var page = phone.Do("tap Daily", "tap hamburgerButton", "tap New Task");
        Assert.StartsWith("== CreateSubject ==", page);
        Assert.Contains("ComboboxFrequency: <> [Daily | Weekly | Monthly | One Time]", page);
        // A start date in the past alerts, and after OK the picker holds tomorrow.
        Assert.Contains("!! แจ้งเตือน:  :) คุณไม่สามารถเลือกวันที่เริ่มย้อนหลังได้", phone.Do($"pick StartDatePicker {Day(-1)}"));
        Assert.Contains($"StartDatePicker: {Day(1)}", phone.Do("tap OK"));
        Assert.Contains("!! แจ้งเตือน: :) กรุณาตรวจสอบรายการที่กรอกให้ครบ",
            phone.Do("pick ComboboxFrequency Monthly", "type Subject Clean the filters", "tap Save"));
        // An offline save leaves the page on CreateSubject; the save goes through only once back
        // online.
        Assert.StartsWith("== CreateSubject ==", phone.Do("tap OK", "type Notes Wash every filter.", "offline", "tap Save"));
        Assert.Contains("!! บันทึกสำเร็จ", phone.Do("online", $"pick StartDatePicker {Day(3)}", "tap Save"));

        Assert.Contains($"- Clean the filters | {Iso(3)} |", phone.Do("tap OK", "tap Back", "tap Monthly"));
    }

    [Fact]
    public async Task WsccpdbCalls_AnswerFromWhatTheServiceKeeps()
    {
        // The phone is started without signing in, only so its local calendar API runs and the
        // default proxy points there.
        using var phone = new TestPhone();

        var remark = new RemarkColorBlackModel { EmpId = "1001", DueDate = Iso(-1), idEmpFrequency = "1", Note = "Power cut", Status = "Active" };
        Assert.Equal("Power cut", (await Model.NetworkService.PostRemarkColorBlack(remark)).Note);
        Assert.Equal("Power cut", Assert.Single(await Model.NetworkService.GetRemarkColorBlack("1")).Note);
        await Model.NetworkService.PostTransectionStatusAsync(new TransectionStatus { id = 2, status = "Checked", note = "Seen by the lead" });
        Assert.Equal("Checked", Assert.Single(await Model.NetworkService.getTransectionStatus("2")).status);
        // The history for 2 lists Active before the Checked status just posted.
        Assert.Equal(new[] { "Active", "Checked" }, (await Model.NetworkService.getRemarkHistory(2)).Select(h => h.status));
    }
}
