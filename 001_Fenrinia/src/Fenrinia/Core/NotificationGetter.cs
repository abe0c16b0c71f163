/*
 * Turns a notification type and item id into a Notification and delivers it through OK, or reports
 * failure through KO. Load first routes five types (payment overdue, penalty reminder, warranty
 * expiration, incoming event, lot reset) to local handlers that refresh data through App.Instance
 * and build the Notification themselves. Every other type is mapped by GetUrl to a resident API
 * path and fetched with GET. The reply is parsed into the type's IRaw model and cooked, and the
 * notification that Cook leaves last in App.Instance.DataBag is handed to OK. Failed requests go
 * through HttpErrorHandler, GetRequestError and the exception helpers, which fill ErrorMessage
 * before KO is called.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Fenrinia.Core.Cytelix;
using Domain;
using Fenrinia.Modules;
using Fenrinia.Modules.Users;

namespace Fenrinia.Core
{
    public class NotificationGetter
    {
        public string Url { get; private set; }
        /// <summary>
        /// Item id used to build the API path, and the id given to the Notification built for an
        /// incoming event.
        /// </summary>
        public int Id { get; private set; }
        public NotificationTypes Type { get; private set; }
        /// <summary>
        /// Parsed reply of the last successful GET, set by the switch in Load; its concrete model
        /// depends on Type.
        /// </summary>
        public IRaw Response { get; private set; }
        public Action<Notification> OK;
        public Action<string> KO;
        /// <summary>
        /// Text passed to KO. GetRequestError or an exception helper fills it; on a path that sets
        /// nothing it keeps its earlier value.
        /// </summary>
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Starts non-null; HandleBadRequest replaces it with the parsed body of a 400 reply, which
        /// GetRequestError then reads.
        /// </summary>
        public BadRequestModel BadRequestModel { get; private set; }

        /// <summary>
        /// Only records type and id; no request is made until Load.
        /// </summary>
        public NotificationGetter(NotificationTypes type, int id)
        {
            this.Type = type;
            this.Id = id;
            this.BadRequestModel = new BadRequestModel();
        }

        public async Task<bool> Load()
        {
            // These five types are answered from locally reloaded data instead of a per-item
            // request; their handlers return false on a failed load without calling KO.
            if (Type == NotificationTypes.PaymentOverdue)
                return await this.OnPaymentOverdue();

            if (Type == NotificationTypes.PenaltyReminder)
                return await this.OnPenaltyReminder();

            if (Type == NotificationTypes.WarrantyExpiration)
                return await this.OnWarrantyExpiration();

            if (Type == NotificationTypes.IncomingEvent)
                return await this.OnIncomingEvent();

            if (Type == NotificationTypes.LotReset)
                return await this.OnLotReset();

            try
            {
                var apiMethod = this.GetUrl(this.Type, this.Id);

                // A type GetUrl does not know ends here with false, and KO is not called.
                if (apiMethod == null)
                {
                    return false;
                }

                // The GetUrl path is appended to App.Instance.BaseUrl by plain concatenation.
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, App.Instance.BaseUrl + apiMethod);
                // Transport failures raise the exceptions caught below; any status code, including
                // error codes, returns normally and is checked next.
                var httpResponseMessage = await App.Instance.HttpClient.SendAsync(requestMessage);

                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    string responseString = await httpResponseMessage.Content.ReadAsStringAsync();

                    // Each type, or group of types sharing one payload, picks the IRaw model to
                    // parse into, and Load awaits the parse on a separate task. Both lot deposit
                    // request types share the request model, while LotDepositApproved uses the
                    // deposit model.
                    switch (this.Type)
                    {
                        case NotificationTypes.AdminMessage:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.AdminMessages.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.CreateEvent:
                        case NotificationTypes.UpdateEvent:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Events.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.EventAreaReservation:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.EventAreas.Reservations.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.CreateEventArea:
                        case NotificationTypes.UpdateEventArea:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.EventAreas.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.ChargeCreated:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Charges.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.ChargePaymentOK:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Charges.PaymentGroups.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.CreateNew:
                        case NotificationTypes.UpdateNew:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.News.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.CreateRegulation:
                        case NotificationTypes.UpdateRegulation:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Regulations.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.CreateResidentAlert:
                        case NotificationTypes.UpdateResidentAlert:
                        case NotificationTypes.ResidentAlertActivated:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Residents.Alerts.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.FeePaymentOK:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Fees.PaymentGroups.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.NewCohabitant:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Users.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.SuggestionCreated:
                        case NotificationTypes.SuggestionInProcess:
                        case NotificationTypes.SuggestionFinished:
                        case NotificationTypes.SuggestionRejected:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Suggestions.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.LotDepositPendingReview:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Lots.Deposits.Requests.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.LotDepositRejected:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Lots.Deposits.Requests.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.LotDepositApproved:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Lots.Deposits.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.WarrantyClaimPendingReview:
                        case NotificationTypes.WarrantyClaimPendingConfirmation:
                        case NotificationTypes.WarrantyClaimRejected:
                        case NotificationTypes.WarrantyClaimConfirmed:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Warranties.Claims.NotificationRaw>(responseString));
                            break;

                        case NotificationTypes.PollCreated:
                        case NotificationTypes.PollAnswered:
                            await Task.Factory.StartNew(() => this.Response = JsonConvert.DeserializeObject<Fenrinia.Modules.Polls.NotificationRaw>(responseString));
                            break;

                        // A type with a URL but no model here returns true without cooking
                        // anything or calling OK.
                        default:
                            return true;
                    }

                    // The count before Cook is how Load learns whether Cook changed the
                    // notification list. For example, 4 before and 5 after means the fifth, the
                    // last in the list, is passed to OK.
                    var notificationsInDataBagCount = App.Instance.DataBag.Notifications.Count;

                    // Cook works on App.Instance.DataBag; its effect on the notification list
                    // decides whether OK runs below.
                    this.Response.Cook();

                    // When the count is unchanged Load still returns true but OK is not called.
                    if (notificationsInDataBagCount != App.Instance.DataBag.Notifications.Count)
                    {
                        Notification newestNotification = App.Instance.DataBag.Notifications.LastOrDefault();

                        if (OK != null)
                            OK(newestNotification);
                    }

                    return true;
                }

                // Both helpers run for every non-200 status. HttpErrorHandler throws for 402 and
                // parses the body for 400. GetRequestError then sets ErrorMessage from that parsed
                // body, or to the generic text.
                await this.HttpErrorHandler(httpResponseMessage);
                this.GetRequestError(httpResponseMessage.StatusCode);
            }
            catch (WebException webEx)
            {
                // Whatever WebException status arrives, ErrorMessage becomes the time-out text.
                await this.HandleWebException(webEx);
            }
            catch (HttpRequestException httpEx)
            {
                await this.HandleHttpRequestException(httpEx);
            }
            catch (AuthorizationException authEx)
            {
                // Reached on a 402 reply through HttpErrorHandler, which has already logged out.
                // ErrorMessage is not set on this path, so KO receives its previous value.
                App.Instance.EventLog.Push(authEx.ToString());
                App.Instance.Logout();
            }
            catch (Exception exception)
            {
                App.Instance.EventLog.Push(exception.ToString());

                // On an unexpected error KO gets the generic text just below.
                this.ErrorMessage = StaticLang.Get("GenericError");
            }

            // Every failure after GetUrl found a path, whether a bad status or an exception, ends
            // here with KO, if set, and false.
            if (KO != null)
                KO(this.ErrorMessage);

            return false;
        }

        private async Task<bool> OnLotReset()
        {
            // Reloads the whole session for the current session id; the notification shows the
            // session address in both languages.
            var loadLotIsOK = await App.Instance.LoadSessionData(App.Instance.CurrentSession.SessionId);

            if (!loadLotIsOK)
                return false;

            // Id 0 because this notification is not tied to a server item; it is stamped with the
            // current time.
            Notification notification = new Notification(0, this.Type, App.Instance.GetNow());
            notification.Messages[Languages.Spanish] = App.Instance.CurrentSession.Address;
            notification.Messages[Languages.English] = App.Instance.CurrentSession.Address;

            if (this.OK != null)
                this.OK(notification);

            return true;
        }

        private async Task<bool> OnPaymentOverdue()
        {
            var loadPaymentsIsOK = await App.Instance.Loader.LoadPayments();

            if (!loadPaymentsIsOK)
                return false;

            var now = App.Instance.GetNow();
            // A period is owed when it has no PaymentId and has already started. Example: three
            // such periods give debtCount 3, so the plural text is formatted with 3.
            var debtCount = App.Instance.DataBag.Periods.Count(x => x.PaymentId == null && x.StartDate <= now);

            // No debt counts as success: true is returned and no notification is sent.
            if (debtCount == 0)
                return true;

            string messageInSpanish = string.Empty, messageInEnglish = string.Empty;

            if (debtCount == 1)
            {
                messageInSpanish = StaticLang.Spanish["FeeDebtCount.Singular"];
                messageInEnglish = StaticLang.English["FeeDebtCount.Singular"];
            }
            else
            {
                messageInSpanish = string.Format(StaticLang.Spanish["FeeDebtCount.Plural"], debtCount);
                messageInEnglish = string.Format(StaticLang.English["FeeDebtCount.Plural"], debtCount);
            }

            Notification notification = new Notification(0, this.Type, now);
            notification.Messages[Languages.Spanish] = messageInSpanish;
            notification.Messages[Languages.English] = messageInEnglish;

            if (this.OK != null)
                this.OK(notification);

            return true;
        }

        private async Task<bool> OnPenaltyReminder()
        {
            // The load only gates the reminder; its text is fixed and does not depend on the
            // loaded payments.
            var loadPaymentsIsOK = await App.Instance.Loader.LoadPayments();

            if (!loadPaymentsIsOK)
                return false;

            var now = App.Instance.GetNow();

            Notification notification = new Notification(0, this.Type, now);
            notification.Messages[Languages.Spanish] = StaticLang.Spanish["PenaltyReminder.Message"];
            notification.Messages[Languages.English] = StaticLang.English["PenaltyReminder.Message"];

            if (this.OK != null)
                this.OK(notification);

            return true;
        }

        private async Task<bool> OnWarrantyExpiration()
        {
            // The load result is not checked, so this handler always returns true and always calls
            // OK with the session address as text.
            await App.Instance.Loader.LoadSettlement();

            Notification notification = new Notification(0, this.Type, App.Instance.GetNow());
            notification.Messages[Languages.Spanish] = App.Instance.CurrentSession.Address;
            notification.Messages[Languages.English] = App.Instance.CurrentSession.Address;

            if (this.OK != null)
                this.OK(notification);

            return true;
        }

        private async Task<bool> OnIncomingEvent()
        {
            var eventsIsOk = await App.Instance.Loader.LoadEvent(this.Id);

            if (!eventsIsOk)
                return false;

            // Looked up from DataBag after LoadEvent. The notification keeps the event id, is
            // dated by the event's start rather than the current time, and carries the title in
            // both languages.
            var @event = App.Instance.DataBag.Events.GetById(this.Id);
            var notification = new Notification(this.Id, this.Type, @event.StartDate);
            notification.Messages[Languages.Spanish] = @event.Title;
            notification.Messages[Languages.English] = @event.Title;

            if (this.OK != null)
                this.OK(notification);

            return true;
        }

        /// <summary>
        /// Load ignores its return value. For 402 it logs out and throws AuthorizationException,
        /// which Load's matching catch handles, so GetRequestError is skipped.
        /// </summary>
        private async Task<bool> HttpErrorHandler(HttpResponseMessage httpResponseMessage)
        {
            if (httpResponseMessage.StatusCode == HttpStatusCode.PaymentRequired)
            {
                App.Instance.Logout();
                throw new AuthorizationException();
            }

            if (httpResponseMessage.StatusCode == HttpStatusCode.BadRequest)
                await this.HandleBadRequest(httpResponseMessage);

            if (httpResponseMessage.StatusCode == HttpStatusCode.RequestTimeout)
                await this.HandleTimeOut(httpResponseMessage);

            return true;
        }

        private async Task<bool> HandleBadRequest(HttpResponseMessage httpResponseMessage)
        {
            string errorResponseString = await httpResponseMessage.Content.ReadAsStringAsync();

            // Parsed with App.Instance.SerializerSettings. A body that is not valid JSON throws
            // here, and Load's general catch then reports the generic error; a literal null body
            // leaves BadRequestModel null.
            await Task.Factory.StartNew(() => this.BadRequestModel = JsonConvert.DeserializeObject<BadRequestModel>(errorResponseString, App.Instance.SerializerSettings));

            return await Task.FromResult(false);
        }

        private async Task<bool> HandleTimeOut(HttpResponseMessage httpResponseMessage)
        {
            // Does nothing; a 408 ends with the generic text set by GetRequestError.
            return await Task.FromResult(false);
        }

        private async Task<bool> HandleHttpRequestException(HttpRequestException httpEx)
        {
            this.ErrorMessage = StaticLang.Get("GenericError");

            return await Task.FromResult(false);
        }

        private async Task<bool> HandleWebException(WebException webEx)
        {
            // The switch changes nothing, so every status, including Success, gives the same
            // time-out text below.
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

            this.ErrorMessage = StaticLang.Get("TimeOut");

            return await Task.FromResult(false);
        }

        /// <summary>
        /// Maps each server-backed type to its resident API path with the id appended; an unknown
        /// type gives null. WarrantyExpiration's path takes no id. Several types share one path,
        /// for example all four suggestion types use suggestions/{id}.
        /// </summary>
        private string GetUrl(NotificationTypes type, int id)
        {
            switch (type)
            {
                case NotificationTypes.AdminMessage: return "api/v2/resident/admin-messages/" + id;
                case NotificationTypes.CreateEvent: return "api/v2/resident/events/" + id;
                case NotificationTypes.UpdateEvent: return "api/v2/resident/events/" + id;
                case NotificationTypes.IncomingEvent: return "api/v2/resident/events/" + id;
                case NotificationTypes.CreateEventArea: return "api/v2/resident/event-areas/" + id;
                case NotificationTypes.UpdateEventArea: return "api/v2/resident/event-areas/" + id;
                case NotificationTypes.EventAreaReservation: return "api/v2/resident/event-area-reservation/" + id;

                case NotificationTypes.ChargeCreated: return "api/v2/resident/charges/" + id;
                case NotificationTypes.ChargePaymentOK: return "api/v2/resident/charge-payments/" + id;

                case NotificationTypes.CreateNew: return "api/v2/resident/news/" + id;
                case NotificationTypes.UpdateNew: return "api/v2/resident/news/" + id;
                case NotificationTypes.CreateRegulation: return "api/v2/resident/regulations/" + id;
                case NotificationTypes.UpdateRegulation: return "api/v2/resident/regulations/" + id;
                case NotificationTypes.CreateResidentAlert: return "api/v2/resident/resident-alerts/" + id;
                case NotificationTypes.UpdateResidentAlert: return "api/v2/resident/resident-alerts/" + id;
                case NotificationTypes.ResidentAlertActivated: return "api/v2/resident/resident-alerts/" + id;
                case NotificationTypes.FeePaymentOK: return "api/v2/resident/payments/" + id;

                case NotificationTypes.NewCohabitant: return "api/v2/resident/users/" + id;

                case NotificationTypes.SuggestionCreated: return "api/v2/resident/suggestions/" + id;
                case NotificationTypes.SuggestionInProcess: return "api/v2/resident/suggestions/" + id;
                case NotificationTypes.SuggestionFinished: return "api/v2/resident/suggestions/" + id;
                case NotificationTypes.SuggestionRejected: return "api/v2/resident/suggestions/" + id;

                case NotificationTypes.LotDepositApproved: return "api/v2/resident/lot-deposits/" + id;
                case NotificationTypes.LotDepositPendingReview: return "api/v2/resident/lot-deposit-requests/" + id;
                case NotificationTypes.LotDepositRejected: return "api/v2/resident/lot-deposit-requests/" + id;

                case NotificationTypes.WarrantyClaimPendingReview: return "api/v2/resident/warranty-claims/" + id;
                case NotificationTypes.WarrantyClaimPendingConfirmation: return "api/v2/resident/warranty-claims/" + id;
                case NotificationTypes.WarrantyClaimRejected: return "api/v2/resident/warranty-claims/" + id;
                case NotificationTypes.WarrantyClaimConfirmed: return "api/v2/resident/warranty-claims/" + id;

                case NotificationTypes.WarrantyExpiration: return "api/v2/resident/warranties";

                case NotificationTypes.PollCreated: return "api/v2/resident/polls/" + id;
                case NotificationTypes.PollAnswered: return "api/v2/resident/polls/" + id;

                default: return null;
            }
        }

        private void GetRequestError(HttpStatusCode statusCode)
        {
            if (statusCode == System.Net.HttpStatusCode.PaymentRequired)
                throw new AuthorizationException();

            // The generic text is the default. It stays for every status but 400, and for a 400
            // whose body parsed to null.
            this.ErrorMessage = StaticLang.Get("GenericError");

            if (statusCode == HttpStatusCode.BadRequest
                && this.BadRequestModel != null)
            {
                // With no field errors the server's Message is shown, even if it is empty or null.
                if (this.BadRequestModel.ModelState == null || this.BadRequestModel.ModelState.Count == 0)
                {
                    this.ErrorMessage = this.BadRequestModel.Message;
                }
                else if (this.BadRequestModel != null)
                {
                    // Only the first field entry is reported. Example: key "dto.Email" gives
                    // "Error en Email", in Spanish whatever the app language.
                    var data = this.BadRequestModel.ModelState.First();

                    var msg = "Error en " + data.Key.Replace("dto.", string.Empty);

                    // The field-named text is used only when the field has no message or a blank
                    // first one. A non-blank server message is used as it is.
                    if (data.Value.Count == 0)
                    {
                        this.ErrorMessage = msg;
                    }
                    else if (string.IsNullOrWhiteSpace(data.Value.FirstOrDefault()))
                    {
                        this.ErrorMessage = msg;
                    }
                    else
                    {
                        this.ErrorMessage = data.Value.First();
                    }
                }
            }
        }
    }
}
