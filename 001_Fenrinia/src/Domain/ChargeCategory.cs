/*
 * Names a category of charges and collects the Charge objects that register themselves in it on
 * construction. Update refreshes only Title and Type.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using P = Fenrinia.Modules.Charges.Categories;

namespace Domain
{
    public class ChargeCategory : IEntity
    {
        #region Propiedades
        public int ChargeCategoryId { get; private set; }
        public string Title { get; private set; }
        public DateTime CreationDate { get; private set; }
        public ChargeCategoryType Type { get; private set; }
        public List<Charge> Charges { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws DomainException on a null raw. The empty list lets Charge constructors add to it.
        /// </summary>
        public ChargeCategory(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            ChargeCategoryId = raw.ChargeCategoryId;
            Title = raw.Title;
            Type = raw.Type;
            CreationDate = raw.CreationDate;
            Charges = new List<Charge>();
        }
        #endregion

        #region Update
        /// <summary>
        /// The raw is not null-checked. CreationDate and the Charges list stay as they were.
        /// </summary>
        internal void Update(P.Raw raw)
        {
            Title = raw.Title;
            Type = raw.Type;
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        public int EntityId
        {
            get
            {
                return ChargeCategoryId;
            }
        }

        /// <summary>
        /// Shows the id, the title and how many charges are currently linked.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} | {1} | {2}", ChargeCategoryId, Title, Charges.Count);
        }
    }
}
