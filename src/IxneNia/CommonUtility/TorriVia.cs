using IxneNia.Model.FCM;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;

namespace IxneNia.CommonUtility
{
    /// <summary>
    /// Posts push messages to FCM at the FCM_URL setting with the FCM_KEY server key.
    /// </summary>
    public sealed class TorriVia
    {
        public static TorriVia Instance { get; } = new TorriVia();

        private static readonly HttpClient client = new HttpClient();

        private TorriVia()
        {
        }

        /// <summary>
        /// Tries up to the given number of times; returns FCM's reply, or null when no try got one.
        /// </summary>
        public mRespon SendNotification(FcmMessage message, int tries)
        {
            string json = JsonConvert.SerializeObject(message);
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, ConfigurationManager.AppSettings["FCM_URL"]);
                    request.Headers.TryAddWithoutValidation("Authorization", "key=" + ConfigurationManager.AppSettings["FCM_KEY"]);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = client.SendAsync(request).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<mRespon>(response.Content.ReadAsStringAsync().Result);
                    }
                }
                catch (Exception ex)
                {
                    WLog.WriteLog("FCM try " + (i + 1) + " failed: " + ex.Message, "NotificationError");
                }
            }
            return null;
        }
    }
}
