// Stand-in for the servers the app calls, which cannot be had here: the calendar API, the two upload servers and the
// WSCCPdb service, all on one 127.0.0.1 address (the phone's proxy sends each request here with its full URL). Its
// data lives in calendar.json in the phone's storage, seeded on first start from seed.json beside it, where dates
// are days counted from that start. It prints the address it listens on, then serves until the phone ends.
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using TORBERA;
using TORBERA.Model;

var file = Path.Combine(Environment.GetEnvironmentVariable("TORBERA_PHONE_DIR") ?? "data", "calendar.json");
var data = File.Exists(file) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(file)) : Data.Seed();
Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
File.WriteAllText(file, JsonConvert.SerializeObject(data, Formatting.Indented));

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();
const string V2 = "/apicalendar/V2/api/", V1 = "/apicalendar/api/", Ws = "/WSCCPdb/service/";

string Q(HttpRequest request, string key) => request.Query[key].ToString();
async Task<T> Body<T>(HttpRequest request) => JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync());
IResult Answer(object value) => value is string text ? Results.Text(text) : Results.Content(JsonConvert.SerializeObject(value), "application/json");

// Reads and changes of the data, one at a time; a change is saved at once.
IResult Read(Func<object> answer) { lock (data) return Answer(answer()); }
IResult Change(Func<object> change)
{
    lock (data)
    {
        var answer = change();
        File.WriteAllText(file, JsonConvert.SerializeObject(data, Formatting.Indented));
        return Answer(answer);
    }
}

app.MapGet(V2 + "GetData/checklogin", (HttpRequest r) => Read(() => data.employees
    .Where(e => e.username == Q(r, "username") && e.password == Q(r, "password")).Select(e => new LoginModels { empid = e.empid })));
app.MapGet(V2 + "GetData/checkempid", (HttpRequest r) => Read(() => data.employees.Where(e => e.empid == Q(r, "idemp"))
    .Select(e => new Checklogin { empid = e.empid, name = e.name, surname = e.surname, detaillposition = e.detaillposition, urlpic = e.urlpic })));
app.MapGet(V2 + "GetData/getFrequency", () => Read(() => data.frequencies));
app.MapGet(V2 + "GetData/GetVewSubject", (HttpRequest r) => Read(() => data.Cards(Q(r, "Idemp"))));
app.MapGet(V2 + "GetData/GetNewListTasks", (HttpRequest r) => Read(() => data.tasks
    .Where(t => t.idemp == Q(r, "Idemp") && t.idfrequency.ToString() == Q(r, "idFrequency")).Select(data.Listed)));
app.MapGet(V2 + "GetData/GetCheckTypeOneTime", (HttpRequest r) => Read(() => data.Task(Q(r, "IdEmpFrequency")) is EmpTask t
    && data.Period(t) == 0 ? "OneTime" : "Normal"));
app.MapGet(V2 + "GetData/GetTransectionpara2", (HttpRequest r) => Read(() => data.Occurrences(data.Task(Q(r, "idEmpFrequency")))));
app.MapGet(V2 + "GetData/GetTransectionOneTime", (HttpRequest r) => Read(() => data.Occurrences(data.Task(Q(r, "IdEmpFrequency")))
    .Where(o => Day.Parse(o.duedate).ToString(Day.Iso) == Q(r, "Duedate"))));
app.MapGet(V2 + "GetData/getTransectionpara3", (HttpRequest r) => Read(() => data.transactions.Where(t => t.id.ToString() == Q(r, "Id"))
    .Select(t => new Gettrn { id = t.id, idemp = t.idemp, duedate = t.duedate, datetime = t.datetime, note = t.note })));
app.MapGet(V2 + "GetData/getGetPicturepara1", (HttpRequest r) => Read(() => data.pictures
    .Where(p => p.idpicture == Q(r, "idpicture")).OrderBy(p => p.number)));
app.MapGet(V2 + "GetData/GetRemarkColorBlack", (HttpRequest r) => Read(() => data.remarks.Where(x => x.idEmpFrequency == Q(r, "idEmpFrequency"))));
app.MapGet(V2 + "GetData/GetUserDevice", (HttpRequest r) => Read(() => data.employees
    .Where(e => data.devices.Any(d => d.userid == e.empid && d.device == Q(r, "device") && d.payid == Q(r, "payid")))
    .Select(e => new SwichUserModel { UserName = e.username, Password = e.password })));

app.MapPost(V2 + "PostData/PostTransection", async (HttpRequest r) =>
{
    var posted = await Body<Transection>(r);
    return Change(() => data.Add(posted).id.ToString());
});
app.MapPut(V2 + "PushData/Puttransectionstatus", async (HttpRequest r) =>
{
    var put = await Body<PutTransTrans>(r);
    return Change(() => data.SetStatus(put.id, put.status, put.note) ? "OK" : "");
});
app.MapPost(V2 + "PostData/PostPicture", async (HttpRequest r) =>
{
    var picture = await Body<PostPicture>(r);
    return Change(() => { data.pictures.Add(picture); return picture.idpicture; });
});
app.MapPost(V2 + "PostData/EmpFrequency", async (HttpRequest r) =>
{
    var task = await Body<EmpTask>(r);
    return Change(() =>
    {
        task.id = Data.Next(data.tasks.Select(t => t.id));
        task.createdate = DateTime.Today.ToString(Day.Iso);
        data.tasks.Add(task);
        return task.id.ToString();
    });
});
app.MapPut(V2 + "PushData/PutPassword", async (HttpRequest r) =>
{
    var put = await Body<PutPassword>(r);
    return Change(() => data.employees.FirstOrDefault(e => e.empid == put.empid) is Employee e ? e.password = put.password : "");
});
app.MapPut(V2 + "PushData/PutUpdateURL", async (HttpRequest r) =>
{
    var put = await Body<Checklogin>(r);
    return Change(() => data.employees.FirstOrDefault(e => e.empid == put.empid) is Employee e ? e.urlpic = put.urlpic : "");
});
app.MapPost(V2 + "PostData/PostRemarkColorBlack", async (HttpRequest r) =>
{
    var remark = await Body<RemarkColorBlackModel>(r);
    return Change(() => data.Add(remark));
});

app.MapGet(V1 + "GetData/getLogDevicepara1", (HttpRequest r) => Read(() => data.devices.Where(d => d.userid == Q(r, "userid"))));
app.MapPost(V1 + "PostData/PostLogDevice", async (HttpRequest r) =>
{
    var device = await Body<GetDevicePushNotic>(r);
    return Change(() =>
    {
        device.id = Data.Next(data.devices.Select(d => d.id));
        device.createdate = DateTime.Today.ToString(Day.Iso);
        data.devices.Add(device);
        return device.id.ToString();
    });
});
app.MapDelete(V1 + "DeleteData/DeleteLogDevice", async (HttpRequest r) =>
{
    var gone = await Body<PushDeletePlayerId>(r);
    return Change(() => data.devices.RemoveAll(d => d.userid == gone.userid && d.payid == gone.payid).ToString());
});

// The upload servers: a file is kept as <host>/<project>/File/<subfolder>/<its name> and served back at that path.
app.MapPost("/uploadfile/V2/api/File/Upload", async (HttpRequest r) =>
{
    var upload = (await r.ReadFormAsync()).Files["file"];
    var path = $"{r.Host.Host}/{Q(r, "projectname")}/File/{Q(r, "subfolder")}/{Path.GetFileName(upload.FileName.Trim('"'))}";
    using var content = new MemoryStream();
    await upload.CopyToAsync(content);
    return Change(() => { data.files[path] = Convert.ToBase64String(content.ToArray()); return path; });
});
app.MapGet("/uploadfile/V2/{**path}", (HttpRequest r, string path) =>
{
    lock (data)
        return data.files.TryGetValue($"{r.Host.Host}/{path}", out var content)
            ? Results.Bytes(Convert.FromBase64String(content), "image/jpeg") : Results.NotFound();
});

// The WSCCPdb service: the same remarks and transactions.
app.MapGet(Ws + "WS_RemarkColorblack.ashx", (HttpRequest r) => Read(() => data.remarks.Where(x => x.idEmpFrequency == Q(r, "Id"))));
app.MapPost(Ws + "WS_RemarkColorblack.ashx", async (HttpRequest r) =>
{
    var remark = await Body<RemarkColorBlackModel>(r);
    return Change(() => new[] { data.Add(remark) });
});
app.MapGet(Ws + "WS_TransectionStatus.ashx", (HttpRequest r) => Read(() => data.transactions.Where(t => t.id.ToString() == Q(r, "Id"))
    .Select(t => new TransectionStatus { id = t.id, status = t.status, note = t.note })));
app.MapPost(Ws + "WS_TransectionStatus.ashx", async (HttpRequest r) =>
{
    var put = await Body<TransectionStatus>(r);
    return Change(() => data.SetStatus(put.id, put.status, put.note) ? new[] { put } : new TransectionStatus[0]);
});
app.MapGet(Ws + "WS_History.ashx", (HttpRequest r) => Read(() => data.history.Where(h => h.id.ToString() == Q(r, "transectionId"))));

app.Start();
Console.WriteLine(app.Urls.First());
if (int.TryParse(Environment.GetEnvironmentVariable("TORBERA_PHONE_PID"), out var phone))
    await Process.GetProcessById(phone).WaitForExitAsync();
else
    await app.WaitForShutdownAsync();

static class Day
{
    public const string Iso = "yyyy-MM-dd", Shown = "dd/MM/yyyy";

    public static DateTime Parse(string date) =>
        DateTime.ParseExact(date, new[] { Iso, Shown }, CultureInfo.InvariantCulture, DateTimeStyles.None);

    public static string Show(DateTime date) => date.ToString(Shown, CultureInfo.InvariantCulture);
}

class Employee : Checklogin
{
    public string username { get; set; }
    public string password { get; set; }
}

class EmpTask : PostEvent
{
    public int id { get; set; }
    public string createdate { get; set; }
}

class Transection : PostHeader
{
    public int id { get; set; }
}

class Data
{
    public List<Employee> employees = new();
    public List<Ferquency> frequencies = new();
    public List<EmpTask> tasks = new();
    public List<Transection> transactions = new();
    public List<PostPicture> pictures = new();
    public List<RemarkColorBlackModel> remarks = new();
    public List<GetDevicePushNotic> devices = new();
    public List<HistoryModel> history = new();
    public Dictionary<string, string> files = new();

    /// <summary>
    /// The seed, with its dates (days from today) made into dates.
    /// </summary>
    public static Data Seed()
    {
        var seed = JsonConvert.DeserializeObject<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        string Date(string days) => DateTime.Today.AddDays(int.Parse(days)).ToString(Day.Iso);
        seed.tasks.ForEach(t => (t.stratfigdate, t.createdate) = (Date(t.stratfigdate), Date(t.createdate)));
        seed.transactions.ForEach(t => (t.duedate, t.datetime) = (Date(t.duedate), Date(t.datetime)));
        seed.history = seed.transactions.Select(t => new HistoryModel { id = t.id, status = t.status, note = t.note }).ToList();
        return seed;
    }

    /// <summary>
    /// The id after the highest of ids.
    /// </summary>
    public static int Next(IEnumerable<int> ids) => ids.DefaultIfEmpty().Max() + 1;

    public EmpTask Task(string id) => tasks.FirstOrDefault(t => t.id.ToString() == id);

    public Ferquency Frequency(EmpTask task) => frequencies.First(f => f.id == task.idfrequency);

    /// <summary>
    /// Days between the task's due dates; 0 for a one-time frequency.
    /// </summary>
    public int Period(EmpTask task) => Frequency(task).daystatus == "OneTime" ? 0 : int.Parse(Frequency(task).day);

    public Transection Add(Transection posted)
    {
        posted.id = Next(transactions.Select(t => t.id));
        transactions.Add(posted);
        history.Add(new HistoryModel { id = posted.id, status = posted.status, note = posted.note });
        return posted;
    }

    public bool SetStatus(int id, string status, string note)
    {
        var transaction = transactions.FirstOrDefault(t => t.id == id);
        if (transaction == null)
            return false;
        (transaction.status, transaction.note) = (status, note);
        history.Add(new HistoryModel { id = id, status = status, note = note });
        return true;
    }

    /// <summary>
    /// Keeps a remark, in place of an earlier one on the same task and due date.
    /// </summary>
    public RemarkColorBlackModel Add(RemarkColorBlackModel remark)
    {
        remarks.RemoveAll(x => x.idEmpFrequency == remark.idEmpFrequency && x.DueDate == remark.DueDate);
        remarks.Add(remark);
        return remark;
    }

    /// <summary>
    /// The task's due dates: every period from its start up to the first one after today; one date for a one-time
    /// frequency.
    /// </summary>
    IEnumerable<DateTime> Dues(EmpTask task)
    {
        var period = Period(task);
        var due = Day.Parse(task.stratfigdate);
        if (period <= 0)
        {
            yield return due;
            yield break;
        }
        for (; due <= DateTime.Today; due = due.AddDays(period))
            yield return due;
        yield return due;
    }

    /// <summary>
    /// Each occurrence of the task: "1" open (from dayalert days before its due date through it) and not done;
    /// "2" late, undone ("-") or done after the due date; "0" done in time, or not open yet ("-").
    /// </summary>
    public List<DetailEvent> Occurrences(EmpTask task)
    {
        if (task == null)
            return new List<DetailEvent>();
        var today = DateTime.Today;
        var alert = int.Parse(Frequency(task).dayalert ?? "0");
        return Dues(task).Select(due =>
        {
            var made = transactions.Where(t => t.idEmpFrequency == task.id && t.duedate == due.ToString(Day.Iso)).ToList();
            var done = made.FirstOrDefault(t => t.status == "Active");
            var occurrence = new DetailEvent { id = (done ?? made.LastOrDefault())?.id.ToString() ?? "0", idEmp = task.idemp, duedate = Day.Show(due) };
            var late = (done == null ? today : Day.Parse(done.datetime)) - due;
            (occurrence.status, occurrence.color) = late.Days > 0 ? ("2", "Red") : done != null ? ("0", "Green")
                : today >= due.AddDays(-alert) ? ("1", "Blue") : ("0", "Gray");
            occurrence.startDate = done == null ? "-" : Day.Show(Day.Parse(done.datetime));
            occurrence.delayed = Math.Max(0, late.Days).ToString();
            return occurrence;
        }).ToList();
    }

    /// <summary>
    /// The task as its list shows it: its open (else next) due date, the last done and the one after.
    /// </summary>
    public ByEventV2 Listed(EmpTask task)
    {
        var occurrences = Occurrences(task);
        var current = occurrences.FirstOrDefault(o => o.status == "1")
            ?? occurrences.FirstOrDefault(o => Day.Parse(o.duedate) > DateTime.Today) ?? occurrences.Last();
        var due = Day.Parse(current.duedate);
        return new ByEventV2
        {
            id = task.id,
            idEmp = task.idemp,
            subject = Frequency(task).detail,
            subjectX = task.subject,
            detailempfre = task.detail,
            createdate = task.createdate,
            stratfigdate = task.stratfigdate,
            duedate = current.duedate,
            lastdate = occurrences.LastOrDefault(o => o.startDate != "-")?.startDate ?? "-",
            nextday = Period(task) > 0 ? Day.Show(due.AddDays(Period(task))) : "-",
            hourComming = ((int)Math.Ceiling((due.AddDays(1) - DateTime.Now).TotalHours)).ToString(),
            colourback = "#FFFFFF",
            colourfont = "#000000",
        };
    }

    /// <summary>
    /// A card per frequency the employee has tasks in, with its counts.
    /// </summary>
    public IEnumerable<AllEvent> Cards(string empId) => tasks.Where(t => t.idemp == empId).GroupBy(t => t.idfrequency).OrderBy(g => g.Key).Select(g =>
    {
        var occurrences = g.SelectMany(Occurrences).ToList();
        var past = occurrences.Where(o => Day.Parse(o.duedate) < DateTime.Today).ToList();
        return new AllEvent
        {
            id = g.Key,
            idEmp = empId,
            subjectFrequency = frequencies.First(f => f.id == g.Key).detail,
            allTasks = g.Count().ToString(),
            coming = g.Select(t => int.Parse(Listed(t).hourComming)).Min().ToString(),
            overDue = g.Count(t => Occurrences(t).Any(o => o.status == "2" && o.startDate == "-")).ToString(),
            percent = (past.Count == 0 ? 0 : 100 * past.Count(o => o.startDate != "-") / past.Count).ToString(),
            color = "#FFFFFF",
            fontColor = "#000000",
        };
    });
}
