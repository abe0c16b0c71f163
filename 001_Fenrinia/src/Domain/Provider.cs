using System;
using System.Collections.Generic;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// Información relacionada al Provider al cual pertenece el usuario.
	/// </summary>
	public class Provider : IEntity
	{
		/// <summary>
		/// Identificador del Provider en la aplicación móvil.
		/// </summary>
		public int ProviderId { get; private set; }

		/// <summary>
		/// Nombre del Provider.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Correo electrónico del Provider.
		/// </summary>
		public string Email { get; private set; }

		/// <summary>
		/// Teléfono del Provider.
		/// </summary>
		public string Phone { get; private set; }

		/// <summary>
		/// Código de la imagen de Provider.
		/// </summary>
		public string Image { get; private set; }

		/// <summary>
		/// Identificador para saber si se mostrará el email.
		/// </summary>
		public bool ShowEmail { get; private set; }

		/// <summary>
		/// Identificador para saber si se mostrará el teléfono.
		/// </summary>
		public bool ShowPhone { get; private set; }

		/// <summary>
		/// Fecha de creación del Provider.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Lista de empleados del Provider.
		/// </summary>
		public List<ProviderEmployee> ProviderEmployees { get; private set; }

		/// <summary>
		/// Starts with an empty employee list; each ProviderEmployee adds itself to it when it is
		/// built.
		/// </summary>
		public Provider(Fenrinia.Modules.Providers.Raw raw)
		{
			// A null raw record throws DomainException.
			if (raw == null)
				throw new DomainException();

			ProviderId = raw.ProviderId;
			Name = raw.Name;
			Email = raw.Email;
			Phone = raw.Phone;
			// ShowEmail and ShowPhone are only stored here; whether to hide the email or phone is
			// left to whoever displays them.
			ShowEmail = raw.ShowEmail;
			ShowPhone = raw.ShowPhone;
			Image = raw.Image;
			CreationDate = raw.CreationDate;

			ProviderEmployees = new List<ProviderEmployee>();
		}

		public void Delete()
		{
		}

		public override string ToString()
		{
			return string.Format("{0} | {1}", ProviderId, Name);
		}

		public int EntityId
		{
			get { return ProviderId; }
		}
	}
}
