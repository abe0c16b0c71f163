/*
 * Adds approved lot deposits to the data bag and announces each new one. A deposit already present
 * is skipped entirely, even if its fields differ. NotificationRaw also carries the lot's balance
 * after the deposit.
 */
namespace Fenrinia.Modules.Lots.Deposits
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Approved deposit; Cook adds a new one with a notification and leaves a known one as it is.
    /// </summary>
    public class Raw : IRaw
    {
        public int LotDepositId { get; set; }
        public decimal Amount { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime DepositDate { get; set; }
        public string FileName { get; set; }
        public LotDepositTypes Type { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.LotDeposits.GetById(LotDepositId) != null)
            {
                return;
            }

            var deposit = new LotDeposit(this);

            App.Instance.DataBag.LotDeposits.Add(deposit);

            App.Instance.DataBag.Notifications.Add(deposit.GetNotification());
        }
    }

    public class NotificationRaw : IRaw
    {
        public decimal LotBalance;

        public Raw LotDeposit;

        /// <summary>
        /// The deposit is cooked first, then the settlement's lot takes the balance sent with it;
        /// the balance is applied even when the deposit was already known.
        /// </summary>
        public void Cook()
        {
            LotDeposit.Cook();

            App.Instance.Settlement.Lot.UpdateBalance(LotBalance);
        }
    }
}
