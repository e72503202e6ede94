/*
 * Talks to the device-log endpoints of the calendar API and to an external push-notification
 * endpoint. GetDevice reads the devices logged for a user, PostPlayerId registers a device and its
 * push id, DeletePlayerId removes that registration, and PostPushNotiAsync sends a message. Each
 * static method creates its own HttpClient, checks the status, and logs any HttpRequestException
 * to the console before returning null. The methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TORBERA
{
    public class NetworkServicePushNotic
    {
        public static async Task<List<GetDevicePushNotic>> GetDevice(string userId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // These paths use /apicalendar/api without the V2 segment used by the other
                    // network methods.
                    var endpoint = "/apicalendar/api/GetData/getLogDevicepara1?userid=" + userId + "";

                    client.BaseAddress = new Uri("http://calendar-api.example");


                    var response = await client.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var result = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<GetDevicePushNotic>>(result);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Console.WriteLine("Request exception: " + httpRequestException.Message);
                }
            }
            return null;
        }


        /// <summary>
        /// Registers a device for a user and returns the server's raw reply, or null after an HTTP
        /// failure.
        /// </summary>
        public static async Task<string> PostPlayerId(string userid, string devicebarand, string device, string payid,
           string token, string createby, string editby, string status)

        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The devicebarand parameter is written to the devicebrand property, so the
                    // JSON key follows the model's spelling, not the parameter's.
                    var content = new StringContent(JsonConvert.SerializeObject(new PushNotic()
                    {
                        userid = userid,
                        devicebrand = devicebarand,
                        device = device,
                        payid = payid,
                        token = token,
                        createby = createby,
                        editby = editby,
                        status = status
                    }), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("http://calendar-api.example/apicalendar/api/PostData/PostLogDevice", content);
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

        public static async Task<string> PostPushNotiAsync(string appid, string contents)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The data object carries a fixed foo/bar pair as the extra payload of the
                    // message.
                    var data = new Data() { foo = "bar" };
                    var _contents = new Contents() { en = contents };
                    // The anonymous object's member names become the JSON keys app_id, contents,
                    // include_player_ids and data. The text is wrapped as contents.en, and
                    // include_player_ids is a fixed one-element array, so the recipient list does
                    // not depend on the arguments.
                    var content = new StringContent(JsonConvert.SerializeObject(new
                    {
                        app_id = appid,
                        contents = _contents,
                        include_player_ids = new[] { "YOUR_PLAYER_ID" },
                        data = data
                    }), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync("https://onesignal.com/api/v1/notifications", content);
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

        public static async Task<string> DeletePlayerId(string userId, string playId)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // The user id and push id are serialized together as the JSON body that
                    // identifies which device entry to remove.
                    var del = JsonConvert.SerializeObject(new PushDeletePlayerId()
                    {
                        userid = userId,
                        payid = playId
                    });
                    // HttpClient.DeleteAsync has no overload that takes a body, so the DELETE is
                    // built as an HttpRequestMessage carrying the JSON and sent with SendAsync.
                    var request = new HttpRequestMessage
                    {
                        Content = new StringContent(del, Encoding.UTF8, "application/json"),
                        Method = HttpMethod.Delete,
                        RequestUri = new Uri("http://calendar-api.example/apicalendar/api/DeleteData/DeleteLogDevice")
                    };
                    var response = await client.SendAsync(request);
                    // A non-2xx reply throws here and ends in the catch, so the method returns
                    // null, matching the other methods.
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
    }
}
