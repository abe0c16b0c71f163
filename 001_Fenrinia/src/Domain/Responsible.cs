using System;

namespace Domain
{
	/// <summary>
	/// Contiene los datos de la persona responsable de una vivienda.
	/// </summary>
	public class Responsible : IEntity
	{
		/// <summary>
		/// Identificador del responsable en la aplicación móvil.
		/// </summary>
		public int ResponsibleId { get; private set; }

		/// <summary>
		/// Nombre del responsable.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Primer apellido del responsable.
		/// </summary>
		public string FirstLastName { get; private set; }

		/// <summary>
		/// Segundo apellido del responsable.
		/// </summary>
		public string SecondLastName { get; private set; }

		/// <summary>
		/// Email del responsable.
		/// </summary>
		public string Email { get; private set; }

		/// <summary>
		/// Teléfono móvil del responsable.
		/// </summary>
		public string MobilePhone { get; private set; }

		/// <summary>
		/// Teléfono local del responsable.
		/// </summary>
		public string LocalPhone { get; private set; }

		/// <summary>
		/// Código de la imagen que se toma como base para obtenerla.
		/// </summary>
		public string ImageCode { get; private set; }

		/// <summary>
		/// Rol que tiene el responsable con la vivienda.
		/// </summary>
		public string Role { get; private set; }

		/// <summary>
		/// Null parts become empty, so a missing second surname leaves a trailing space, for
		/// example "Ana López ".
		/// </summary>
		public string FullName
		{
			get { return Name + " " + FirstLastName + " " + SecondLastName; }
		}

		public ResponsibleTypes Type { get; private set; }

		public ResponsibleKinds Kind { get; private set; }

		/// <summary>
		/// Contact data for the person responsible for a home; a null raw record throws
		/// DomainException.
		/// </summary>
		public Responsible(Fenrinia.Modules.Responsible.Raw raw)
		{
			if (raw == null)
				throw new DomainException();

			ResponsibleId = raw.ResponsibleId;
			Email = raw.Email;
			Name = raw.Name;
			FirstLastName = raw.FirstLastName;
			SecondLastName = raw.SecondLastName;
			// Blank or whitespace-only phones are stored as empty strings, so callers never get
			// null here.
			MobilePhone = string.IsNullOrWhiteSpace(raw.MobilePhone) ? string.Empty : raw.MobilePhone;
			LocalPhone = string.IsNullOrWhiteSpace(raw.LocalPhone) ? string.Empty : raw.LocalPhone;
			// The raw Image field is stored as ImageCode.
			ImageCode = raw.Image;
			Role = raw.Role;
			Kind = raw.Kind;
			Type = raw.Type;
		}

		public void Delete()
		{
		}

		public override string ToString()
		{
			return string.Format("{0} | {1}", ResponsibleId, Email);
		}


		public int EntityId
		{
			get { return ResponsibleId; }
		}
	}
}
