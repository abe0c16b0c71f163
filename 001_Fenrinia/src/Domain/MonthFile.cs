/*
 * Holds the metadata of a file stored for a month, copied field by field from a raw record. Unlike
 * most entities here, its properties have public setters.
 */
using System;
using P = Fenrinia.Modules.BalanceEntries.MonthFiles;

namespace Domain
{
    public class MonthFile : IEntity
    {
        public int MonthFileId { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public DateTime Date { get; set; }
        public FileTypes Type { get; set; }

        public int EntityId
        {
            get
            {
                return MonthFileId;
            }
        }

        public void Delete()
        {
        }

        /// <summary>
        /// Throws DomainException on a null raw.
        /// </summary>
        public MonthFile(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            MonthFileId = raw.MonthFileId;
            Description = raw.Description;
            Code = raw.Code;
            Date = raw.Date;
            Type = raw.Type;
        }
    }
}
