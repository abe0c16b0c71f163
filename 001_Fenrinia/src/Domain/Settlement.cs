namespace Domain
{
	/// <summary>
	/// Settings of the current community, its company and its tenant, plus the resident's lot.
	/// </summary>
	public class Settlement
	{
		/// <summary>
		/// Id del Settlement en la aplicación Provider.
		/// </summary>
		public int SettlementId { get; private set; }

		/// <summary>
		/// Nombre del Settlement.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Alias del Settlement.
		/// </summary>
		public string Alias { get; private set; }

		/// <summary>
		/// Descripción del Settlement.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Código postal del Settlement.
		/// </summary>
		public string ZipCode { get; private set; }

		/// <summary>
		/// RFC del Settlement.
		/// </summary>
		public string RFC { get; private set; }

		/// <summary>
		/// Sitio web del Settlement.
		/// </summary>
		public string Website { get; private set; }

		/// <summary>
		/// Página de Facebook del Settlement.
		/// </summary>
		public string Facebook { get; private set; }

		/// <summary>
		/// Página de Twitter del Settlement.
		/// </summary>
		public string Twitter { get; private set; }

		/// <summary>
		/// Teléfono del Settlement.
		/// </summary>
		public string Phone { get; private set; }

		/// <summary>
		/// Ubicación del Settlement.
		/// </summary>
		public string Location { get; private set; }

		/// <summary>
		/// Hora GTM en que se encuentra el Settlement.
		/// </summary>
		public int TimeZoneOffset { get; set; }

		/// <summary>
		/// Identificador de la zona horaria en que se encuentra el Settlement.
		/// </summary>
		public int TimeZoneId { get; private set; }

		/// <summary>
		/// Código de la imagen que se toma como base para obtener el Logo del Settlement.
		/// </summary>
		public string ImageCode { get; private set; }

		/// <summary>
		/// Prefijo para un folio de Suggestion.
		/// </summary>
		public int SuggestionFolio { get; private set; }

		/// <summary>
		/// Si el Settlement tiene el módulo de garantías activado.
		/// </summary>
		public bool WarrantiesModule { get; private set; }

		/// <summary>
		/// Si el Settlement tiene Suggestions activadas.
		/// </summary>
		public bool SuggestionsModule { get; private set; }

		/// <summary>
		/// Meses promocionales con los que cuenta el Settlement.
		/// </summary>
		public int? SettlementPromotionalMonths { get; set; }

		/// <summary>
		/// Si el Settlement cuenta con pasarela de pago.
		/// </summary>
		public bool SettlementHasPaymentGateway { get; set; }

		/// <summary>
		/// Si se deben mostrar los datos de contacto del Settlement.
		/// </summary>
		public bool SettlementShowResponsibleContactInfo { get; set; }

		/// <summary>
		/// Si el Settlement tiene mapa.
		/// </summary>
		public bool SettlementHasMap { get; set; }

		/// <summary>
		/// Si el Settlement tiene zonas.
		/// </summary>
		public bool SettlementHasZones { get; set; }

		/// <summary>
		/// Si el Settlement tiene tipos de vivienda.
		/// </summary>
		public bool SettlementHasModels { get; set; }

		/// <summary>
		/// Si el Settlement tiene manzanas.
		/// </summary>
		public bool SettlementHasBlocks { get; set; }

		/// <summary>
		/// Si el Settlement tiene sistema de acceso.
		/// </summary>
		public bool SettlementHasAccessSystem { get; set; }

		/// <summary>
		/// Si el Settlement cuenta con Cargos extraordinarios.
		/// </summary>
		public bool SettlementHasCharges { get; set; }

		/// <summary>
		/// Altura del mapa en pixeles.
		/// </summary>
		public int? SettlementMapHeigth { get; set; }

		/// <summary>
		/// Ancho del mapa en pixeles.
		/// </summary>
		public int? SettlementMapWidth { get; set; }

		/// <summary>
		/// Identificador de la empresa a la que pertenece el Settlement.
		/// </summary>
		public int BusinessId { get; private set; }

		/// <summary>
		/// Nombre de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessName { get; private set; }

		/// <summary>
		/// Razón social de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessRegisteredName { get; private set; }

		/// <summary>
		/// Descripción de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessDescription { get; private set; }

		/// <summary>
		/// RFC de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessRFC { get; private set; }

		/// <summary>
		/// Sitio web de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessWebsite { get; private set; }

		/// <summary>
		/// Teléfono de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessPhone { get; private set; }

		/// <summary>
		/// Dirección de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessAddress { get; private set; }

		/// <summary>
		/// Código del banner de la Company.
		/// </summary>
		public string BusinessBanner { get; private set; }

		/// <summary>
		/// Código de la imagen del banner de la pantalla de invitación.
		/// </summary>
		public string BusinessInvitationBanner { get; private set; }

		/// <summary>
		/// Código de la imagen del logo de la empresa a la que pertenece el Settlement.
		/// </summary>
		public string BusinessImageCode { get; private set; }

		/// <summary>
		/// Identificador en la aplicación móvil del tenant.
		/// </summary>
		public int TenantId { get; private set; }

		/// <summary>
		/// Nombre del tenant en la aplicación móvil.
		/// </summary>
		public string TenantName { get; private set; }

		/// <summary>
		/// Enlace para ingresar a la versión web del tenant.
		/// </summary>
		public string TenantPlatformLink { get; private set; }

		/// <summary>
		/// Código de la imagen del tenant.
		/// </summary>
		public string TenantImageFolder { get; private set; }

		/// <summary>
		/// Código de las imágenes del logo y la leyenda del tenant.
		/// </summary>
		public string TenantLogo { get; private set; }

		/// <summary>
		/// Código de las imágenes del logo y la leyenda del tenant para el ticket.
		/// </summary>
		public string TenantTicketLogo { get; private set; }

		/// <summary>
		/// Color característico asignado al tenant.
		/// </summary>
		public string TenantColor { get; private set; }

		/// <summary>
		/// Mensaje del último checkout del Settlement.
		/// </summary>
		public string SettlementCheckOutMessage { get; private set; }

		/// <summary>
		/// Lote del Settlement.
		/// </summary>
		public Lot Lot { get; private set; }

		/// <summary>
		/// Constructor de la clase Settlement.
		/// </summary>
		public Settlement(Fenrinia.Modules.Settlements.Raw raw, Fenrinia.Modules.Lots.Raw rawLot)
		{
			// Both raw records are required; a null one throws DomainException.
			if (raw == null)
				throw new DomainException();

			if (rawLot == null)
				throw new DomainException();

			// The raw fields carry Settlement prefixes that are dropped here; the name, alias and
			// other basic fields get short property names.
			SettlementId = raw.SettlementId;
			Name = raw.SettlementName;
			Alias = raw.SettlementAlias;
			Description = raw.SettlementDescription;
			Location = raw.SettlementLocation;
			RFC = raw.SettlementRFC;
			Phone = raw.SettlementPhone;
			ZipCode = raw.SettlementZipCode;
			ImageCode = raw.SettlementImageCode;
			Website = raw.SettlementWebsite;
			Facebook = raw.SettlementFacebook;
			Twitter = raw.SettlementTwitter;
			// TimeZoneOffset can be changed later through its public setter; TimeZoneId cannot.
			TimeZoneOffset = raw.SettlementTimeZoneOffset;
			TimeZoneId = raw.SettlementTimeZoneId;
			// SuggestionFolio is copied as an int, although its comment calls it a prefix.
			SuggestionFolio = raw.SettlementSuggestionFolio;
			WarrantiesModule = raw.SettlementWarrantiesModule;
			SuggestionsModule = raw.SettlementSuggestionsModule;
			SettlementCheckOutMessage = raw.SettlementCheckOutMessage;
			// Several feature flags have public setters but only two are set from the raw record.
			SettlementShowResponsibleContactInfo = raw.SettlementShowResponsibleContactInfo;
			// The rest, including map, zones, models, blocks, access system, charges, map size and
			// promotional months, keep their defaults (false or null) until set from outside.
			SettlementHasPaymentGateway = raw.SettlementHasPaymentGateway;
			BusinessId = raw.BusinessId;
			BusinessAddress = raw.BusinessAddress;
			BusinessBanner = raw.BusinessBanner;
			BusinessDescription = raw.BusinessDescription;
			BusinessImageCode = raw.BusinessImageCode;
			BusinessInvitationBanner = raw.BusinessInvitationBanner;
			BusinessName = raw.BusinessName;
			BusinessPhone = raw.BusinessPhone;
			BusinessRegisteredName = raw.BusinessRegisteredName;
			BusinessRFC = raw.BusinessRFC;
			BusinessWebsite = raw.BusinessWebsite;
			TenantId = raw.TenantId;
			TenantName = raw.TenantName;
			TenantPlatformLink = raw.TenantPlatformLink;
			TenantImageFolder = raw.TenantImageFolder;
			TenantLogo = raw.TenantLogo;
			TenantTicketLogo = raw.TenantTicketLogo;
			TenantColor = raw.TenantColor;
			// The lot is built last and gets this fully filled settlement, so Lot can read any of
			// its fields.
			Lot = new Lot(this, rawLot);
		}

		/// <summary>
		/// Convierte la información de la clase a texto.
		/// </summary>
		/// <returns>Texto con la información de la clase.</returns>
		public override string ToString()
		{
			return string.Format("{0} | {1}", SettlementId, Name);
		}
	}
}
