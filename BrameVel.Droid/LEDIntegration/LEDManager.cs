/*
 * Sets LED light colours through an HTTP API on port 8080 at the first address the device's own
 * host name resolves to. The AllOff, AllGreen and AllRed methods act only when the shared
 * integration type is Zumtobel, and each hands doPostAsync the channel "frame", brightness 1 and a
 * colour string. doPostAsync posts password-grant credentials to a token endpoint, reads
 * access_token from the JSON reply, then posts channel, brightness and colour to the light
 * endpoint with that token. getURLAsync repeats the token request on a different path and returns
 * the local IP.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using BrameVel.LEDIntegration;
using BrameVel.Models;
using Xamarin.Forms.Platform.Android;

namespace BrameVel.Droid.LEDIntegration {
    [Activity(Exported = false)]
    [Preserve(AllMembers = true)]
    public class LEDManager : FormsAppCompatActivity, ILEDManager {
        /// <summary>
        /// Off sits at -1 so the three colours keep the indices 0 to 2.
        /// </summary>
        enum CrestronSignals {
            Off = -1,
            Green = 0,
            Red = 1,
            Blue = 2
        }

        public void AllOff() {
            try {
                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Zumtobel) {
                    // Only the colour string differs between the three All methods; channel and
                    // brightness stay the same.
                    doPostAsync("frame", 1, "0");
                }
            }
            catch (Exception) {
            }
        }

        public void AllGreen() {
            try {
                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Zumtobel) {
                    doPostAsync("frame", 1, "#00FF00");
                }
            }
            catch (Exception) {
            }
        }

        public void AllRed() {
            try {
                if (Shared.Instance.LEDIntegrationType == LEDIntegrationType.Zumtobel) {
                    doPostAsync("frame", 1, "#FF0000");
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Returns the resolved IP whatever the token request's status; a successful reply body is
        /// read and then dropped.
        /// </summary>
        public async Task<string> getURLAsync() {
            string myhost = Dns.GetHostName();
            // AddressList[0] throws IndexOutOfRangeException if the host name resolves to no
            // address.
            string myIP = Dns.GetHostByName(myhost).AddressList[0].ToString();

            string url = "http://" + myIP + ":8080/v2/oauth/token";
            using HttpClient httpClient = new HttpClient();
            // No media type is given, so StringContent sends this JSON as text/plain.
            StringContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new {
                username = "admin",
                client_id = "",
                grant_type = "password"
            }));
            using HttpResponseMessage tokenResponse = await httpClient.PostAsync(url, content).ConfigureAwait(false);
            if (tokenResponse.IsSuccessStatusCode) {
                await tokenResponse.Content.ReadAsStringAsync();
            }

            return myIP;
        }

        /// <summary>
        /// The token request and the light request share one HttpClient, which is disposed when the
        /// method ends.
        /// </summary>
        public async Task doPostAsync(string name, float brightness, string color) {
            string myhost = Dns.GetHostName();
            string myIP = Dns.GetHostByName(myhost).AddressList[0].ToString();
            string url = "http://" + myIP + ":8080/v2/oauth2/token";

            StringContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new {
                grant_type = "password",
                username = "admin",
                client_id = ""
            }), System.Text.Encoding.UTF8, "application/json");

            using HttpClient httpClient = new HttpClient();
            using HttpResponseMessage tokenResponse = await httpClient.PostAsync(url, content).ConfigureAwait(false);
            string responseContent = "";
            string token = "";
            // On a non-success status responseContent stays empty, so the light request below is
            // skipped.
            if (tokenResponse.IsSuccessStatusCode) {
                responseContent = await tokenResponse.Content.ReadAsStringAsync();

                ResponseModel tokenReply = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseModel>(responseContent);
                if (tokenReply != null) {
                    // If the reply has no access_token, token becomes null and appends to the URL
                    // as an empty string.
                    token = tokenReply.access_token;
                }
            }

            // The check is on the body, not the token, so a successful reply without a token still
            // sends the light request.
            if (!string.IsNullOrEmpty(responseContent)) {
                string data = Newtonsoft.Json.JsonConvert.SerializeObject(new {
                    channel = name,
                    brightness,
                    colour = color
                });

                // The token goes into the query string as is, without URL escaping.
                string lightUrl = "http://" + myIP + ":8080/v2/hardware/light?access_token=" + token;

                StringContent lightContent = new StringContent(data, System.Text.Encoding.UTF8, "application/json");
                using HttpResponseMessage lightResponse = await httpClient.PostAsync(lightUrl, lightContent).ConfigureAwait(false);
            }
        }
    }
}
