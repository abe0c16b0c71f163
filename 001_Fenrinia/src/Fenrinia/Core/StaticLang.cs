/*
 * Turns fixed keys into user-facing text in English or Spanish, and turns a payment result code
 * into one of those texts. Two in-memory tables map keys to phrases. Get validates the key,
 * confirms it exists in both tables, and then picks the table that matches App.Instance.Lang at
 * the moment of the call. GetCytelixMessage maps code strings to keys and passes them through Get,
 * so its output follows the same language and fallback rules. Some phrases carry a {0} placeholder
 * and others come as Singular and Plural pairs, so formatting and choosing by count are left to
 * the caller.
 */
using System.Collections.Generic;

namespace Fenrinia.Core
{
    public static class StaticLang
    {
        /// <summary>
        /// English phrases by key. Lookups use the default case-sensitive comparer, so
        /// "genericerror" does not find "GenericError". Writing a key twice in this initializer
        /// makes Add throw while the type initializes, after which every call into StaticLang
        /// fails. Values containing {0}, such as "Charge.Description.Plural" or
        /// "FeeDebtCount.Plural", are format strings the caller must fill. The Singular and Plural
        /// keys are separate entries, and the caller picks one.
        /// </summary>
        internal static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            //Alerts
            { "AdminMessage", "Admin message" },
            { "FeeCreated", "Fee created" },
            { "CreateEventArea", "New event area" },
            { "UpdateEventArea", "Event area updated" },
            { "CreateEvent", "Event created" },
            { "UpdateEvent", "Event updated" },
            { "CreateNew", "News created" },
            { "UpdateNew", "News updated" },
            { "InvalidFormat", "Invalid Format" },
            { "CreateResidentAlert", "Reminder created" },
            { "CreateRegulation", "Regulation created" },
            { "UpdateRegulation", "Regulation updated" },
            { "NewCohabitant", "New cohabitant" },
            { "UserUpdated", "User updated" },
            { "FeePaymentOK", "New payment" },
            { "ChargePaymentOK", "New payment" },
            { "Charge", "Charge" },
            { "Fee", "Fee" },
            { "ResidentAlertActivated", "Reminder" },
            { "ChargeCreated", "Charge created" },
            { "IncomingEvent", "Upcoming event" },
            { "PaymentOverdue", "Payment overdue" },
            { "PenaltyReminder", "Penalty warning" },
            { "PenaltyReminder.Message", "A penalty will apply tomorrow" },
            { "LotDepositPendingReview", "Transfer pending" },
            { "LotDepositApproved", "Transfer accepted" },
            { "LotDepositRejected", "Transfer rejected" },
            { "MonthChange", "Payments updated" },
            { "NotAvailable", "N/A" },

            //Labels
            { "Charge.Description.Singular", "A charge has been paid" },
            { "Charge.Description.Plural", "{0} charges have been paid" },
            { "Pending", "Pending" },
            { "Accepted", "Accepted" },
            { "Rejected", "Rejected" },
            { "Cash", "Cash" },
            { "BankTransfer", "Bank transfer" },
            { "PaymentGateway", "Cytelix" },
            { "PaymentGroup.Description", "A payment has been made: {0}" },
            { "LotDeposit", "Deposit" },
            { "LotReset", "History reset" },
            { "Check", "Check" },
            { "CreditCard", "Credit card" },
            { "Undefined", "Undefined" },
            { "ResidentAlert.Title", "Reminder" },
            { "PeriodicityTypes.Once", "Once" },
            { "PeriodicityTypes.Monthly", "Monthly" },
            { "PeriodicityTypes.Bimonthly", "Bimonthly" },
            { "PeriodicityTypes.Quarterly", "Quarterly" },
            { "ResidentAlertTypes.Energy", "Energy bill" },
            { "ResidentAlertTypes.CableTV", "Cable bill" },
            { "ResidentAlertTypes.CreditCard", "Credit card" },
            { "ResidentAlertTypes.Phone", "Phone bill" },
            { "ResidentAlertTypes.Water", "Water bill" },
            { "ResidentAlertTypes.Scholarship", "Scholarship bill" },
            { "ResidentAlertTypes.Custom", "Custom" },
            { "Suggestion", "Suggestion" },
            { "SuggestionCreated", "Pending" },
            { "SuggestionInProcess", "In process" },
            { "SuggestionFinished", "Finished" },
            { "SuggestionRejected", "Rejected" },
            { "WarrantyExpiration", "Warranty expired" },
            { "WarrantyClaim", "Warranty claim" },
            { "WarrantyClaimPendingReview", "Warranty claim created" },
            { "WarrantyClaimPendingConfirmation", "Warranty pending confirmation" },
            { "WarrantyClaimRejected", "Warranty claim rejected" },
            { "WarrantyClaimConfirmed", "Warranty claim accepted" },
            { "LotRequest.Type.PositiveLotBalance", "Lot balance" },
            { "LotRequest.Type.LotFeePayment", "Fee payment" },

            //Errors
            { "GenericError", "An unexpected error has occurred" },
            { "TimeOut", "A timeout has occurred, check your network connection" },
            { "ConnectionError", "Connection error" },
            { "BankServiceOffline", "The bankin service is currently offline" },
            { "NoPaymentsSelected", "No payments selected" },
            { "NoBankingService", "Settlement has no payment gateway" },
            { "InvalidPassword", "Invalid current password" },
            { "DifferentNewPassword", "New password must be different" },
            { "NoInternetConnection", "No internet connection" },
            { "PaymentKO", "Payment not completed" },
            { "CytelixError", "Cytelix error - For more information, call us at 01-800-555-0199" },
            { "Secure3DError", "Invalid transaction, try again" },
            { "BankConnectionError", "Bank connection error" },
            { "CytelixPaymentNotFound", "Payment request not found" },
            { "CytelixDisabledOnBusiness", "The settlement currently cannot accept payments" },
            { "CytelixInvalidExpiration", "Invalid expiration date" },
            { "CytelixInvalidCard", "Invalid card number" },
            { "CytelixAccountBlocked", "The account in relationship with the email provided has been blocked" },
            { "CytelixAccountBlocked2", "The account in relationship with that email has been blocked" },
            { "CytelixCardInUse", "Card number in use. try again with other card" },
            { "CytelixErrorSendingTransaction", "Error while sending transaction details" },
            { "CytelixCardRequired", "Card number required" },
            { "CytelixExpirationRequired", "Expiration date required" },
            { "CytelixCVVRequired", "CVV required" },
            { "CytelixNameRequired", "Name required" },
            { "CytelixEmailRequired", "Email required" },
            { "ErrorUploadingImage", "Upload image error, try again." },
            { "ErrorUploadingFile", "Upload file error, try again." },

            { "PendingReview", "Pending review" },
            { "PendingConfirmation", "Pending confirmation" },
            { "Rejecteda", "Rejected" },
            { "Confirmed", "Confirmed" },
            { "FeeDebtCount.Singular", "There is a pending fee" },
            { "FeeDebtCount.Plural", "There are {0} pending fees" },

            { "UnauthorizedAccess", "Unauthorized access" },
            { "CreationDate", "Creation date" },
            { "ReviewDate", "Review date" },

            { "PollCreated", "Poll created" },
            { "PollAnswered", "Poll answered" },
        };

        /// <summary>
        /// Spanish phrases by key. Keep its keys in step with English: Get returns a marker instead
        /// of text whenever a key is missing from either table, even when the current language's
        /// table has it. Some keys share an English text but not a Spanish one. For example,
        /// "Rejected" and "Rejecteda" both read "Rejected" in English, but "Rechazado" and
        /// "Rechazada" here, so pick the key by the Spanish form you need.
        /// </summary>
        internal static readonly Dictionary<string, string> Spanish = new Dictionary<string, string>
        {
            //Alerts
            { "AdminMessage", "Mensaje del administrador" },
            { "FeeCreated", "Nueva cuota" },
            { "CreateEventArea", "Nueva área común" },
            { "UpdateEventArea", "Área común actualizada" },
            { "CreateEvent", "Tienes un evento" },
            { "UpdateEvent", "Evento actualizado" },
            { "CreateNew", "Nueva noticia" },
            { "UpdateNew", "Noticia actualizada" },
            { "InvalidFormat", "Formato inválido"  },
            { "CreateResidentAlert", "Nuevo recordatorio" },
            { "CreateRegulation", "Nuevo reglamento" },
            { "UpdateRegulation", "Reglamento actualizado" },
            { "NewCohabitant", "Hay un nuevo residente" },
            { "UserUpdated", "Usuario actualizado" },
            { "FeePaymentOK", "Pago capturado" },
            { "ChargePaymentOK", "Pago capturado" },
            { "Charge", "Cargo" },
            { "Fee", "Cuota" },
            { "ResidentAlertActivated", "Recordatorio" },
            { "ChargeCreated", "Tienes un nuevo cargo" },
            { "IncomingEvent", "Se acerca el evento" },
            { "PaymentOverdue", "Deuda pendiente" },
            { "PenaltyReminder", "Aviso de multa" },
            { "PenaltyReminder.Message", "Mañana aplica una multa" },
            { "LotDepositPendingReview", "Transferencia pendiente" },
            { "LotDepositApproved", "Transferencia aceptada" },
            { "LotDepositRejected", "Transferencia rechazada" },
            { "MonthChange", "Pagos actualizados por cambio de mes" },
            { "NotAvailable", "N/D" },

            //Labels
            { "Charge.Description.Singular", "Cargo pagado" },
            { "Charge.Description.Plural", "{0} cargos han sido pagados" },
            { "Pending", "Pendiente" },
            { "Accepted", "Aceptado" },
            { "Rejected", "Rechazado" },
            { "Cash", "Efectivo" },
            { "BankTransfer", "Depósito" },
            { "PaymentGateway", "Cytelix" },
            { "PaymentGroup.Description", "Se ha realizado un pago: {0}" },
            { "LotDeposit", "Saldo a favor" },
            { "LotReset", "Historial reiniciado" },
            { "Check", "Cheque" },
            { "CreditCard", "Tarjeta de crédito" },
            { "Undefined", "Sin definir" },
            { "ResidentAlert.Title", "Recordatorio" },
            { "PeriodicityTypes.Once", "Única vez" },
            { "PeriodicityTypes.Monthly", "Mensualmente" },
            { "PeriodicityTypes.Bimonthly", "Bimestralmente" },
            { "PeriodicityTypes.Quarterly", "Cuatrimestralmente" },
            { "ResidentAlertTypes.Energy", "Recibo de luz" },
            { "ResidentAlertTypes.CableTV", "Recibo de cable" },
            { "ResidentAlertTypes.CreditCard", "Tarjeta de crédito" },
            { "ResidentAlertTypes.Phone", "Recibo telefónico" },
            { "ResidentAlertTypes.Water", "Recibo de agua" },
            { "ResidentAlertTypes.Scholarship", "Pago de colegiatura" },
            { "ResidentAlertTypes.Custom", "Personalizado" },
            { "Suggestion", "Sugerencía" },
            { "SuggestionCreated", "Pendiente de revisión" },
            { "SuggestionInProcess", "En proceso" },
            { "SuggestionFinished", "Terminada" },
            { "SuggestionRejected", "Rechazada" },
            { "WarrantyExpiration", "Garantía expirada" },
            { "WarrantyClaim", "Solicitud de garantía" },
            { "WarrantyClaimPendingReview", "Solicitud de garantía pendiente de revisión" },
            { "WarrantyClaimPendingConfirmation", "Solicitud de garantía pendiente de confirmación" },
            { "WarrantyClaimRejected", "Solicitud de garantía rechazada" },
            { "WarrantyClaimConfirmed", "Solicitud de garantía confirmada" },
            { "LotRequest.Type.PositiveLotBalance", "Saldo a favor" },
            { "LotRequest.Type.LotFeePayment", "Pago a cuotas" },

            //Errors
            { "GenericError", "Ha sucedido un error inesperado" },
            { "TimeOut", "Tiempo de espera agotado, revisa tu conexión a internet" },
            { "ConnectionError", "Error de conexión" },
            { "BankServiceOffline", "Sistema bancario fuera de servicio" },
            { "NoPaymentsSelected", "No hay pagos seleccionados" },
            { "NoBankingService", "Residencial sin servicio de medio de pago activado" },
            { "InvalidPassword", "Contraseña actual incorrecta" },
            { "DifferentNewPassword", "Nueva contraseña debe ser diferente" },
            { "NoInternetConnection", "No hay acceso a internet" },
            { "PaymentKO", "Pago no completado" },
            { "CytelixError", "Error con Cytelix - Si tienes alguna duda, llamanos al 01-800-555-0199" },
            { "Secure3DError", "La transacción no pudo ser validada. Intenta de nuevo porfavor" },
            { "BankConnectionError", "Error de conexion bancaria" },
            { "CytelixPaymentNotFound", "No se encontró el pago solicitado" },
            { "CytelixDisabledOnBusiness", "El negocio no puede aceptar transacciones actualmente" },
            { "CytelixInvalidExpiration", "Fecha de expiración inválida" },
            { "CytelixInvalidCard", "Número de tarjeta inválido" },
            { "CytelixAccountBlocked", "La cuenta relacionada con el email indicado ha sido desactivada" },
            { "CytelixAccountBlocked2", "La cuenta relacionada con el email ha sido bloqueada" },
            { "CytelixCardInUse", "Tarjeta previamente registrada. Intenta con otra tarjeta" },
            { "CytelixErrorSendingTransaction", "Error al enviar los datos de la transacción" },
            { "CytelixCardRequired", "Número de tarjeta es requerido" },
            { "CytelixExpirationRequired", "Fecha de expiración es requerido" },
            { "CytelixCVVRequired", "CVV es requerido" },
            { "CytelixNameRequired", "Nombre es requerido" },
            { "CytelixEmailRequired", "Email es requerido" },
            { "ErrorUploadingImage", "Error subiendo imagen, intenta de nuevo." },
            { "ErrorUploadingFile", "Error subiendo archivo, intenta de nuevo." },

            { "PendingReview", "Pendiente de revisión" },
            { "PendingConfirmation", "Pendiente de confirmación" },
            { "Rejecteda", "Rechazada" },
            { "Confirmed", "Aprobada" },

            { "FeeDebtCount.Singular", "Hay una cuota pendiente" },
            { "FeeDebtCount.Plural", "Hay {0} cuotas pendientes" },

            { "UnauthorizedAccess", "Acceso no autorizado" },
            { "CreationDate", "Fecha de creación" },
            { "ReviewDate", "Fecha de revisión" },

            { "PollCreated", "Votación creada" },
            { "PollAnswered", "Votación respondida" },
        };

        /// <summary>
        /// Looks up a key for the current language. Example: with App.Instance.Lang set to Spanish,
        /// Get("ErrorUploadingFile") returns "Error subiendo archivo, intenta de nuevo.", and with
        /// English it returns "Upload file error, try again.". Nothing is cached, so a language
        /// change shows at the next lookup.
        /// </summary>
        public static string Get(string key)
        {
            // Null, empty and whitespace-only keys are caught before the dictionary lookups, so
            // ContainsKey never receives null.
            if (string.IsNullOrWhiteSpace(key))
            {
                // Returned for a blank key instead of throwing; this marker is not a localized
                // phrase.
                return " --- ";
            }
            else if (!English.ContainsKey(key) || !Spanish.ContainsKey(key))
            {
                // Reached when the key is missing from either table. This check runs before the
                // language is read, so a missing key gives this marker in every language.
                return " ||||||||| ";
            }

            // Only English and Spanish have tables; this comparison and the next one pick between
            // them.
            if (App.Instance.Lang == Languages.English)
            {
                // This indexer cannot miss, because the check above found the key in both tables.
                return English[key];
            }
            else if (App.Instance.Lang == Languages.Spanish)
            {
                return Spanish[key];
            }
            else
            {
                // Any other Languages value gets this marker. It differs from the blank-key marker
                // by one dash: two here against three.
                return " -- ";
            }
        }

        /// <summary>
        /// Turns a payment result code string into a message in the current language. Codes are
        /// matched as exact strings, so "03" or " 3" do not match "3" and fall to the default.
        /// Example: "8" gives the text stored under "CytelixInvalidCard", which is "Invalid card
        /// number" in English.
        /// </summary>
        public static string GetCytelixMessage(string code)
        {
            // A missing or blank code gets the same payment-not-completed text as an unknown code.
            if (string.IsNullOrWhiteSpace(code))
            {
                return Get("PaymentKO");
            }

            // Only "3" through "17" have their own messages. Any other string, including "1" and
            // "2", gets the default.
            switch (code)
            {
                // Each key returned below exists in both tables, so no case here yields the
                // missing-key marker.
                case "3":
                    return Get("Secure3DError");
                case "4":
                    return Get("BankConnectionError");
                case "5":
                    return Get("CytelixPaymentNotFound");
                case "6":
                    return Get("CytelixDisabledOnBusiness");
                case "7":
                    return Get("CytelixInvalidExpiration");
                case "8":
                    return Get("CytelixInvalidCard");
                // "9" and "10" use separate keys. In English their texts differ only in wording;
                // in Spanish one says the account was deactivated and the other that it was
                // blocked.
                case "9":
                    return Get("CytelixAccountBlocked");
                case "10":
                    return Get("CytelixAccountBlocked2");
                case "11":
                    return Get("CytelixCardInUse");
                case "12":
                    return Get("CytelixErrorSendingTransaction");
                // "13" through "17" each report one required form field: card number, expiration
                // date, CVV, name and email, in that order.
                case "13":
                    return Get("CytelixCardRequired");
                case "14":
                    return Get("CytelixExpirationRequired");
                case "15":
                    return Get("CytelixCVVRequired");
                case "16":
                    return Get("CytelixNameRequired");
                case "17":
                    return Get("CytelixEmailRequired");
                // Also covers codes such as "0" or "18", which get the payment-not-completed text.
                default:
                    return Get("PaymentKO");
            }         
        }
    }
}
