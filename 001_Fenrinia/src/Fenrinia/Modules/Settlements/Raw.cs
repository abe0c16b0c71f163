/*
 * A flat record carrying settlement, business and tenant fields together, each group under its own
 * name prefix. Cook does no mapping into domain objects. It only checks that App.Instance.DataBag
 * exists and throws DomainException otherwise.
 */
using Fenrinia.Core;

namespace Fenrinia.Modules.Settlements
{
    public class Raw
    {
        public int SettlementId { get; set; }

        public string SettlementAlias { get; set; }

        public string SettlementDescription { get; set; }

        public string SettlementFacebook { get; set; }

        public string SettlementLocation { get; set; }

        public string SettlementName { get; set; }

        public string SettlementPhone { get; set; }

        public string SettlementRFC { get; set; }

        public int SettlementSuggestionFolio { get; set; }

        public bool SettlementSuggestionsModule { get; set; }

        public int SettlementTimeZoneOffset { get; set; }

        public int SettlementTimeZoneId { get; set; }

        public string SettlementTwitter { get; set; }

        public bool SettlementWarrantiesModule { get; set; }

        public string SettlementWebsite { get; set; }

        public string SettlementZipCode { get; set; }

        public string SettlementImageCode { get; set; }

        public string SettlementCheckOutMessage { get; set; }

        public bool SettlementShowResponsibleContactInfo { get; set; }

        public bool SettlementHasPaymentGateway { get; set; }

        // BUSINESS

        public int BusinessId { get; set; }

        /// <summary>
        /// From here on the record carries business fields, and from TenantId on tenant fields, all
        /// beside the settlement fields in the same flat object.
        /// </summary>
        public string BusinessAddress { get; set; }

        public string BusinessBanner { get; set; }

        public string BusinessDescription { get; set; }

        public string BusinessImageCode { get; set; }

        public string BusinessInvitationBanner { get; set; }

        public string BusinessName { get; set; }

        public string BusinessPhone { get; set; }

        public string BusinessRegisteredName { get; set; }

        public string BusinessRFC { get; set; }

        public string BusinessWebsite { get; set; }

        // TENANT

        public int TenantId { get; set; }

        public string TenantName { get; set; }

        public string TenantPlatformLink { get; set; }

        public string TenantImageFolder { get; set; }

        public string TenantLogo { get; set; }

        public string TenantTicketLogo { get; set; }

        public string TenantColor { get; set; }

        public void Cook()
        {
            // This presence check is the whole of Cook; no field of this record is read or stored,
            // so whatever consumes the values has to read them from the record directly.
            if (App.Instance.DataBag == null)
            {
                throw new Domain.DomainException();
            }
        }
    }
}
