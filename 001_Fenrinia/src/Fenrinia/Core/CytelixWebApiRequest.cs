/*
 * Sends one JSON POST to the Cytelix service and reports the outcome through two callbacks. The
 * constructor stores the relative url and the object to send. Load serializes that object, posts
 * it, and on status 200 parses the reply and passes it to OK, returning true. Every other ending
 * calls KO with a localized message and returns false. Before that it logs any exception, and it
 * logs the user out on a 401 reply or an AuthorizationException.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Fenrinia.Core.Cytelix;

namespace Fenrinia.Core
{
    /// <summary>
    /// POSTs Content as JSON to CytelixUrl + url and hands the parsed JsonResultModel to OK.
    /// Failures reach KO as readable text.
    /// </summary>
    public class CytelixWebApiRequest
    {
        private JsonResultModel Response;
        public Action<JsonResultModel> OK;
        public Action<string> KO;
        private object Content = string.Empty;
        private string Url = string.Empty;
        /// <summary>
        /// Applied only when serializing Content; the reply is parsed with Json.NET defaults. Null
        /// properties are left out of the body, and a reference back to an object already being
        /// written is skipped instead of throwing.
        /// </summary>
        private JsonSerializerSettings SerializerSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public CytelixWebApiRequest(string url, object content)
        {
            this.Url = url;
            this.Content = content;
            this.Response = null;
        }

        public async Task<bool> Load()
        {
            // The relative url is appended to App.Instance.CytelixUrl by plain concatenation, so
            // the separator between them must come from one of the two.
            HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, App.Instance.CytelixUrl + this.Url);
            await Task.Run(() =>
            {
                var json = JsonConvert.SerializeObject(this.Content, this.SerializerSettings);
                httpRequestMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
            });

            HttpResponseMessage httpResponseMessage = null;

            try
            {
                httpResponseMessage = await App.Instance.HttpClient.SendAsync(httpRequestMessage);

                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    string responseString = await httpResponseMessage.Content.ReadAsStringAsync();

                    await Task.Run(() =>
                    {
                        this.Response = JsonConvert.DeserializeObject<JsonResultModel>(responseString);
                    });

                    if (this.OK != null)
                        this.OK(this.Response);

                    return true;
                }

                // Nothing returns after the 401 logout, so control leaves the try and KO gets the
                // generic error text, as it does for any other status that is not 200 or 408.
                if (httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                    App.Instance.Logout();

                if (httpResponseMessage.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    if (this.KO != null)
                        this.KO(StaticLang.Get("TimeOut"));

                    return false;
                }
            }
            catch (WebException webEx)
            {
                App.Instance.EventLog.Push(webEx.ToString());

                if (this.KO != null)
                    this.KO(StaticLang.Get("ConnectionError"));

                return false;
            }
            catch (HttpRequestException httpEx)
            {
                // HTTP failures are only logged here; like the two handlers below, control falls
                // through to the generic KO message.
                App.Instance.EventLog.Push(httpEx.ToString());
            }
            catch (AuthorizationException authEx)
            {
                App.Instance.EventLog.Push(authEx.ToString());
                App.Instance.Logout();
            }
            catch (Exception exception)
            {
                App.Instance.EventLog.Push(exception.ToString());
            }

            if (this.KO != null)
                this.KO(StaticLang.Get("GenericError"));

            return false;
        }
    }
}
