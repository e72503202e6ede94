/*
 * Wraps HTTP calls for remark history, remark notes and transaction status. Each method first
 * checks connectivity and, when the device is offline, returns null without sending anything.
 * Otherwise it builds a URL, sends a GET or POST with a new HttpClient, and turns the JSON body
 * into models with Json.NET. The POST methods send the serialized model as the body and return the
 * first element of the JSON array that comes back. Callers must be ready for null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace TORBERA.Model
{
    public class NetworkService
    {
        public static async Task<List<HistoryModel>> getRemarkHistory(int transectionId)
        {
            // Offline gives null rather than an exception, so a caller must check the result
            // before enumerating it.
            if (!CrossConnectivity.Current.IsConnected) { return null; }
            // The id is appended to the query string as is, so an id of 42 requests
            // ...WS_History.ashx?transectionId=42.
            string url = "http://203.0.113.10/WSCCPdb/service/WS_History.ashx?transectionId="+transectionId;
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(url);
                // The body is read whatever the status code is, so an error page reaches the JSON
                // parser, and Json.NET throws on text that is not valid JSON.
                string html = await response.Content.ReadAsStringAsync();
                // A JSON null body deserializes to null, the same value the offline branch
                // returns.
                return JsonConvert.DeserializeObject<List<HistoryModel>>(html);
            }
        }
        public static async Task<List<RemarkColorBlackModel>> GetRemarkColorBlack(string id)
        {
            if (!CrossConnectivity.Current.IsConnected) { return null; }
            string url = "http://203.0.113.10/WSCCPdb/service/WS_RemarkColorblack.ashx?Id=" + id;
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(url);
                string html = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<RemarkColorBlackModel>>(html);
            }
        }
        public static async Task<RemarkColorBlackModel> PostRemarkColorBlack(RemarkColorBlackModel remarkColorblack)
        {
            if (!CrossConnectivity.Current.IsConnected) { return null; }
            string url = "http://203.0.113.10/WSCCPdb/service/WS_RemarkColorblack.ashx";
            using (HttpClient client = new HttpClient())
            {
                string json = JsonConvert.SerializeObject(remarkColorblack);
                // StringContent built from a string alone sends the JSON as text/plain in UTF-8.
                StringContent queryString = new StringContent(json);
                HttpResponseMessage response = await client.PostAsync(url, queryString);
                string html = await response.Content.ReadAsStringAsync();
                // The service answers with an array; [0] takes the saved record, and an empty
                // array makes the List indexer throw ArgumentOutOfRangeException.
                return JsonConvert.DeserializeObject<List<RemarkColorBlackModel>>(html)[0];
            }

        }
        /// <summary>
        /// Follows the same GET pattern as GetRemarkColorBlack, keyed by the id in the query
        /// string.
        /// </summary>
        public static async Task<List<TransectionStatus>> getTransectionStatus(string id)
        {
            if (!CrossConnectivity.Current.IsConnected) { return null; }
            string url = "http://203.0.113.10/WSCCPdb/service/WS_TransectionStatus.ashx?Id="+id;
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(url);
                string html = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<TransectionStatus>>(html);
            }
        }
        public static async Task<TransectionStatus> PostTransectionStatusAsync(TransectionStatus transectionStatus)
        {
            if (!CrossConnectivity.Current.IsConnected) { return null; }

            string url = "http://203.0.113.10/WSCCPdb/service/WS_TransectionStatus.ashx";
            using (HttpClient client = new HttpClient())
            {
                string json = JsonConvert.SerializeObject(transectionStatus);
                StringContent queryString = new StringContent(json);
                HttpResponseMessage response = await client.PostAsync(url, queryString);
                string html = await response.Content.ReadAsStringAsync();
                // As in PostRemarkColorBlack, the first element of the returned array is the
                // result, and an empty array throws.
                return JsonConvert.DeserializeObject<List<TransectionStatus>>(html)[0];
            }
        }
    }
}
