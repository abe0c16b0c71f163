/*
 * Sends one JSON request to the app's backend and reports the outcome through the OK and KO
 * callbacks. The constructor fixes the relative URL, verb and body. Load serializes the body,
 * sends it with the shared HttpClient and logs the exchange; on a 200 response it deserializes the
 * body into T and calls OK. Any other status goes through HandleBadRequest to pick an error
 * message for KO, while connection, HTTP and other exceptions set their own messages.
 * ErrorMessage, BadRequestModel and Response live on the instance between these steps.
 */
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.Text;
namespace Fenrinia.Core {
    public class WebApiRequest<T> {
        private HttpMethod HttpMethod;
        private object Content;
        /// <summary>
        /// The same settings serve the request body and the response: dates go as ISO strings in
        /// UTC, null properties are left out of the body, and reference loops are skipped instead
        /// of throwing.
        /// </summary>
        private readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        private string ErrorMessage;
        private BadRequestModel BadRequestModel;
        private T Response;

        /// <summary>
        /// Relative path that is appended to App.Instance.BaseUrl by plain concatenation, so the
        /// caller must handle any slashes between them.
        /// </summary>
        private string Url = string.Empty;

        /// <summary>
        /// Both callbacks may stay null; KO receives the chosen error message.
        /// </summary>
        public Action<T> OK;
        public Action<string> KO;

        public WebApiRequest(string uri, object content, string httpMethod = "POST") {
            this.Url = uri;
            // An unknown or lower-case verb makes the constructor throw InvalidOperationException.
            this.HttpMethod = this.GetHttpMethodFromString(httpMethod);
            this.Content = content;
            this.BadRequestModel = new Core.BadRequestModel();
        }

        public async Task<bool> Load() {
            var httpClient = App.Instance.HttpClient;
            var httpRequestMessage = new HttpRequestMessage(this.HttpMethod, App.Instance.BaseUrl + this.Url);

            if (this.Content != null) {
                var content = string.Empty;

                // Serialization runs on a pool thread and sits outside the try, so its exceptions
                // reach the caller of Load.
                await Task.Factory.StartNew(() => content = JsonConvert.SerializeObject(this.Content, this.SerializerSettings));
                httpRequestMessage.Content = new StringContent(content, Encoding.UTF8, "application/json");
            }

            try {
                var response = await httpClient.SendAsync(httpRequestMessage);
                Log(httpRequestMessage, response);

                // Only 200 counts as success; 201, 204 and other 2xx codes take the error path.
                if (response.StatusCode == HttpStatusCode.OK) {
                    var responseString = await response.Content.ReadAsStringAsync();
                    await Task.Factory.StartNew(() =>
                        this.Response = JsonConvert.DeserializeObject<T>(responseString, this.SerializerSettings));

                    // If OK throws, the catch-all below logs the exception and calls KO too, so
                    // both callbacks can fire.
                    if(OK != null)
                        OK(this.Response);

                    return true;
                } else {
                    await this.HandleBadRequest(response);

                    if(KO != null)
                        KO(this.ErrorMessage);
                } 
            } catch (WebException webEx) {
                App.Instance.Log(webEx.ToString());
                await this.HandleWebException(webEx);

                if (KO != null)
                    KO(this.ErrorMessage);
            } catch (HttpRequestException httpEx) {
                App.Instance.Log(httpEx.ToString());
                await this.HandleHttpRequestException(httpEx);

                if (KO != null)
                    KO(this.ErrorMessage);
            } catch (AuthorizationException authEx) {
                // Reached when HandleBadRequest throws for a 402 answer; the user is logged out
                // and KO is not called.
                App.Instance.Log(authEx.ToString());
                App.Instance.Logout();
            } catch (Exception ex) {
                // A timeout or an unreadable answer lands here; with no message set yet the caller
                // gets the generic one.
                App.Instance.Log(ex.ToString());

                if (KO != null)
                    KO(this.ErrorMessage ?? StaticLang.Get("GenericError"));
            }

            return false;
        }

        /// <summary>
        /// Reads the error body, then picks a message. A 402 throws AuthorizationException. Any
        /// status other than 400, or a body that is empty or cannot be parsed, gives the generic
        /// text, and a 400 without ModelState entries gives the model's Message. Otherwise the
        /// first ModelState entry decides: {"dto.Email": ["Email is required"]} yields "Email is
        /// required", while an empty list or a blank first message yields "Error in Email" ("Error
        /// en Email" in Spanish). Load ignores the returned bool.
        /// </summary>
        private async Task<bool> HandleBadRequest(HttpResponseMessage httpResponseMessage) {
            var errorResponseString = await httpResponseMessage.Content.ReadAsStringAsync();

            await Task.Factory.StartNew(() => {
                try {
                    this.BadRequestModel = JsonConvert.DeserializeObject<BadRequestModel>(errorResponseString, this.SerializerSettings);
                } catch (JsonException) {
                    this.BadRequestModel = null;
                }
            });

            Func<string> getErrorMessage = () => {
                var genericMessage = StaticLang.Get("GenericError");

                if (httpResponseMessage.StatusCode == HttpStatusCode.PaymentRequired)
                    throw new AuthorizationException();

                if (httpResponseMessage.StatusCode != HttpStatusCode.BadRequest)
                    return genericMessage;

                if (this.BadRequestModel == null)
                    return genericMessage;

                if (this.BadRequestModel.ModelState == null || this.BadRequestModel.ModelState.Count == 0)
                    return this.BadRequestModel.Message;

                var modelStateItem = this.BadRequestModel.ModelState.First();
                var message = App.Instance.Lang == Languages.Spanish ?
                    "Error en " + modelStateItem.Key.Replace("dto.", string.Empty) :
                    "Error in " + modelStateItem.Key.Replace("dto.", string.Empty);

                if (modelStateItem.Value.Count == 0)
                    return message;

                var firstMessage = modelStateItem.Value.FirstOrDefault();

                if (string.IsNullOrWhiteSpace(firstMessage))
                    return message;

                return firstMessage;
            };

            this.ErrorMessage = getErrorMessage();

            return true;
        }

        private async Task<bool> HandleWebException(WebException webEx) {
            this.ErrorMessage = ConnectionErrorMessage;

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Internal and static, so other classes can reuse it; any language but Spanish, including
        /// None, gets the English text.
        /// </summary>
        internal static string ConnectionErrorMessage => App.Instance.Lang == Languages.Spanish ?
                "No se estableció conexión con " + App.Instance.AppName :
                "Connection with " + App.Instance.AppName + " not established";

        private async Task<bool> HandleHttpRequestException(HttpRequestException httpEx) {
            this.ErrorMessage = Fenrinia.Core.StaticLang.Get("GenericError");

            return await Task.FromResult(false);
        }

        private HttpMethod GetHttpMethodFromString(string httpMethod) {
            switch(httpMethod) {
                case "GET":
                    return HttpMethod.Get;

                case "POST":
                    return HttpMethod.Post;

                case "PUT":
                    return HttpMethod.Put;

                case "DELETE":
                    return HttpMethod.Delete;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Because this method is async void, the lines before the content read are written at
        /// once, but Load cannot await the body dump, so it may appear after later log lines.
        /// </summary>
        private async void Log(HttpRequestMessage request, HttpResponseMessage response) {
            App.Instance.Log("Request:");
            App.Instance.Log(request.ToString());
            App.Instance.Log(string.Empty);
            App.Instance.Log("Response:");
            App.Instance.Log(response.ToString());
            if(response.Content != null) {
                App.Instance.Log(await response.Content.ReadAsStringAsync());
            }
            App.Instance.Log(string.Empty);
        }
    }
}
