/*
 * Sends one block of bytes as the body of a POST to a fixed relative path on the app's base
 * address, and reports the outcome through two callbacks. Either constructor fills the byte buffer
 * and starts with an empty BadRequestModel. Upload then sends the request and passes the response
 * text to OK on 200; on any other status it runs the status handlers before calling KO. A 402
 * response throws inside Upload's own try block, so it ends in the logout catch and neither
 * callback is called. A 400 body is deserialized into BadRequestModel, which GetBadRequestError
 * reads afterwards to build one display message.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.Linq;
using Newtonsoft.Json;

namespace Fenrinia.Core
{
	public class FileUploadRequest
	{
		/// <summary>
		/// Used only to read a 400 body in _handleBadRequest.
		/// </summary>
		JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
		{
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
			DateTimeZoneHandling = DateTimeZoneHandling.Local,
			NullValueHandling = NullValueHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};
        /// <summary>
        /// Relative path that Upload appends to App.Instance.BaseUrl by plain string concatenation,
        /// so any separating slash has to come from BaseUrl.
        /// </summary>
        internal string Url = string.Empty;
        HttpMethod HttpMethod;
        byte[] ImageBytes;
		/// <summary>
		/// Starts as an empty model in both constructors. Upload replaces it with the parsed 400
		/// body or with a generic-message model, and GetBadRequestError reads it.
		/// </summary>
		BadRequestModel BadRequestModel;

		/// <summary>
		/// Success callback, given the response body text on 200. Upload invokes OK and KO without
		/// a null check, so assign both before calling it.
		/// </summary>
		public Action<string> OK;
		/// <summary>
		/// Failure callback, given a localized message. It is not called on the paths that end in a
		/// logout.
		/// </summary>
		public Action<string> KO;

        /// <summary>
        /// Copies the stream from its current position to its end into a new array. The stream
        /// itself is left open and stays the caller's to dispose.
        /// </summary>
        public FileUploadRequest(Stream stream)
        {
            Url = "api/files/xamarin-mobile-upload";
            HttpMethod = HttpMethod.Post;

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                ImageBytes = memoryStream.ToArray();
            }

            this.BadRequestModel = new BadRequestModel();
        }

        /// <summary>
        /// Keeps the caller's array by reference, so changes made to it before Upload sends it are
        /// what goes out.
        /// </summary>
        public FileUploadRequest(byte[] imageBytes)
        {
            Url = "api/files/xamarin-mobile-upload";
            HttpMethod = HttpMethod.Post;
            ImageBytes = imageBytes;

            this.BadRequestModel = new BadRequestModel();
        }

        /// <summary>
        /// Returns true only on HTTP 200. On a non-200 response, KO gets the generic upload-error
        /// text. On an exception, KO gets the message WebApiRequest gives for the same failure,
        /// except for a logout.
        /// </summary>
        public async Task<bool> Upload()
        {
            var client = App.Instance.HttpClient;
            var message = new HttpRequestMessage(HttpMethod, App.Instance.BaseUrl + Url);
            message.Content = new ByteArrayContent(ImageBytes);

            try
            {
                //Envia el request
                var response = await client.SendAsync(message);
                // Only 200 counts as success; other 2xx codes such as 201 take the error path.
                if(response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is handed to OK as raw text, without parsing.
                    var imageCode = await response.Content.ReadAsStringAsync();
                    OK(imageCode);
                    return true;
                }
                else
                {
                    // Awaited before KO so that a 400 body is already in BadRequestModel when KO
                    // runs, and the KO handler can call GetBadRequestError. On 402 this call
                    // throws instead, and the exception lands in the AuthorizationException catch
                    // below.
                    await _httpErrorHandler(response);
                    KO(StaticLang.Get("ErrorUploadingFile"));
                    return false;
                }
            }
            catch (WebException webEx)
            {
                await _handleWebException(webEx);
                KO(WebApiRequest<string>.ConnectionErrorMessage);
            }
            catch (HttpRequestException httpEx)
            {
                await _handleHttpRequestException(httpEx);
                KO(StaticLang.Get("GenericError"));
            }
            catch (AuthorizationException authEx)
            {
                // No KO call on this path: the exception is logged and the app logs out.
                App.Instance.EventLog.Push(authEx.ToString());
                App.Instance.Logout();
            }
            catch (Exception e)
            {
                App.Instance.EventLog.Push(e.ToString());
                // After this replacement ModelState is null, so a later GetBadRequestError returns
                // this generic message.
                this.BadRequestModel = new BadRequestModel
                {
                    Message = StaticLang.Get("GenericError")
                };
                KO(this.BadRequestModel.Message);
            }

            // Each catch path falls through to here.
            return false;
        }

        /// <summary>
        /// Upload ignores the return value; what matters is the throw on 402 and filling
        /// BadRequestModel on 400. Every other status, including 408 whose handler does nothing,
        /// ends with true.
        /// </summary>
        async Task<bool> _httpErrorHandler(HttpResponseMessage httpResponseMessage)
        {
            if (httpResponseMessage.StatusCode == HttpStatusCode.PaymentRequired)
            {
                //Logout
                throw new AuthorizationException();
            }

            if (httpResponseMessage.StatusCode == HttpStatusCode.BadRequest)
            {
                await _handleBadRequest(httpResponseMessage);
            }

            if (httpResponseMessage.StatusCode == HttpStatusCode.RequestTimeout)
            {
                await _handleTimeOut(httpResponseMessage);
            }

            return true;
        }

        async Task<bool> _handleBadRequest(HttpResponseMessage httpResponseMessage)
        {
            //"ModelState" es el nombre del campo en el JSON que se devuelve
            //cuando se produce un error de validación en el API que consumimos interinamente
            var errorResponseString = await httpResponseMessage.Content.ReadAsStringAsync();

            // Deserialization runs off the calling thread. The assignment to BadRequestModel is in
            // place once the await completes; an empty body gives the generic message.
            await Task.Factory.StartNew(() =>
            {
                return this.BadRequestModel = JsonConvert.DeserializeObject<BadRequestModel>(errorResponseString, SerializerSettings)
                    ?? new BadRequestModel { Message = StaticLang.Get("GenericError") };
            });
            return true;
        }

        async Task<bool> _handleTimeOut(HttpResponseMessage httpResponseMessage)
        {
            return await Task.FromResult(true);
        }

        async Task<bool> _handleHttpRequestException(HttpRequestException httpEx)
        {
            return await Task.FromResult(true);
        }

        async Task<bool> _handleWebException(WebException webEx)
        {
            // Every case only breaks, so the status changes nothing and the call always completes
            // with true.
            switch (webEx.Status)
            {
                case WebExceptionStatus.Success:
                    break;
                case WebExceptionStatus.NameResolutionFailure:
                    break;
                case WebExceptionStatus.ConnectFailure:
                    break;
                case WebExceptionStatus.ReceiveFailure:
                    break;
                case WebExceptionStatus.SendFailure:
                    break;
                case WebExceptionStatus.PipelineFailure:
                    break;
                case WebExceptionStatus.RequestCanceled:
                    break;
                case WebExceptionStatus.Pending:
                    break;
                case WebExceptionStatus.Timeout:
                    break;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    break;
                case WebExceptionStatus.UnknownError:
                    break;
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    break;
                default:
                    break;
            }

            await Task.FromResult(true);
            return true;
        }

        /// <summary>
        /// Example: with ModelState {"dto.Email": ["Required"]} it returns "Required". With an
        /// empty list or a blank first message it returns "Error en Email". With no ModelState it
        /// returns Message, which is null before any failed upload.
        /// </summary>
        public string GetBadRequestError()
        {
            if (this.BadRequestModel.ModelState == null || this.BadRequestModel.ModelState.Count == 0)
            {
                return this.BadRequestModel.Message;
            }

            // Only the first entry in the dictionary's enumeration order is used, so errors on
            // other fields are not shown.
            var modelStateItem = this.BadRequestModel.ModelState.First();
            // Replace removes every "dto." occurrence in the key, not only a leading one.
            var message = "Error en " + modelStateItem.Key.Replace("dto.", string.Empty);

            if (modelStateItem.Value.Count == 0)
            {
                return message;
            }

            var firstMessage = modelStateItem.Value.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(firstMessage))
            {
                return message;
            }

            return firstMessage;
        }
    }
}
