/*
 * Carries the payments part of an app sync: the lot balance plus lists of periods, payment groups,
 * charge categories, fees, charges, reservations and lot deposits. When cooked, charges need their
 * categories and look up periods, fees look up periods, and payment groups look up charges and
 * fees, so the list order is not the cook order.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.Charges;
    using Modules.Charges.Categories;
    using Modules.EventAreas.Reservations;
    using Modules.Fees;
    using Modules.Fees.PaymentGroups;
    using Modules.Lots.Deposits;
    using Modules.Lots.Deposits.Requests;
    using Modules.Periods;

    public class PaymentsOutput
    {
        /// <summary>
        /// A plain decimal beside the lists, so it defaults to zero when the sync does not set it.
        /// </summary>
        public decimal LotBalance;

        public List<Modules.Periods.Raw> Periods = new List<Modules.Periods.Raw>();

        public List<Modules.Fees.PaymentGroups.Raw> PaymentGroups = new List<Modules.Fees.PaymentGroups.Raw>();

        public List<Modules.Charges.Categories.Raw> ChargeCategories = new List<Modules.Charges.Categories.Raw>();

        public List<Modules.Fees.Raw> Fees = new List<Modules.Fees.Raw>();

        public List<Modules.Charges.Raw> Charges = new List<Modules.Charges.Raw>();

        public List<Modules.EventAreas.Reservations.Raw> EventAreaReservations = new List<Modules.EventAreas.Reservations.Raw>();

        public List<Modules.Lots.Deposits.Requests.Raw> LotDepositRequests = new List<Modules.Lots.Deposits.Requests.Raw>();

        public List<Modules.Lots.Deposits.Raw> LotDeposits = new List<Modules.Lots.Deposits.Raw>();
    }
}
