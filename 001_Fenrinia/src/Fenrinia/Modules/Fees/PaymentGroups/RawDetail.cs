/*
 * One payment line. A Charge type selects a charge by Id, and any other type selects a fee.
 */
using System;
using Fenrinia.Core;


namespace Fenrinia.Modules.Fees.PaymentGroups
{
    using Domain;

    public class RawDetail
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public decimal Discount { get; set; }

        public PaymentDetailTypes Type { get; set; }
    }
}
