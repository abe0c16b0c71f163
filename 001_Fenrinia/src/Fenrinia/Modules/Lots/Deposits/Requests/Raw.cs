/*
 * Keeps lot deposit requests in the data bag in step with their records: a known request is
 * updated from the record, and an unknown one is built and added. Unlike the other records that
 * update in place, a notification is added in both cases, so each change of a request is
 * announced.
 */
namespace Fenrinia.Modules.Lots.Deposits.Requests
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Deposit request; Cook updates a known one or adds a new one, and either way raises the
    /// notification of its status.
    /// </summary>
    public class Raw : IRaw
    {
        public int LotDepositRequestId { get; set; }
        public decimal Amount { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? ReviewDate { get; set; }
        public DateTime? DepositDate { get; set; }
        public string FileName { get; set; }
        public string Comment { get; set; }
        public LotDepositRequestStatusTypes Status { get; set; }
        public LotDepositRequestTypes Type { get; set; }

        public void Cook()
        {
            // Throws DomainException when no data bag is loaded.
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var request = App.Instance.DataBag.LotDepositRequests.GetById(LotDepositRequestId);

            if (request != null)
            {
                request.Update(this);
            }
            else
            {
                request = new LotDepositRequest(this);

                App.Instance.DataBag.LotDepositRequests.Add(request);
            }

            // Runs after both branches, so cooking the same record twice adds two notifications.
            App.Instance.DataBag.Notifications.Add(request.GetNotification());
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw LotDepositRequest;

        public void Cook()
        {
            LotDepositRequest.Cook();
        }
    }
}
