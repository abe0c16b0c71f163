// Stand-in for the residents' API server and the Cytelix card gateway: every endpoint the app calls, each
// doing its work on the ServerState and answering in the JSON the app reads (Newtonsoft, as the app).
using System.Globalization;
using System.Text;
using Domain;
using Fenrinia.Core;
using Fenrinia.Core.Cytelix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using M = Fenrinia.Modules;

namespace Fenrinia.Server
{
    public static class Endpoints
    {
        static readonly JsonSerializerSettings Write = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public static T Find<T>(IEnumerable<T> items, Func<T, bool> match) where T : class
        {
            return items.FirstOrDefault(match) ?? throw Refusal.Text("No se encontró el registro");
        }

        static bool Blank(string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        static IResult Json(object body, int status = 200)
        {
            return Results.Content(JsonConvert.SerializeObject(body, Write), "application/json", Encoding.UTF8, status);
        }

        static void Map(WebApplication app, string method, string pattern, Access access, Func<Call, object> work)
        {
            app.MapMethods(pattern, new[] { method }, async (HttpContext http) =>
            {
                var state = http.RequestServices.GetRequiredService<ServerState>();
                var body = new MemoryStream();
                await http.Request.Body.CopyToAsync(body);
                lock (state)
                {
                    try
                    {
                        var answer = work(Call.Open(http, state, body.ToArray(), access));
                        return answer as IResult ?? Json(answer);
                    }
                    catch (Refusal refusal)
                    {
                        return Json(refusal.Model, refusal.Status);
                    }
                }
            });
        }

        public static void Map(WebApplication app)
        {
            Map(app, "GET", "api/app-version", Access.Anyone, c => c.State.Version);
            Map(app, "POST", "api/login", Access.Anyone, Login);
            Map(app, "POST", "api/logout", Access.Anyone, Logout);
            Map(app, "POST", "api/request-password-reset-token", Access.Anyone, RequestPasswordReset);
            Map(app, "POST", "api/resident/mobile-device", Access.User, RegisterMobileDevice);
            Map(app, "POST", "api/resident/password", Access.User, ChangePassword);
            Map(app, "POST", "api/resident/image", Access.User, ChangeImage);
            Map(app, "POST", "api/files/xamarin-mobile-upload", Access.User, c => Results.Text(Upload(c)));
            Map(app, "POST", "api/files/xamarin-mobile-image-upload", Access.User, c => UploadImage(c));
            foreach (var folder in new[] { "content/images/uploads", "content/uploads", "content/files" })
            {
                Map(app, "GET", folder + "/{name}", Access.Anyone, Download);
            }

            Map(app, "GET", "api/v2/resident/session", Access.User, c => c.State.UserData(c.Account, c.Token));
            Map(app, "GET", "api/v2/resident/data", Access.Lot, c => new DataModel { Settlement = c.State.Settlement, Lot = c.Lot.Lot });
            Map(app, "GET", "api/v2/resident/collections", Access.Lot, c => c.Lot.Collections);
            Map(app, "GET", "api/v2/resident/sync/payments", Access.Lot, c => c.Lot.Collections.Payments);
            Map(app, "GET", "api/v2/resident/sync/settlement", Access.Lot, c => c.Lot.Collections.Settlement);
            Map(app, "GET", "api/v2/resident/sync/communications", Access.Lot, c => c.Lot.Collections.Communications);
            Map(app, "GET", "api/v2/resident/sync/activities", Access.Lot, c => c.Lot.Collections.Activities);
            Map(app, "GET", "api/admin-messages/{id:int}", Access.Lot, c => Find(c.State.Shared.Settlement.AdminMessages, x => x.AdminMessageId == c.Id));
            foreach (var item in Items)
            {
                Map(app, "GET", "api/v2/resident/" + item.Key + "/{id:int}", Access.Lot, c => item.Value(c, c.Id));
            }

            Map(app, "POST", "api/resident/suggestions", Access.Lot, PostSuggestion);
            Map(app, "POST", "api/resident/alerts", Access.Lot, PostAlert);
            Map(app, "PUT", "api/resident/alerts", Access.Lot, PutAlert);
            Map(app, "DELETE", "api/resident/alerts/{id:int}", Access.Lot, DeleteAlert);
            Map(app, "POST", "api/resident/polls", Access.Lot, AnswerPoll);
            Map(app, "POST", "api/resident/payment", Access.Lot, c => new M.Payments.OutputPaymentModel { Token = RegisterPayment(c, false) });
            Map(app, "POST", "api/v2/resident/charge/payment", Access.Lot, c => new M.Payments.ChargePaymentOutput { Token = RegisterPayment(c, true) });
            Map(app, "POST", "api/resident/event-area/reservation", Access.Lot, Reserve);
            Map(app, "POST", "cytelix/app-process", Access.Anyone, ProcessCard);
        }

        /// <summary>
        /// Each item a notification names, as its NotificationRaw (NotificationGetter) holds it: with its user,
        /// category or the lot's balance. An event answers its fields and also "Event", since Loader.LoadEvent
        /// reads the same address as an Events.Raw.
        /// </summary>
        static readonly Dictionary<string, Func<Call, int, object>> Items = new Dictionary<string, Func<Call, int, object>>
        {
            ["admin-messages"] = (c, id) =>
            {
                var message = Find(c.State.Shared.Settlement.AdminMessages, x => x.AdminMessageId == id);
                var attachments = c.State.Shared.Attachments.Attachments.Where(x => x.AdminMessageId == id).ToList();
                return new M.AdminMessages.NotificationRaw { AdminMessage = message, User = c.User(message.UserId), Attachments = attachments };
            },
            ["events"] = (c, id) =>
            {
                var answer = JObject.FromObject(Find(c.State.Shared.Communications.Events, x => x.EventId == id));
                answer["Event"] = answer.DeepClone();
                return answer;
            },
            ["event-areas"] = (c, id) => new M.EventAreas.NotificationRaw { EventArea = Find(c.State.Shared.Settlement.EventAreas, x => x.EventAreaId == id) },
            ["event-area-reservation"] = (c, id) => new M.EventAreas.Reservations.NotificationRaw
            {
                EventAreaReservation = Find(c.Lot.Collections.Payments.EventAreaReservations, x => x.EventAreaReservationId == id),
            },
            ["charges"] = (c, id) =>
            {
                var payments = c.Lot.Collections.Payments;
                var charge = Find(payments.Charges, x => x.ChargeId == id);
                var category = Find(payments.ChargeCategories, x => x.ChargeCategoryId == charge.ChargeCategoryId);
                return new M.Charges.NotificationRaw { LotBalance = c.Lot.Lot.Balance, Charge = charge, Category = category };
            },
            ["charge-payments"] = (c, id) =>
            {
                var group = Find(c.Lot.Collections.Payments.PaymentGroups, x => x.PaymentId == id);
                return new { PaymentGroup = group, User = c.User(group.UserId) };
            },
            ["news"] = (c, id) =>
            {
                var item = Find(c.State.Shared.Communications.News, x => x.NewId == id);
                return new M.News.NotificationRaw { New = item, User = c.User(item.UserId) };
            },
            ["regulations"] = (c, id) =>
            {
                var regulation = Find(c.State.Shared.Communications.Regulations, x => x.RegulationId == id);
                return new M.Regulations.NotificationRaw { Regulation = regulation, User = c.User(regulation.UserId) };
            },
            ["resident-alerts"] = (c, id) => new M.Residents.Alerts.NotificationRaw
            {
                ResidentAlert = Find(c.Lot.Collections.Activities.ResidentAlerts, x => x.ResidentAlertId == id),
            },
            ["payments"] = (c, id) =>
            {
                var group = Find(c.Lot.Collections.Payments.PaymentGroups, x => x.PaymentId == id);
                return new M.Fees.PaymentGroups.NotificationRaw { LotBalance = c.Lot.Lot.Balance, Payment = group, User = c.User(group.UserId) };
            },
            ["users"] = (c, id) => new M.Users.NotificationRaw { User = Find(c.Lot.Collections.Lot.Users, x => x.UserId == id) },
            ["suggestions"] = (c, id) =>
            {
                var suggestion = Find(c.Lot.Collections.Activities.Suggestions, x => x.SuggestionId == id);
                var category = c.State.Shared.Settlement.SuggestionCategories.FirstOrDefault(x => x.SuggestionCategoryId == suggestion.SuggestionCategoryId);
                return new M.Suggestions.NotificationRaw
                {
                    Category = category, Suggestion = suggestion, Resident = c.User(suggestion.UserId),
                    ProcessedBy = c.User(suggestion.ProcessedBy), FinishedBy = c.User(suggestion.FinishedBy),
                };
            },
            ["lot-deposits"] = (c, id) => new M.Lots.Deposits.NotificationRaw
            {
                LotBalance = c.Lot.Lot.Balance, LotDeposit = Find(c.Lot.Collections.Payments.LotDeposits, x => x.LotDepositId == id),
            },
            ["lot-deposit-requests"] = (c, id) => new M.Lots.Deposits.Requests.NotificationRaw
            {
                LotDepositRequest = Find(c.Lot.Collections.Payments.LotDepositRequests, x => x.LotDepositRequestId == id),
            },
            ["warranty-claims"] = (c, id) =>
            {
                var claim = Find(c.Lot.Collections.Activities.WarrantyClaims, x => x.WarrantyClaimId == id);
                return new M.Warranties.Claims.NotificationRaw { WarrantyClaim = claim, User = c.User(claim.UserId) };
            },
            ["polls"] = (c, id) => new M.Polls.NotificationRaw { Poll = Find(c.State.Shared.Communications.Polls, x => x.PollId == id) },
        };

        /// <summary>
        /// The bodies the library has no class for: device registration, password change, profile image.
        /// </summary>
        class Plain
        {
            public string Token { get; set; }
            public int? MobileDeviceId { get; set; }
            public string Password { get; set; }
            public string ConfirmPassword { get; set; }
            public string FileName { get; set; }
        }

        static object Login(Call c)
        {
            var body = c.Body<M.Sessions.PostRequestModel>();
            var account = AccountByEmail(c, body.Email);
            if (Blank(body.Password))
            {
                throw Refusal.Field("Password", "La contraseña es obligatoria");
            }
            if (account == null || account.Password != body.Password)
            {
                throw Refusal.Text("El correo o la contraseña no son correctos");
            }
            var token = Guid.NewGuid().ToString("N");
            c.State.Tokens[token] = account.User.UserId;
            return c.State.UserData(account, token);
        }

        /// <summary>
        /// Drops the token (the body's, else the header's) and the device; always true, as signing out cannot fail.
        /// </summary>
        static object Logout(Call c)
        {
            M.Sessions.PostLogoutModel body = null;
            try
            {
                body = c.Body<M.Sessions.PostLogoutModel>();
            }
            catch (Refusal)
            {
            }
            c.State.Tokens.Remove(body?.token ?? c.Token ?? string.Empty);
            c.State.MobileDevices.RemoveAll(x => x.MobileDeviceId == body?.mobileDeviceId);
            return true;
        }

        static object RequestPasswordReset(Call c)
        {
            var body = c.Body<M.Sessions.PassResetPost>();
            var account = AccountByEmail(c, body.Email);
            if (account == null || body.TennantId != c.State.Settlement.TenantId)
            {
                throw Refusal.Text("No hay una cuenta con ese correo");
            }
            c.State.PasswordResets.Add(account.User.Email);
            return true;
        }

        /// <summary>
        /// The account of that email, whatever its case, or null; a blank email is refused.
        /// </summary>
        static Account AccountByEmail(Call c, string email)
        {
            if (Blank(email))
            {
                throw Refusal.Field("Email", "El correo es obligatorio");
            }
            return c.State.Accounts.FirstOrDefault(x => string.Equals(x.User.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        static object RegisterMobileDevice(Call c)
        {
            var body = c.Body<Plain>();
            if (Blank(body.Token))
            {
                throw Refusal.Field("Token", "El token del dispositivo es obligatorio");
            }
            var device = c.State.MobileDevices.FirstOrDefault(x => x.MobileDeviceId == body.MobileDeviceId);
            if (device == null)
            {
                device = new MobileDevice { MobileDeviceId = c.State.NewId() };
                c.State.MobileDevices.Add(device);
            }
            device.UserId = c.UserId;
            device.Token = body.Token;
            return device.MobileDeviceId;
        }

        static object ChangePassword(Call c)
        {
            var body = c.Body<Plain>();
            if (Blank(body.Password) || body.Password.Length < 6)
            {
                throw Refusal.Field("Password", "La contraseña debe tener al menos 6 caracteres");
            }
            if (body.Password != body.ConfirmPassword)
            {
                throw Refusal.Field("ConfirmPassword", "Las contraseñas no coinciden");
            }
            c.Account.Password = body.Password;
            c.Account.HasDefaultPassword = false;
            return true;
        }

        static object ChangeImage(Call c)
        {
            var body = c.Body<Plain>();
            if (Blank(body.FileName))
            {
                throw Refusal.Field("FileName", "La imagen es obligatoria");
            }
            if (!c.State.Files.ContainsKey(body.FileName))
            {
                throw Refusal.Text("La imagen no se ha subido");
            }
            c.Account.User.ImageCode = body.FileName;
            return true;
        }

        static string Upload(Call c)
        {
            if (c.Bytes.Length == 0)
            {
                throw Refusal.Text("El archivo está vacío");
            }
            var b = c.Bytes;
            var extension = b.Length <= 3 ? "" : b[0] == 0xFF && b[1] == 0xD8 ? ".jpg" : b[1] == 'P' && b[2] == 'N' && b[3] == 'G' ? ".png" : b[0] == '%' && b[1] == 'P' ? ".pdf" : "";
            var name = Guid.NewGuid().ToString("N") + extension;
            c.State.Files[name] = b;
            return name;
        }

        /// <summary>
        /// Stores the image; a PNG also tells its size (from its header).
        /// </summary>
        static object UploadImage(Call c)
        {
            var name = Upload(c);
            var b = c.Bytes;
            var png = name.EndsWith(".png") && b.Length >= 24;
            return new ImageUploadOutput
            {
                FileName = name,
                Width = png ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 0,
                Height = png ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 0,
            };
        }

        static object Download(Call c)
        {
            var name = (string)c.Http.Request.RouteValues["name"];
            if (!c.State.Files.TryGetValue(name, out var bytes))
            {
                return Results.NotFound();
            }
            var type = name.EndsWith(".jpg") ? "image/jpeg" : name.EndsWith(".png") ? "image/png" : name.EndsWith(".pdf") ? "application/pdf" : "application/octet-stream";
            return Results.Bytes(bytes, type);
        }

        static object PostSuggestion(Call c)
        {
            var body = c.Body<M.Suggestions.PostModel>();
            if (Blank(body.Description))
            {
                throw Refusal.Field("Description", "La descripción es obligatoria");
            }
            var missing = (body.Images ?? new List<string>()).FirstOrDefault(x => !c.State.Files.ContainsKey(x ?? string.Empty));
            if (missing != null)
            {
                throw Refusal.Field("Images", "La imagen " + missing + " no se ha subido");
            }
            var folio = c.State.Lots.SelectMany(x => x.Collections.Activities.Suggestions).Select(x => x.Folio).DefaultIfEmpty().Max();
            var suggestion = new M.Suggestions.Raw
            {
                SuggestionId = c.State.NewId(), Description = body.Description.Trim(), Status = SuggestionStatusTypes.Created,
                CreationDate = c.State.Now, Folio = folio + 1, Images = body.Images ?? new List<string>(), UserId = c.UserId,
                SuggestionCategoryId = c.State.Shared.Settlement.SuggestionCategories.FirstOrDefault(x => x.IsDefault)?.SuggestionCategoryId,
            };
            c.Lot.Collections.Activities.Suggestions.Add(suggestion);
            return suggestion;
        }

        /// <summary>
        /// Makes the reminder for the session's resident and a copy for each other resident of the lot named;
        /// answers the session's own.
        /// </summary>
        static object PostAlert(Call c)
        {
            var body = c.Body<M.Residents.Alerts.PostModel>();
            if (Blank(body.Title))
            {
                throw Refusal.Field("Title", "El título es obligatorio");
            }
            if (body.ScheduleDate == default)
            {
                throw Refusal.Field("ScheduleDate", "La fecha es obligatoria");
            }
            var residents = c.Lot.Collections.Lot.Residents;
            var others = (body.Residents ?? new List<int>()).Where(x => x != c.Resident.ResidentId).Distinct().ToList();
            if (others.Any(id => !residents.Any(x => x.ResidentId == id)))
            {
                throw Refusal.Field("Residents", "El residente no pertenece al lote");
            }
            M.Residents.Alerts.Raw own = null;
            foreach (var residentId in others.Prepend(c.Resident.ResidentId))
            {
                var alert = new M.Residents.Alerts.Raw
                {
                    ResidentAlertId = c.State.NewId(), ResidentId = residentId, Title = body.Title.Trim(), ScheduleDate = body.ScheduleDate,
                    CreationDate = c.State.Now, SendEmail = body.SendEmail, Periodicity = body.Periodicity, ResidentAlertType = body.ResidentAlertType,
                };
                c.Lot.Collections.Activities.ResidentAlerts.Add(alert);
                own ??= alert;
            }
            return own;
        }

        static M.Residents.Alerts.Raw OwnAlert(Call c, int id)
        {
            var alert = Find(c.Lot.Collections.Activities.ResidentAlerts, x => x.ResidentAlertId == id);
            if (alert.ResidentId != c.Resident.ResidentId)
            {
                throw Refusal.Text("Solo puedes cambiar tus propios recordatorios");
            }
            return alert;
        }

        static object PutAlert(Call c)
        {
            var body = c.Body<M.Residents.Alerts.PutModel>();
            var alert = OwnAlert(c, body.ResidentAlertId);
            if (Blank(body.Title))
            {
                throw Refusal.Field("Title", "El título es obligatorio");
            }
            alert.Title = body.Title.Trim();
            alert.ScheduleDate = body.ScheduleDate;
            alert.Periodicity = body.Periodicity;
            alert.SendEmail = body.SendEmail;
            alert.IsExpired = false;
            return true;
        }

        static object DeleteAlert(Call c)
        {
            c.Lot.Collections.Activities.ResidentAlerts.Remove(OwnAlert(c, c.Id));
            return true;
        }

        /// <summary>
        /// Takes one option for every question, counts the votes and the percentages of each question, and
        /// records the user's answer.
        /// </summary>
        static object AnswerPoll(Call c)
        {
            var body = c.Body<M.Polls.PostModel>();
            var poll = Find(c.State.Shared.Communications.Polls, x => x.PollId == body.PollId);
            if (c.State.Votes.Any(x => x.PollId == poll.PollId && x.UserId == c.UserId))
            {
                throw Refusal.Text("Ya respondiste esta encuesta");
            }
            if (poll.StartDate > c.State.Now || poll.EndDate < c.State.Now)
            {
                throw Refusal.Text("La encuesta no está abierta");
            }
            var chosen = new List<M.Polls.Options.Raw>();
            foreach (var question in poll.PollQuestions)
            {
                var response = body.Responses?.FirstOrDefault(x => x.PollQuestionId == question.PollQuestionId);
                var option = question.PollOptions.FirstOrDefault(x => x.PollOptionId == response?.PollOptionId);
                chosen.Add(option ?? throw Refusal.Field("Responses", "Responde la pregunta: " + question.Text));
            }
            chosen.ForEach(x => x.VotesTotal++);
            foreach (var question in poll.PollQuestions)
            {
                var total = question.PollOptions.Sum(x => x.VotesTotal);
                foreach (var option in question.PollOptions)
                {
                    option.VotesPercentage = total == 0 ? 0 : Math.Round(100m * option.VotesTotal / total, 2);
                }
            }
            poll.Answers++;
            c.State.Votes.Add(new Vote { PollId = poll.PollId, UserId = c.UserId, Date = c.State.Now, Options = chosen.Select(x => x.PollOptionId).ToList() });
            c.State.ShowPollsTo(c.UserId);
            return poll;
        }

        /// <summary>
        /// Registers a pending payment of unpaid fees and charges of the lot (only charges on the charge
        /// path) and answers the token the card gateway charges.
        /// </summary>
        static string RegisterPayment(Call c, bool chargesOnly)
        {
            var body = c.Body<M.Payments.PostPaymentModel>();
            if (!c.State.Settlement.SettlementHasPaymentGateway)
            {
                throw Refusal.Text("Residencial sin servicio de medio de pago activado.");
            }
            if (body.Items == null || body.Items.Count == 0)
            {
                throw Refusal.Text("No hay pagos seleccionados.");
            }
            var payments = c.Lot.Collections.Payments;
            var request = new PaymentRequest { Token = Guid.NewGuid().ToString("N"), Lot = c.Lot, UserId = c.UserId };
            foreach (var item in body.Items.DistinctBy(x => (x.Id, x.Type)))
            {
                var fee = item.Type == PaymentItemType.Fee && !chargesOnly ? ServerState.UnpaidFee(payments, item.Id) : null;
                var charge = item.Type == PaymentItemType.Charge ? ServerState.UnpaidCharge(payments, item.Id) : null;
                if (fee != null)
                {
                    request.Total += ServerState.Due(fee);
                }
                else if (charge != null)
                {
                    request.Total += ServerState.Due(charge);
                }
                else
                {
                    throw Refusal.Text("El concepto " + item.Id + " no existe o ya está pagado");
                }
                request.Items.Add(item);
            }
            c.State.Payments.Add(request);
            return request.Token;
        }

        /// <summary>
        /// Books a bookable area for its Duration in hours from StartDate, if the time is free; the reservation
        /// is held at once and paid through the token it answers.
        /// </summary>
        static object Reserve(Call c)
        {
            var body = c.Body<M.EventAreas.Reservations.PostModel>();
            var area = Find(c.State.Shared.Settlement.EventAreas, x => x.EventAreaId == body.EventAreaId);
            if (!area.IsBookable || area.Price == null)
            {
                throw Refusal.Text("El área no se puede reservar");
            }
            if (body.StartDate < c.State.Now)
            {
                throw Refusal.Field("StartDate", "La fecha debe ser futura");
            }
            var end = body.StartDate.AddHours(Math.Max(area.Duration, 1));
            var taken = c.State.Lots.SelectMany(x => x.Collections.Payments.EventAreaReservations)
                .Any(x => x.EventAreaId == area.EventAreaId && x.StartDate < end && body.StartDate < x.EndDate);
            if (taken)
            {
                throw Refusal.Text("El área ya está reservada en ese horario");
            }
            var user = c.Account.User;
            var reservation = new M.EventAreas.Reservations.Raw
            {
                EventAreaReservationId = c.State.NewId(), EventAreaId = area.EventAreaId, StartDate = body.StartDate, EndDate = end,
                CreationDate = c.State.Now, Total = area.Price.Value, PaymentType = PaymentTypes.PaymentGateway, IsOwner = true,
                ReservedBy = user.Name + " " + user.FirstLastName,
            };
            c.Lot.Collections.Payments.EventAreaReservations.Add(reservation);
            var request = new PaymentRequest
            {
                Token = Guid.NewGuid().ToString("N"), Lot = c.Lot, UserId = c.UserId, ReservationId = reservation.EventAreaReservationId, Total = reservation.Total,
            };
            c.State.Payments.Add(request);
            return new M.EventAreas.Reservations.PostModelResult { EventAreaReservation = reservation, Token = request.Token };
        }

        /// <summary>
        /// The card gateway: checks the card as a gateway does (codes of StaticLang.GetCytelixMessage), then
        /// declines it with "3" unless a test has set Gateway.Approve; approved, it settles the token's payment
        /// and answers "0" with the 3-D Secure form's data.
        /// </summary>
        static object ProcessCard(Call c)
        {
            var body = c.Body<PostPaymentCytelixModel>();
            c.State.Gateway.Requests.Add(body);
            var request = c.State.Payments.FirstOrDefault(x => x.Token == body.Code && x.PaymentId == null);
            var number = new string((body.Number ?? string.Empty).Where(char.IsDigit).ToArray());
            var year = body.ExpiresYear < 100 ? 2000 + body.ExpiresYear : body.ExpiresYear;
            var code = request == null ? "5"
                : Blank(body.Name) ? "16"
                : Blank(body.Email) ? "17"
                : number.Length == 0 ? "13"
                : !Luhn(number) ? "8"
                : body.ExpiresMonth < 1 || body.ExpiresMonth > 12 || body.ExpiresYear <= 0 ? "14"
                : new DateTime(year, body.ExpiresMonth, 1).AddMonths(1) <= c.State.Now ? "7"
                : Blank(body.CVV) ? "15"
                : c.State.Gateway.Approve ? "0" : "3";
            if (code != "0")
            {
                return new JsonResultModel { Code = code };
            }
            c.State.Pay(request);
            var settlement = c.State.Settlement;
            return new JsonResultModel
            {
                Code = code,
                Secure3DModel = new Secure3DModel
                {
                    MerchantId = "M" + settlement.BusinessId, MerchantName = settlement.BusinessName, MerchantCity = settlement.SettlementLocation,
                    TransactionId = request.PaymentId.Value, ForwardPath = $"{c.Http.Request.Scheme}://{c.Http.Request.Host}/cytelix/forward",
                    Card = number, Expires = $"{body.ExpiresMonth:00}/{year % 100:00}", CVV = body.CVV, CardType = number[0] == '4' ? "VISA" : "MC",
                    Total = request.Total.ToString("0.00", CultureInfo.InvariantCulture),
                },
            };
        }

        static bool Luhn(string digits)
        {
            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var d = digits[digits.Length - 1 - i] - '0';
                sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
            }
            return digits.Length >= 12 && sum % 10 == 0;
        }
    }
}
