/*
 * Holds a lot as received with a session: its identity, areas, balance, model, block, street and
 * key dates. It has no behavior and does not implement IRaw.
 */
using System;

namespace Fenrinia.Modules.Lots
{
    /// <summary>
    /// Lot record of a session's data; Settlement builds the Lot from it, so it has no Cook.
    /// </summary>
    public class Raw
    {
        public int LotId { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Number is text while LotNumber is a nullable integer; both are kept as received.
        /// </summary>
        public int? LotNumber { get; set; }
        public decimal? GroundArea { get; set; }
        /// <summary>
        /// Unlike the optional figures around it, Balance always holds a value, zero by default.
        /// </summary>
        public decimal Balance { get; set; }
        public int? ModelId { get; set; }
        public string ModelName { get; set; }
        public string ModelShortDescription { get; set; }
        public string ModelLongDescription { get; set; }
        public string ModelColor { get; set; }
        public string ModelImageCode { get; set; }
        public decimal? ModelBuildingArea { get; set; }
        public int? BlockId { get; set; }
        public string BlockName { get; set; }
        public int StreetId { get; set; }
        public string StreetName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? SaleDate { get; set; }
        public DateTime? DebtStartDate { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public DateTime? LastPayMonth { get; set; }
    }
}
