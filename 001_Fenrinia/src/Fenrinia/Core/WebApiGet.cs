/*
 * Fetches one resource with a GET to App.Instance.BaseUrl plus a relative path and returns it as T
 * through OK, or a localized error through KO. Load sends the request, logs both messages, and on
 * 200 deserializes the body with the class's settings. Any other status goes through
 * BadRequestHandler, which sets ErrorMessage from the server's validation body or to the generic
 * text. Transport exceptions map to time-out, no-connection or generic messages, and Load then
 * calls KO and returns false.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Fenrinia.Core.Cytelix;

namespace Fenrinia.Core
{
    public class WebApiGet<T>
    {
        public Action<T> OK;
        public Action<string> KO;
        private BadRequestModel BadRequestModel;
        private T Response;
        /// <summary>
        /// Used to parse both the successful body and error bodies; dates are read as ISO strings
        /// and converted to local time.
        /// </summary>
        private Newtonsoft.Json.JsonSerializerSettings SerializerSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Local,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        private string Url = string.Empty;

        public WebApiGet(string uri)
        {
            this.Url = uri;
            this.BadRequestModel = new BadRequestModel();
        }

        public string ErrorMessage { get; private set; }

        public async Task<bool> Load()
        {
            try
            {
                string url = App.Instance.BaseUrl + this.Url;
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, url);
                HttpResponseMessage httpResponseMessage = await App.Instance.HttpClient.SendAsync(requestMessage);

                // Log is async void and is not awaited, so its output may be written after Load
                // continues; it reads both the request and the response content.
                this.Log(requestMessage, httpResponseMessage);

                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    string responseString = await httpResponseMessage.Content.ReadAsStringAsync();

                    await Task.Factory.StartNew(() =>
                    {
                        this.Response = JsonConvert.DeserializeObject<T>(responseString, this.SerializerSettings);
                    });

                    // OK is invoked without a null check. If it is unset, the exception is caught
                    // below and the call ends in KO with the generic error.
                    this.OK(this.Response);

                    return true;
                }

                await this.BadRequestHandler(httpResponseMessage);
            }
            catch (TaskCanceledException canceledEx)
            {
                // HttpClient reports its own timeout as a TaskCanceledException, so this is shown
                // as a time-out.
                this.ErrorMessage = StaticLang.Get("TimeOut");
                App.Instance.EventLog.Push(canceledEx.ToString());
            }
            catch (HttpRequestException httpEx)
            {
                this.ErrorMessage = StaticLang.Get("NoInternetConnection");
                App.Instance.EventLog.Push(httpEx.ToString());
            }
            catch (AuthorizationException authEx)
            {
                this.ErrorMessage = StaticLang.Get("NoInternetConnection");
                App.Instance.EventLog.Push(authEx.ToString());
                App.Instance.Logout();
            }
            catch (Exception exception)
            {
                this.ErrorMessage = StaticLang.Get("GenericError");
                App.Instance.EventLog.Push(exception.ToString());
            }

            // KO is called outside the try, so an unset KO makes Load throw instead of returning
            // false.
            this.KO(this.ErrorMessage);

            return false;
        }

        /// <summary>
        /// Load ignores the return value and reads only ErrorMessage after this runs.
        /// </summary>
        private async Task<bool> BadRequestHandler(HttpResponseMessage httpResponseMessage)
        {
            string errorResponseString = await httpResponseMessage.Content.ReadAsStringAsync();

            // Parsed for every failing status, not just 400. A body that is not JSON gives no model,
            // so the generic error stands (and a 402 still logs out).
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    this.BadRequestModel = JsonConvert.DeserializeObject<BadRequestModel>(errorResponseString, this.SerializerSettings);
                }
                catch (JsonException)
                {
                    this.BadRequestModel = null;
                }
            });

            this.ErrorMessage = StaticLang.Get("GenericError");

            // A 402 logs the user out and keeps the generic text.
            if (httpResponseMessage.StatusCode == HttpStatusCode.PaymentRequired)
            {
                App.Instance.Logout();
                return true;
            }

            if (httpResponseMessage.StatusCode != HttpStatusCode.BadRequest)
                return true;

            if (this.BadRequestModel == null)
                return true;

            if (this.BadRequestModel.ModelState == null || this.BadRequestModel.ModelState.Count == 0)
            {
                this.ErrorMessage = this.BadRequestModel.Message;
                return true;
            }

            var data = this.BadRequestModel.ModelState.First();
            // Field-level error: the first ModelState key without its "dto." prefix, worded in
            // Spanish or English by App.Instance.Lang. Example: "dto.Name" with English gives
            // "Error in Name".
            this.ErrorMessage = App.Instance.Lang == Languages.Spanish ? "Error en " + data.Key.Replace("dto.", string.Empty) : "Error in " + data.Key.Replace("dto.", string.Empty);

            if (data.Value.Count == 0)
                return true;

            // A non-blank first message replaces the field-named text; an empty or blank one keeps
            // it.
            var firstItem = data.Value.FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(firstItem))
            {
                this.ErrorMessage = firstItem;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Every status gives the connection-error text; the switch has no effect.
        /// </summary>
        private async Task<bool> WebExceptionHandler(WebException webEx)
        {
            switch (webEx.Status)
            {
                case WebExceptionStatus.Success:
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.ReceiveFailure:
                case WebExceptionStatus.SendFailure:
                case WebExceptionStatus.PipelineFailure:
                case WebExceptionStatus.RequestCanceled:
                case WebExceptionStatus.Pending:
                case WebExceptionStatus.Timeout:
                case WebExceptionStatus.ProxyNameResolutionFailure:
                case WebExceptionStatus.UnknownError:
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    break;
            }

            this.ErrorMessage = StaticLang.Get("ConnectionError");

            return await Task.FromResult(true);
        }

        protected async void Log(HttpRequestMessage request, HttpResponseMessage response)
        {
            App.Instance.Log("Request:");
            App.Instance.Log(request.ToString());

            if (request.Content != null)
                App.Instance.Log(await request.Content.ReadAsStringAsync());

            App.Instance.Log(string.Empty);
            App.Instance.Log("Response:");
            App.Instance.Log(response.ToString());

            if (response.Content != null)
                App.Instance.Log(await response.Content.ReadAsStringAsync());

            App.Instance.Log(string.Empty);
        }
    }
}
