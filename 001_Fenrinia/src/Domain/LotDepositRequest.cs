using System;
using System.Globalization;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// A resident's request to have a deposit applied; its status moves through Pending, Accepted
	/// or Rejected as the server reviews it.
	/// </summary>
	public class LotDepositRequest : IEntity
	{
		/// <summary>
		/// Identificador en la aplicación móvil. Funciona como entero secuencial siendo la llave primaria junto con Id de la
		/// propiedad.
		/// </summary>
		public int LotDepositRequestId { get; private set; }

		/// <summary>
		/// Monto referente a la solicitud.
		/// </summary>
		public decimal Amount { get; private set; }

		/// <summary>
		/// Fecha y hora de la creación de la solicitud.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Fecha y hora de la revisión de la solicitud.
		/// </summary>
		public DateTime? ReviewDate { get; private set; }

		/// <summary>
		/// Fecha y hora del depósito.
		/// </summary>
		public DateTime? DepositDate { get; private set; }

		/// <summary>
		/// Nombre del archivo que respalda el depósito realizado.
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// Estatus de la solicitud.
		/// </summary>
		public LotDepositRequestStatusTypes Status { get; private set; }

		/// <summary>
		/// Tipo de depósito.
		/// </summary>
		public LotDepositRequestTypes Type { get; private set; }

		/// <summary>
		/// Comentario de la revisión de la solicitud.
		/// </summary>
		public string Comment { get; private set; }

		/// <summary>
		/// The raw record is read without a null check.
		/// </summary>
		public LotDepositRequest(Fenrinia.Modules.Lots.Deposits.Requests.Raw raw)
		{
			LotDepositRequestId = raw.LotDepositRequestId;
			Amount = raw.Amount;
			CreationDate = raw.CreationDate;
			ReviewDate = raw.ReviewDate;
			DepositDate = raw.DepositDate;
			Type = raw.Type;
			FileName = raw.FileName;
			Status = raw.Status;
			Comment = raw.Comment;
		}

		/// <summary>
		/// Elimina la entidad.
		/// </summary>
		public void Delete()
		{
		}

		/// <summary>
		/// Refreshes only the fields a review can change; the id, CreationDate and FileName keep
		/// their first values.
		/// </summary>
		internal void Update(Fenrinia.Modules.Lots.Deposits.Requests.Raw raw)
		{
			Status = raw.Status;
			Comment = raw.Comment;
			Type = raw.Type;
			Amount = raw.Amount;
			DepositDate = raw.DepositDate;
			ReviewDate = raw.ReviewDate;
		}

		/// <summary>
		/// Regresa el nombre del estatus de la solicitud.
		/// </summary>
		/// <returns>Nombre del estatus de la solicitud en el idioma correspondiente.</returns>
		public string GetStatusName()
		{
			// Throws DomainException when Status is None or not a known value, because the label
			// key comes from the notification type.
			return StaticLang.Get(GetStatusNotificationType().ToString());
		}

		/// <summary>
		/// Regresa el nombre del tipo de solicitud.
		/// </summary>
		/// <returns>Nombre del tipo de la solicitud.</returns>
		public string GetTypeName()
		{
			// An unrecognised type falls back to the PositiveLotBalance label rather than failing.
			switch (Type)
			{
				case LotDepositRequestTypes.PositiveLotBalance:
					return StaticLang.Get("LotRequest.Type.PositiveLotBalance");
				case LotDepositRequestTypes.LotFeePayment:
					return StaticLang.Get("LotRequest.Type.LotFeePayment");
			}
			return StaticLang.Get("LotRequest.Type.PositiveLotBalance");
		}

		/// <summary>
		/// Maps each request status to the notification type used for its title and message.
		/// </summary>
		public NotificationTypes GetStatusNotificationType()
		{
			switch (Status)
			{
				case LotDepositRequestStatusTypes.None:
					// None is not a valid state for display, so it is rejected like any unknown
					// value.
					throw new DomainException();
				case LotDepositRequestStatusTypes.Pending:
					return NotificationTypes.LotDepositPendingReview;
				case LotDepositRequestStatusTypes.Accepted:
					return NotificationTypes.LotDepositApproved;
				case LotDepositRequestStatusTypes.Rejected:
					return NotificationTypes.LotDepositRejected;
			}

			throw new DomainException();
		}

		/// <summary>
		/// Uses the request id rather than EntityId; both return the same value.
		/// </summary>
		internal Notification GetNotification()
		{
			var type = GetStatusNotificationType();
			var notification = new Notification(LotDepositRequestId, type, CreationDate);
			// A pending request has no review yet, so its message shows the creation date; every
			// other status shows the review date.
			if (type == NotificationTypes.LotDepositPendingReview)
			{
				// The "dd/MMMM/yyyy" format writes the full month name, so each language gets its
				// own culture, for example "05/March/2024" and "05/marzo/2024".
				notification.Messages[Languages.English] = CreationDate.ToString("dd/MMMM/yyyy",
					new CultureInfo("en-US"));
				notification.Messages[Languages.Spanish] = CreationDate.ToString("dd/MMMM/yyyy",
					new CultureInfo("es-MX"));
			}
			else
			{
				// Throws InvalidOperationException if an accepted or rejected request arrives
				// without a ReviewDate.
				notification.Messages[Languages.English] = ReviewDate.Value.ToString("dd/MMMM/yyyy",
					new CultureInfo("en-US"));
				notification.Messages[Languages.Spanish] = ReviewDate.Value.ToString("dd/MMMM/yyyy",
					new CultureInfo("es-MX"));
			}

			return notification;
		}

		public int EntityId
		{
			get { return LotDepositRequestId; }
		}
	}
}
