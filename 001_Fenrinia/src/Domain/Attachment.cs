/*
 * Describes an uploaded file and the record it belongs to. The constructor copies the file data
 * and the ids of its possible owners, and a SetEntity overload then links the object to one owner
 * and appends it to that owner's Attachments list. GetExtension and GetContentType derive the file
 * suffix and MIME type from the Type enum alone. Both recognise the same ten file types and throw
 * DomainException for any other value.
 */
using System;
using Fenrinia.Core;
using P = Fenrinia.Modules.Attachments;

namespace Domain
{
    public class Attachment : IEntity
    {
        public int AttachmentId { get; private set; }
        public string Description { get; private set; }
        public string Code { get; private set; }
        public string Extension { get; private set; }
        public FileTypes Type { get; private set; }
        public decimal Size { get; private set; }
        public double? Width { get; private set; }
        public double? Height { get; private set; }
        public DateTime CreationDate { get; private set; }
        public bool Attached { get; private set; }
        public int SettlementId { get; private set; }
        public Settlement Settlement { get; private set; }
        /// <summary>
        /// Each owner is optional. The nullable id comes from the raw record, while the matching
        /// navigation property stays null until a SetEntity call fills it.
        /// </summary>
        public int? AdminMessageId { get; private set; }
        public AdminMessage AdminMessage { get; private set; }
        public int? NewId { get; private set; }
        public New New { get; private set; }
        public int? EventId { get; private set; }
        public Event Event { get; private set; }
        public int? RegulationId { get; private set; }
        public Regulation Regulation { get; private set; }
        public int? PollId { get; private set; }
        public Poll Poll { get; private set; }

        public int EntityId
        {
            get
            {
                return AttachmentId;
            }
        }

        public void Delete()
        {
        }

        /// <summary>
        /// Throws DomainException on a null raw. Extension, Size, Width, Height, Attached and
        /// SettlementId are left at their defaults here.
        /// </summary>
        public Attachment(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            AttachmentId = raw.AttachmentId;
            Description = raw.Description;
            Code = raw.Code;
            CreationDate = raw.CreationDate;
            Type = raw.Type;
            AdminMessageId = raw.AdminMessageId;
            NewId = raw.NewId;
            EventId = raw.EventId;
            RegulationId = raw.RegulationId;
            PollId = raw.PollId;
        }

        /// <summary>
        /// Derived from Type rather than from the stored Extension property; for example,
        /// FileTypes.JPG gives ".jpg".
        /// </summary>
        public string GetExtension()
        {
            switch (Type)
            {
                case FileTypes.BMP:
                    return ".bmp";
                case FileTypes.GIF:
                    return ".gif";
                case FileTypes.JPG:
                    return ".jpg";
                case FileTypes.PNG:
                    return ".png";
                case FileTypes.DOC:
                    return ".doc";
                case FileTypes.DOCX:
                    return ".docx";
                case FileTypes.XLS:
                    return ".xls";
                case FileTypes.XLSX:
                    return ".xlsx";
                case FileTypes.TXT:
                    return ".txt";
                case FileTypes.PDF:
                    return ".pdf";
                default:
                    throw new DomainException("BAD FILE TYPE");
            }
        }

        /// <summary>
        /// Follows GetExtension case by case, so a new file type needs adding to both switches for
        /// the two to agree. For example, FileTypes.XLSX gives the Office Open XML spreadsheet
        /// type.
        /// </summary>
        public string GetContentType()
        {
            switch (Type)
            {
                case FileTypes.BMP:
                    return "image/bmp";
                case FileTypes.GIF:
                    return "image/gif";
                case FileTypes.JPG:
                    return "image/jpeg";
                case FileTypes.PNG:
                    return "image/png";
                case FileTypes.DOC:
                    return "application/msword";
                case FileTypes.DOCX:
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case FileTypes.XLS:
                    return "application/vnd.ms-excel";
                case FileTypes.XLSX:
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case FileTypes.TXT:
                    return "text/plain";
                case FileTypes.PDF:
                    return "application/pdf";
                default:
                    throw new DomainException("BAD FILE TYPE");
            }
        }

        /// <summary>
        /// Each overload sets the navigation property and then adds this attachment to the owner's
        /// list, so that list must already exist. It does not change the matching owner id property
        /// and does not look for an earlier link, so calling it twice lists the attachment twice.
        /// </summary>
        public void SetEntity(AdminMessage adminMessage)
        {
            AdminMessage = adminMessage;
            AdminMessage.Attachments.Add(this);
        }

        public void SetEntity(New @new)
        {
            New = @new;
            New.Attachments.Add(this);
        }

        public void SetEntity(Event @event)
        {
            Event = @event;
            Event.Attachments.Add(this);
        }

        public void SetEntity(Regulation regulation)
        {
            Regulation = regulation;
            Regulation.Attachments.Add(this);
        }

        public void SetEntity(Poll poll)
        {
            Poll = poll;
            Poll.Attachments.Add(this);
        }
    }
}
