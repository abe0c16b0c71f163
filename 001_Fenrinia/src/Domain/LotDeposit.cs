using System;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// Domain entity for an approved deposit on a lot, built once from its raw record; no setter
	/// changes it after construction.
	/// </summary>
	public class LotDeposit : IEntity
	{
		/// <summary>
		/// Identificador en la aplicación móvil. Funciona como entero secuencial siendo la llave primaria junto con Id de la
		/// propiedad.
		/// </summary>
		public int LotDepositId { get; private set; }

		/// <summary>
		/// Monto referente al depósito.
		/// </summary>
		public decimal Amount { get; private set; }

		/// <summary>
		/// Fecha y hora de la creación del registro.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Fecha y hora de la transacción del depósito.
		/// </summary>
		public DateTime DepositDate { get; private set; }

		/// <summary>
		/// Nombre del archivo que respalda el depósito realizado.
		/// </summary>
		public string FileName { get; private set; }

		/// <summary>
		/// Tipo de depósito.
		/// </summary>
		public LotDepositTypes Type { get; private set; }

		/// <summary>
		/// Copies every field straight from the raw record with no null check, so a null raw throws
		/// NullReferenceException here.
		/// </summary>
		public LotDeposit(Fenrinia.Modules.Lots.Deposits.Raw raw)
		{
			LotDepositId = raw.LotDepositId;
			Amount = raw.Amount;
			CreationDate = raw.CreationDate;
			DepositDate = raw.DepositDate;
			FileName = raw.FileName;
			Type = raw.Type;
		}

		/// <summary>
		/// Regresa el tipo del depósito en texto.
		/// </summary>
		/// <returns>Nombre del tipo de depósito.</returns>
		public string GetTypeText()
		{
			// The enum member name is used as the translation key, so renaming a LotDepositTypes
			// member needs a matching key in StaticLang.
			return StaticLang.Get(Type.ToString());
		}

		/// <summary>
		/// Always typed LotDepositApproved and dated by CreationDate, not DepositDate.
		/// </summary>
		internal Notification GetNotification()
		{
			var notification = new Notification(EntityId, NotificationTypes.LotDepositApproved, CreationDate);
			// Both languages get the same text, formatted with the app-wide culture rather than
			// one culture per language; for example 1500 with a Mexican culture gives "$1,500.00"
			// in both.
			notification.Messages[Languages.English] = Amount.ToString("C2", App.Instance.Culture);
			notification.Messages[Languages.Spanish] = Amount.ToString("C2", App.Instance.Culture);
			return notification;
		}

		/// <summary>
		/// Elimina la entidad.
		/// </summary>
		public void Delete()
		{
		}

		/// <summary>
		/// The entity key is the deposit id alone.
		/// </summary>
		public int EntityId
		{
			get { return LotDepositId; }
		}
	}
}
