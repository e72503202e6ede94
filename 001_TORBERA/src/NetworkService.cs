/*
 * Wraps calls to the calendar web API as static async methods that turn each remote operation into
 * a typed result. Each method creates its own HttpClient inside a using block and sends one GET,
 * POST or PUT. It then checks the status with EnsureSuccessStatusCode and either deserializes the
 * JSON body with Newtonsoft.Json or returns the raw body text. GET methods set a base address and
 * pass a relative path with query parameters, while write methods send a JSON body to a full
 * address. The methods share no state and need no call order; an HTTP failure is written to the
 * console and becomes null, 0 or false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TORBERA
{
    /// <summary>
    /// Holds only static methods. Nothing is cached between calls, so every call opens and disposes
    /// its own client.
    /// </summary>
    public class NetworkService
    {
        /// <summary>
        /// Sends the credentials as query parameters of a GET and returns the login rows the server
        /// sends back. A null user or pass is sent as an empty value rather than throwing.
        /// </summary>
        public static async Task<List<LoginModels>> GetUserPassword(string user, string pass)
        {
            // The client lives only for this one request and is disposed when the block ends,
            // whether the request succeeds or fails.
            using (var client = new HttpClient())
            {
                try
                {
                    // EscapeDataString percent-encodes each value so that characters such as & or
                    // = cannot split the query. For example, user "a&b" is sent as username=a%26b.
                    var endpoint = "/apicalendar/V2/api/GetData/checklogin?username=" + Uri.EscapeDataString(user ?? "") + "&password=" + Uri.EscapeDataString(pass ?? "") + "";

                    // The base address must be set before GetAsync, because the endpoint above is
                    // a relative path that is resolved against it.
                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    // A non-2xx status throws HttpRequestException here, which skips
                    // deserialization and jumps to the catch below.
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    // A JSON array in the body becomes the list. A malformed body throws a
                    // Newtonsoft exception, which this catch does not handle, so that exception
                    // reaches the caller.
                    return JsonConvert.DeserializeObject<List<LoginModels>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    // Only the message is logged and control falls through to return null. Callers
                    // must therefore read null as a failed request, which is different from an
                    // empty list.
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the rows for one employee id. empId is appended to the query exactly as passed,
        /// with no encoding step.
        /// </summary>
        public static async Task<List<Checklogin>> GetUserDataEmp(string empId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/checkempid?idemp=" + empId + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<Checklogin>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Takes no arguments and returns the list the getFrequency endpoint sends, or null after
        /// an HTTP failure.
        /// </summary>
        public static async Task<List<Ferquency>> GetFrequency()
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/getFrequency";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<Ferquency>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the subject rows for one employee, sending the id under the query key Idemp.
        /// </summary>
        public static async Task<List<AllEvent>> GetAllEvent(string empId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/GetVewSubject?Idemp=" + empId + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<AllEvent>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists tasks for an employee filtered by a frequency id, and returns null after an HTTP
        /// failure.
        /// </summary>
        public static async Task<List<ByEventV2>> GetByEvent(string empId, int frequencyId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // For empId "E01" and frequencyId 3, the interpolation produces
                    // GetNewListTasks?Idemp=E01&idFrequency=3.
                    var endpoint = "/apicalendar/V2/api/GetData/GetNewListTasks" + $"?Idemp={empId}&idFrequency={frequencyId}";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<ByEventV2>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;

        }

        public static async Task<List<DetailEvent>> GetDetailEvent(string empId, int frequencyId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The frequencyId argument is sent under the key idEmpFrequency, not
                    // idFrequency as in GetByEvent. The two methods therefore pass the same kind
                    // of argument under different parameter names.
                    var endpoint = "/apicalendar/V2/api/GetData/GetTransectionpara2" + $"?Idemp={empId}&idEmpFrequency={frequencyId}";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<DetailEvent>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }


        /// <summary>
        /// Fetches transaction rows by a numeric id placed in the query as Id. For example, trnId
        /// 42 produces getTransectionpara3?Id=42.
        /// </summary>
        public static async Task<List<Gettrn>> GetTransection(int trnId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/getTransectionpara3" + $"?Id={trnId}";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<Gettrn>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the picture rows stored under idpicture. GetIdPicture calls the same endpoint.
        /// </summary>
        public static async Task<List<PostPicture>> GetPicture(string idpicture)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/getGetPicturepara1?idpicture=" + idpicture + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<PostPicture>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the same endpoint as GetPicture but returns only the number of rows that came
        /// back.
        /// </summary>
        public static async Task<int> GetIdPicture(string idpicture)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/getGetPicturepara1?idpicture=" + idpicture + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<PostPicture>>(result).Count;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            // An HTTP failure also yields 0, so a result of 0 cannot distinguish a failed request
            // from a picture id that has no rows.
            return 0;
        }
        /// <summary>
        /// Posts one picture record as JSON and returns the response body as unparsed text, or null
        /// after an HTTP failure.
        /// </summary>
        public static async Task<string> PostPicture(string idpicture, int number, string url, string status, string createby)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The arguments are copied into a PostPicture model, so the JSON property
                    // names come from that model's members, not from the parameter names.
                    var content = new StringContent(JsonConvert.SerializeObject(new PostPicture()
                    {
                        idpicture = idpicture,
                        number = number,
                        url = url,
                        status = status,
                        createby = createby
                    }), Encoding.UTF8, "application/json");

                    // Write calls pass a full address instead of setting BaseAddress, since an
                    // absolute URI needs no base to resolve against.
                    var response = await client.PostAsync("http://calendar-api.example/apicalendar/V2/api/PostData/PostPicture", content);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    // The reply is handed back as text, so any id or status the server includes
                    // must be parsed by the caller.
                    return result;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates an event entry from sixteen values, all strings except idfrequency. The date
        /// values are passed through as text, so their format is whatever the caller supplies.
        /// </summary>
        public static async Task<string> PostEvent(string idemp, int idfrequency, string year, string month, string day,
            string subject, string detail, string stratfigdate, string perioddate, string duedate, string lastdate,
            string urlFile, string status, string createby, string editby, string remark)

        {
            using (var client = new HttpClient())
            {
                try
                {
                    // Each argument maps one-to-one onto a PostEvent member of the same name, and
                    // the serialized model is the whole request body.
                    var content = new StringContent(JsonConvert.SerializeObject(new PostEvent()
                    {
                        idemp = idemp,
                        idfrequency = idfrequency,
                        year = year,
                        month = month,
                        day = day,
                        subject = subject,
                        detail = detail,
                        stratfigdate = stratfigdate,
                        perioddate = perioddate,
                        duedate = duedate,
                        lastdate = lastdate,
                        urlFile = urlFile,
                        status = status,
                        createby = createby,
                        editby = editby,
                        remark = remark
                    }), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("http://calendar-api.example/apicalendar/V2/api/PostData/EmpFrequency", content);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return result;

                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Posts one transaction record built from twelve values, with idEmpFrequency as the only
        /// integer. Returns the server's raw reply, or null after an HTTP failure.
        /// </summary>
        public static async Task<string> PostHeader(
            string idemp, int idEmpFrequency, string detail, string note,
            string url, string status, string duedate, string createby,
            string editby, string remark, string datetime, string statuswork)

        {
            using (var client = new HttpClient())
            {
                try
                {
                    var content = new StringContent(JsonConvert.SerializeObject(new PostHeader()
                    {
                        idemp = idemp,
                        idEmpFrequency = idEmpFrequency,
                        detail = detail,
                        note = note,
                        url = url,
                        status = status,
                        duedate = duedate,
                        createby = createby,
                        editby = editby,
                        remark = remark,
                        datetime = datetime,
                        statuswork = statuswork
                    }), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("http://calendar-api.example/apicalendar/V2/api/PostData/PostTransection", content);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return result;

                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Changes an employee's password with a PUT. The outcome is reduced to a bool: true for
        /// any success status regardless of the body, false after an HTTP failure.
        /// </summary>
        public static async Task<bool> PutPasswordAsync(string empid, string password, string editby)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    PutPassword putdata = new PutPassword();
                    putdata.empid = empid;
                    putdata.password = password;
                    putdata.editby = editby;


                    // The three assigned members of PutPassword are serialized together as the
                    // JSON body of the PUT.
                    var content = new StringContent(JsonConvert.SerializeObject(putdata), Encoding.UTF8, "application/json");
                    var response = await client.PutAsync("http://calendar-api.example/apicalendar/V2/api/PushData/PutPassword", content);
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();
                    return true;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Stores a new picture URL for an employee by sending a Checklogin model in which only
        /// empid and urlpic are assigned.
        /// </summary>
        public static async Task<string> PutEmpUrl(string empId, string url)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    Checklogin putdata = new Checklogin();
                    putdata.empid = empId;
                    putdata.urlpic = url;

                    var content = new StringContent(JsonConvert.SerializeObject(putdata), Encoding.UTF8, "application/json");
                    var response = await client.PutAsync("http://calendar-api.example/apicalendar/V2/api/PushData/PutUpdateURL", content);
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();
                    return result;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Updates one transaction's note and sets its status.
        /// </summary>
        public static async Task<string> PutTranstionHeader(int idTrans, string note)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    PutTransTrans putdata = new PutTransTrans();
                    putdata.id = idTrans;
                    // Status is always sent as Active, so this method cannot move a transaction to
                    // any other status.
                    putdata.status = "Active";
                    putdata.note = note;
                    var content = new StringContent(JsonConvert.SerializeObject(putdata), Encoding.UTF8, "application/json");
                    var response = await client.PutAsync("http://calendar-api.example/apicalendar/V2/api/PushData/Puttransectionstatus", content);
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();
                    return result;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// หาว่ากด ครั้งเดียวเสร็จเลยไหม
        /// </summary>
        public static async Task<string> GetCheckTypeOneTime(string IdEmpFrequency)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The IdEmpFrequency value is appended to the query unchanged.
                    var endpoint = "/apicalendar/V2/api/GetData/GetCheckTypeOneTime?IdEmpFrequency=" + IdEmpFrequency + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    // The reply is returned as plain text, not deserialized. If the server answers
                    // with a JSON string, the quotes remain in the returned value and the caller
                    // must strip or parse them.
                    return result;
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches one-time transaction rows for a frequency entry and a due date, and returns null
        /// after an HTTP failure.
        /// </summary>
        public static async Task<List<DetailEvent>> GetTransectionOneTime(string IdEmpFrequency, string Duedate)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // Both values go into the query unchanged, so Duedate reaches the server in
                    // exactly the format the caller built.
                    var endpoint = "/apicalendar/V2/api/GetData/GetTransectionOneTime?IdEmpFrequency=" + IdEmpFrequency + "&Duedate=" + Duedate + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<DetailEvent>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the users registered for a device and push id. As in GetUserPassword, both
        /// values are escaped and a null becomes an empty value.
        /// </summary>
        public static async Task<List<SwichUserModel>> GetSwitchUser(string device, string payid)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var endpoint = "/apicalendar/V2/api/GetData/GetUserDevice?device=" + Uri.EscapeDataString(device ?? "") + "&payid=" + Uri.EscapeDataString(payid ?? "") + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<SwichUserModel>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Send data color black remark
        /// </summary>
        public static async Task<RemarkColorBlackModel> PostRemarkColorBlack(RemarkColorBlackModel data)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The caller's model is serialized whole as the request body.
                    var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("http://calendar-api.example/apicalendar/V2/api/PostData/PostRemarkColorBlack", content);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    // The reply is parsed back into the same type, so the returned object reflects
                    // what the server sent, not the input that was posted.
                    return JsonConvert.DeserializeObject<RemarkColorBlackModel>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }

            // Null here means an HTTP failure, but a successful reply whose body is the JSON
            // literal null also deserializes to null.
            return null;
        }

        /// <summary>
        /// Get Remark Black
        /// </summary>
        public static async Task<List<RemarkColorBlackModel>> GetRemarkColorBlack(string IdEmpFrequency)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The parameter IdEmpFrequency is sent under the lower-case key
                    // idEmpFrequency.
                    var endpoint = "/apicalendar/V2/api/GetData/GetRemarkColorBlack?idEmpFrequency=" + IdEmpFrequency + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    // Returns the remark rows as a list, or null after an HTTP failure through the
                    // catch below.
                    return JsonConvert.DeserializeObject<List<RemarkColorBlackModel>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }

    }
}
