using System.Collections.Generic;
using Domain;

namespace Fenrinia.Modules.Payments
{
    /// <summary>
    /// Body sent to pay fees and charges; the answer carries the token the card gateway charges.
    /// </summary>
    public class PostPaymentModel
    {
        public List<PostPaymentItem> Items { get; set; }
    }

    public class PostPaymentItem
    {
        public int Id { get; set; }

        public PaymentItemType Type { get; set; }
    }

    public class OutputPaymentModel
    {
        public string Token { get; set; }
    }

    public class ChargePaymentOutput
    {
        public string Token { get; set; }
    }
}
