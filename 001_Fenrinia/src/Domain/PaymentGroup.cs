using System;
using System.Collections.Generic;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// A single payment that settles a set of fees and charges for one user.
	/// </summary>
	public class PaymentGroup : IEntity
	{
		/// <summary>
		/// Id del grupo de cobros.
		/// </summary>
		public int PaymentGroupId { get; private set; }

		/// <summary>
		/// Monto total del grupo.
		/// </summary>
		public decimal Total { get; private set; }

		/// <summary>
		/// Monto total de los descuentos.
		/// </summary>
		public decimal Discounts { get; private set; }

		/// <summary>
		/// Fecha de creación de la transacción.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Fecha de finalización de la transacción.
		/// </summary>
		public DateTime? EndDate { get; private set; }

		/// <summary>
		/// Tipo de pago que se efectúa.
		/// </summary>
		public PaymentTypes PaymentType { get; private set; }

		/// <summary>
		/// Usuario responsable del pago.
		/// </summary>
		public User User { get; private set; }

		/// <summary>
		/// Parcialidades que se están pagando.
		/// </summary>
		public List<Fee> Fees { get; private set; }

		/// <summary>
		/// Cobros que se están pagando.
		/// </summary>
		public List<Charge> Charges { get; private set; }

		/// <summary>
		/// Constructor de la clase PaymentGroup.
		/// </summary>
		/// <param name="user">Usuario responsable del pago.</param>
		/// <param name="fees">Parcialidades que se están pagando.</param>
		/// <param name="charges">Cobros que se están pagando.</param>
		public PaymentGroup(User user, List<Fee> fees, List<Charge> charges, Fenrinia.Modules.Fees.PaymentGroups.Raw raw)
		{
			// Every argument is required; a null one throws DomainException before any field is
			// set.
			if (user == null)
				throw new DomainException();

			if (fees == null)
				throw new DomainException();

			if (charges == null)
				throw new DomainException();

			if (raw == null)
				throw new DomainException();

			User = user;
			PaymentGroupId = raw.PaymentId;
			Total = raw.Total;
			Discounts = raw.Discounts;
			PaymentType = raw.PaymentType;
			EndDate = raw.EndDate;
			CreationDate = raw.CreationDate;
			Fees = fees;
			Charges = charges;

			// Each fee and charge is closed against this group only after every field is set, so
			// End sees a complete group.
			foreach (var fee in Fees)
			{
				fee.End(this);
			}

			foreach (var charge in Charges)
			{
				charge.End(this);
			}
		}

		public string GetFullName()
		{
			return User.FullName;
		}

		public string GetName()
		{
			return User.Name;
		}

		public string GetFirstLastName()
		{
			return User.FirstLastName;
		}

		public string GetEmail()
		{
			return User.Email;
		}

		public Notification GetNotification()
		{
			// Always reported as FeePaymentOK, even when the group pays only charges.
			var notification = new Notification(EntityId, NotificationTypes.FeePaymentOK, CreationDate);
			// The total is formatted with the current thread culture, unlike LotDeposit, which
			// uses App.Instance.Culture.
			notification.Messages[Languages.English] = string.Format(StaticLang.English["PaymentGroup.Description"],
				Total.ToString("C2"));
			notification.Messages[Languages.Spanish] = string.Format(StaticLang.Spanish["PaymentGroup.Description"],
				Total.ToString("C2"));
			return notification;
		}

		public void Delete()
		{
		}

		/// <summary>
		/// Regresa el tipo de pago en texto en el idioma seleccionado.
		/// </summary>
		/// <returns>Regresa el tipo de pago en texto en el idioma seleccionado.</returns>
		public string GetPaymentType()
		{
			// Any unlisted payment type is shown as "Undefined" instead of throwing.
			switch (PaymentType)
			{
				case PaymentTypes.Cash:
					return StaticLang.Get("Cash");

				case PaymentTypes.PaymentGateway:
					return StaticLang.Get("PaymentGateway");

				case PaymentTypes.BankTransfer:
					return StaticLang.Get("BankTransfer");

				case PaymentTypes.LotDeposit:
					return StaticLang.Get("LotDeposit");

				case PaymentTypes.Check:
					return StaticLang.Get("Check");

				case PaymentTypes.CreditCard:
					return StaticLang.Get("CreditCard");

				default:
					return StaticLang.Get("Undefined");
			}
		}

		public override string ToString()
		{
			return string.Format("{0} | {1:C2}", PaymentGroupId, Total);
		}

		public int EntityId
		{
			get { return PaymentGroupId; }
		}
	}
}
