using System;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// A reminder a resident schedules for a recurring bill.
	/// </summary>
	public class ResidentAlert : IEntity
	{
		/// <summary>
		/// Identificador de la alerta
		/// </summary>
		public int ResidentAlertId { get; private set; }

		/// <summary>
		/// Identificador del residente
		/// </summary>
		public int ResidentId { get; private set; }

		/// <summary>
		/// Título del alerta del residente
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Fecha del alerta del residente
		/// </summary>
		public DateTime ScheduleDate { get; private set; }

		/// <summary>
		/// Determina si la alerta del residente ya expiró
		/// </summary>
		public bool IsExpired { get; set; }

		/// <summary>
		/// Determina si se envía email o no
		/// </summary>
		public bool SendEmail { get; private set; }

		/// <summary>
		/// Periodicidad de la alerta del residente
		/// </summary>
		public PeriodicityTypes Periodicity { get; private set; }

		/// <summary>
		/// Tipo de alerta de la alerta del residente
		/// </summary>
		public ResidentAlertTypes ResidentAlertType { get; private set; }

		/// <summary>
		/// Fecha de la última renovación del alerta del residente
		/// </summary>
		public DateTime? EndDate { get; private set; }

		/// <summary>
		/// Fecha de creación del alerta del residente
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Constructor de la clase Resident Alert.
		/// </summary>
		public ResidentAlert(Fenrinia.Modules.Residents.Alerts.Raw raw)
		{
			if (raw == null)
				throw new DomainException();

			// EndDate is never set here or in Update, so it always stays null.
			ResidentAlertId = raw.ResidentAlertId;
			Title = raw.Title;
			ResidentAlertType = raw.ResidentAlertType;
			Periodicity = raw.Periodicity;
			ScheduleDate = raw.ScheduleDate;
			IsExpired = raw.IsExpired;
			SendEmail = raw.SendEmail;
			CreationDate = raw.CreationDate;
			ResidentId = raw.ResidentId;
		}

		/// <summary>
		/// ResidentId and CreationDate stay fixed, so the alert stays with the same resident.
		/// </summary>
		internal void Update(Fenrinia.Modules.Residents.Alerts.Raw raw)
		{
			Title = raw.Title;
			ResidentAlertType = raw.ResidentAlertType;
			Periodicity = raw.Periodicity;
			ScheduleDate = raw.ScheduleDate;
			IsExpired = raw.IsExpired;
			SendEmail = raw.SendEmail;
		}

		public Notification GetNotification()
		{
			// Always typed CreateResidentAlert, even for an alert that was updated.
			var notification = new Notification(EntityId, NotificationTypes.CreateResidentAlert, CreationDate);
			notification.Messages[Languages.English] = Title;
			notification.Messages[Languages.Spanish] = Title;
			return notification;
		}

		public void Delete()
		{
		}

		public override string ToString()
		{
			return string.Format("{0} | {1}", ResidentAlertId, Title);
		}

		/// <summary>
		/// Despite its name, this returns the periodicity label, not Title.
		/// </summary>
		public string GetTitle()
		{
			var lang = App.Instance.Lang;
			var spanish = false;
			if (lang == Languages.Spanish)
				spanish = true;
			// An unlisted periodicity returns an empty string.
			switch (Periodicity)
			{
				case (PeriodicityTypes.Once):
					return (!spanish ? "Once" : "Única vez");
				case (PeriodicityTypes.Monthly):
					return (!spanish ? "Monthly" : "Mensualmente");
				case (PeriodicityTypes.Bimonthly):
					return (!spanish ? "Bimonthly" : "Bimestralmente");
				case (PeriodicityTypes.Quarterly):
					// The Quarterly member is shown in Spanish as "Cuadrimestralmente".
					return (!spanish ? "Quarterly" : "Cuadrimestralmente");
				case (PeriodicityTypes.Daily):
					return (!spanish ? "Daily" : "Diariamente");
				case (PeriodicityTypes.Weekly):
					return (!spanish ? "Weekly" : "Semanalmente");
				default:
					return string.Empty;
			}
		}

		public string GetReminderType()
		{
			var lang = App.Instance.Lang;
			var spanish = false;
			if (lang == Languages.Spanish)
				spanish = true;
			switch (ResidentAlertType)
			{
				case ResidentAlertTypes.Energy:
					return (!spanish ? "Energy bill" : "Recibo de luz");
				case ResidentAlertTypes.CableTV:
					return (!spanish ? "Cable bill" : "Recibo de cable");
				case ResidentAlertTypes.CreditCard:
					return (!spanish ? "Credit card" : "Tarjeta de crédito");
				case ResidentAlertTypes.Phone:
					return (!spanish ? "Phone bill" : "Recibo telefónico");
				case ResidentAlertTypes.Water:
					return (!spanish ? "Water bill" : "Recibo de agua");
				case ResidentAlertTypes.Scholarship:
					return (!spanish ? "Scholarship bill" : "Pago de colegiatura");
				case ResidentAlertTypes.Custom:
					return (!spanish ? "Custom" : "Personalizado");
				default:
					// An unknown alert type shows " -- " instead of failing.
					return " -- ";
			}
		}

		public int EntityId
		{
			get { return ResidentAlertId; }
		}
	}
}
