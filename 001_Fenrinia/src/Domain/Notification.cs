using System;
using System.Collections.Generic;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// Información referente a una notificación.
	/// </summary>
	public class Notification : IEntity
	{
		/// <summary>
		/// Título.
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Identificador de la entidad asociada a la notificación.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Tipo de la notificación.
		/// </summary>
		public NotificationTypes Type { get; private set; }

		/// <summary>
		/// Fecha y hora de la notificación.
		/// </summary>
		public DateTime Date { get; private set; }

		/// <summary>
		/// Cuerpo del mensaje de la notificación.
		/// </summary>
		public Dictionary<Languages, string> Messages { get; private set; }

		/// <summary>
		/// Identificador para saber si se requiere cambio de usuario
		/// </summary>
		public bool RequiresSessionChange { get; private set; }

		/// <summary>
		/// Id del usurio a cambiar en caso de cuando se contar con dos sesiones
		/// </summary>
		public int SessionId { get; private set; }

		/// <summary>
		/// Constructor de la clase Notification.
		/// </summary>
		/// <param name="id">Identificador de la entidad asociada a la notificación.</param>
		/// <param name="type">Tipo de la notificación.</param>
		/// <param name="date">Fecha y hora de la notificación.</param>
		public Notification(int id, NotificationTypes type, DateTime date)
		{
			// Type must be set before the title is chosen, because IsSuggestionNotification reads
			// it.
			Id = id;
			Type = type;
			Date = date;

			// All suggestion types share one "Suggestion" title; any other type uses its enum name
			// as the translation key.
			Title = IsSuggestionNotification()
				? StaticLang.Get("Suggestion")
				: StaticLang.Get(Type.ToString());

			// Both languages start as empty strings so GetMessage never hits a missing key before
			// a caller fills in the text.
			Messages = new Dictionary<Languages, string>
			{
				{Languages.English, string.Empty},
				{Languages.Spanish, string.Empty}
			};
		}

		/// <summary>
		/// Regresa el mensaje en el lenguaje seleccionado.
		/// </summary>
		/// <returns>Regresa el mensaje en el lenguaje seleccionado.</returns>
		public string GetMessage()
		{
			// Throws KeyNotFoundException only if App.Instance.Lang is a language other than the
			// two seeded in the constructor.
			return Messages[App.Instance.Lang];
		}

		public void Delete()
		{
		}

		public int EntityId
		{
			// A notification is not stored on its own, so it always reports 0; the related entity
			// id is in Id.
			get { return 0; }
		}

		internal void SetTitle(string title)
		{
			Title = title;
		}

		/// <summary>
		/// These category checks test the type passed in, not this notification's own Type, and
		/// build a new list on every call.
		/// </summary>
		public bool IsPaymentsNotification(NotificationTypes type)
		{
			var paymentsNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.ChargeCreated,
				NotificationTypes.ChargePaymentOK,
				NotificationTypes.FeeCreated,
				NotificationTypes.FeePaymentOK,
				NotificationTypes.LotDepositApproved,
				NotificationTypes.LotDepositPendingReview,
				NotificationTypes.LotDepositRejected,
				NotificationTypes.EventAreaReservation,
			};

			return paymentsNotificationList.Contains(type);
		}

		public bool IsActivitiesNotification(NotificationTypes type)
		{
			var activitiesNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.CreateResidentAlert,
				NotificationTypes.ResidentAlertActivated,
				NotificationTypes.UpdateResidentAlert,
				NotificationTypes.SuggestionCreated,
				NotificationTypes.SuggestionFinished,
				NotificationTypes.SuggestionInProcess,
				NotificationTypes.SuggestionRejected,
				NotificationTypes.WarrantyClaimConfirmed,
				NotificationTypes.WarrantyClaimPendingConfirmation,
				NotificationTypes.WarrantyClaimPendingReview,
				NotificationTypes.WarrantyClaimRejected,
			};
			return activitiesNotificationList.Contains(type);
		}

		public bool IsSettlementNotification(NotificationTypes type)
		{
			var settlementNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.AdminMessage,
				NotificationTypes.CreateEventArea,
				NotificationTypes.UpdateEventArea,
				NotificationTypes.WarrantyExpiration,
			};

			return settlementNotificationList.Contains(type);
		}

		public bool IsFinanceNotification(NotificationTypes type)
		{
			// Always false: no notification type is placed in this category.
			return false;
		}

		public bool IsCommunicationsNotification(NotificationTypes type)
		{
			var communitiesNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.CreateNew,
				NotificationTypes.UpdateNew,
				NotificationTypes.CreateRegulation,
				NotificationTypes.UpdateRegulation,
				NotificationTypes.CreateEvent,
				NotificationTypes.UpdateEvent
			};

			return communitiesNotificationList.Contains(type);
		}

		public bool IsLotNotification(NotificationTypes type)
		{
			var lotNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.NewCohabitant
			};

			return lotNotificationList.Contains(type);
		}

		private bool IsSuggestionNotification()
		{
			var suggestionNotificationList = new List<NotificationTypes>
			{
				NotificationTypes.SuggestionCreated,
				NotificationTypes.SuggestionFinished,
				NotificationTypes.SuggestionInProcess,
				NotificationTypes.SuggestionRejected,
			};

			return suggestionNotificationList.Contains(Type);
		}

		/// <summary>
		/// The same message replaces both languages, because it is shown whichever language is
		/// active.
		/// </summary>
		public void SetSessionChangeData(int sessionId, string message)
		{
			SessionId = sessionId;
			RequiresSessionChange = true;
			Messages[Languages.Spanish] = message;
			Messages[Languages.English] = message;
			return;
		}
	}
}
