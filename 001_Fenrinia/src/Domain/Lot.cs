/*
 * Holds one lot of a settlement as state copied from a lot Raw record. After construction, the lot
 * balance is the only value that can change. The constructor throws DomainException when the
 * settlement or the record is null, then copies every field from the record and keeps the
 * settlement reference as given. RetrieveBalance subtracts from the balance and UpdateBalance
 * replaces it. GetAddress builds the street-and-number text that ToString also uses.
 */
using System;
using Fenrinia.Core;
using Fenrinia.Modules.Lots;

namespace Domain
{
    public class Lot
    {
        #region PROPERTIES

        public int LotId { get; private set; }

        public string Number { get; private set; }

        public int? LotNumber { get; private set; }

        public decimal? GroundArea { get; private set; }

        /// <summary>
        /// Seeded from the record's Balance field; after that only RetrieveBalance and
        /// UpdateBalance change it.
        /// </summary>
        public decimal LotBalance { get; private set; }

        public int? ModelId { get; private set; }

        public string ModelName { get; private set; }

        public string ModelShortDescription { get; private set; }

        public string ModelLongDescription { get; private set; }

        public decimal? ModelBuildingArea { get; private set; }

        public string ModelColor { get; private set; }

        public string ModelImageCode { get; private set; }

        public int? BlockId { get; private set; }

        public string BlockName { get; private set; }

        public int StreetId { get; private set; }

        public string StreetName { get; private set; }

        public DateTime CreationDate { get; private set; }

        public DateTime? SaleDate { get; private set; }

        public DateTime? DebtStartDate { get; private set; }

        public DateTime? LastPaymentDate { get; private set; }

        public DateTime? LastPayMonth { get; private set; }

        #endregion

        #region RELATIONS

        public Settlement Settlement { get; private set; }

        #endregion

        #region MODULE

        public Lot(Settlement settlement, Raw raw)
        {
            if (settlement == null)
            {
                throw new DomainException();
            }
            if (raw == null)
            {
                throw new DomainException();
            }

            Settlement = settlement;

            LotId = raw.LotId;
            BlockId = raw.BlockId;
            BlockName = raw.BlockName;
            CreationDate = raw.CreationDate;
            DebtStartDate = raw.DebtStartDate;
            GroundArea = raw.GroundArea;
            LotBalance = raw.Balance;
            LotNumber = raw.LotNumber;
            ModelBuildingArea = raw.ModelBuildingArea;
            ModelColor = raw.ModelColor;
            ModelId = raw.ModelId;
            ModelImageCode = raw.ModelImageCode;
            ModelLongDescription = raw.ModelLongDescription;
            ModelName = raw.ModelName;
            ModelShortDescription = raw.ModelShortDescription;
            Number = raw.Number;
            SaleDate = raw.SaleDate;
            StreetId = raw.StreetId;
            StreetName = raw.StreetName;
            LastPaymentDate = raw.LastPaymentDate;
            LastPayMonth = raw.LastPayMonth;
        }

        public string GetAddress()
        {
            // Concatenates street and number, e.g. StreetName "Oak" and Number "12" give "Oak
            // #12". A null part concatenates as empty text, so a missing number gives "Oak #".
            return StreetName + " #" + Number;
        }

        public void RetrieveBalance(decimal amount)
        {
            // Subtracts with no lower bound, so the balance can go negative: 100 minus 150 leaves
            // -50.
            LotBalance = LotBalance - amount;
            
        }

        public void UpdateBalance(decimal newBalance)
        {
            // Assigning an equal value would change nothing, so the guard only skips a redundant
            // write.
            if (newBalance != LotBalance)
            {
                LotBalance = newBalance;
            }
        }

        public override string ToString()
        {
            return $"LotId: {LotId} | Address: {GetAddress()}";
        }

        #endregion
    }
}
