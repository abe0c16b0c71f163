using System;

namespace Domain
{
	/// <summary>
	/// An employee of a provider, which may be linked to an app user whose details then take
	/// priority.
	/// </summary>
	public class ProviderEmployee : IEntity
	{
		/// <summary>
		/// Identificador del empleado del proveedor.
		/// </summary>
		public int ProviderEmployeeId { get; private set; }

		/// <summary>
		/// Nombre del empleado.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Correo electrónico del empleado.
		/// </summary>
		public string Email { get; private set; }

		/// <summary>
		/// Teléfono del empleado.
		/// </summary>
		public string Phone { get; private set; }

		/// <summary>
		/// Código de la imagen del empleado.
		/// </summary>
		public string Image { get; private set; }

		/// <summary>
		/// Tipo de empleado.
		/// </summary>
		public ProviderEmployeeKinds Kind { get; private set; }

		/// <summary>
		/// Fecha y hora de creación del registro.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Proveedor asociado al empleado.
		/// </summary>
		public Provider Provider { get; private set; }

        public User User { get; private set; }

		/// <summary>
		/// Constructor de la clase ProviderEmployee.
		/// </summary>
		public ProviderEmployee(Provider provider, User user, Fenrinia.Modules.Providers.Employees.Raw raw)
		{
			// A provider is required; a null user is allowed and makes the getters fall back to
			// the stored fields.
			if (raw == null)
				throw new DomainException();

			if (provider == null)
				throw new DomainException();

            Provider = provider;
            User = user;
			ProviderEmployeeId = raw.ProviderEmployeeId;
			Name = raw.Name;
			Email = raw.Email;
			Phone = raw.Phone;
			Image = raw.Image;
			Kind = raw.Kind;
			CreationDate = raw.CreationDate;
		    // Joins the provider's employee list once every field is set, so that list never holds
		    // a partly built employee.
		    Provider.ProviderEmployees.Add(this);
		}

		public void Delete()
		{
		}

	    /// <summary>
	    /// When a user is linked, the user's live contact data wins over the copy stored on the
	    /// employee.
	    /// </summary>
	    public string GetEmail()
	    {
	        if (User == null)
	        {
	            return Email;
	        }
	        return User.Email;
	    }

        public string GetName()
        {
            if (User == null)
            {
                return Name;
            }
            return User.FullName;
        }

        public string GetPhone()
        {
            if (User == null)
            {
                return Phone;
            }
            // With a linked user, only the mobile phone is shown.
            return User.MobilePhone;
        }

	    public override string ToString()
		{
            return string.Format("{0} | {1}", ProviderEmployeeId, GetName());
		}

		public int EntityId
		{
			get { return ProviderEmployeeId; }
		}
	}
}
