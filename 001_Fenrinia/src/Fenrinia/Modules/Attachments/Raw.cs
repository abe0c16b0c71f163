/*
 * Builds an Attachment from API data, adds it to the DataBag, then links it to the entities named
 * by its optional ids. Those can be an admin message, a news item, an event, a regulation or a
 * poll. Each link looks the entity up by id in the DataBag, so those entities must be cooked
 * before attachments. Unlike most cook methods here, Cook reads App.Instance.DataBag without
 * checking it first, so it must run only once the DataBag exists.
 */
namespace Fenrinia.Modules.Attachments
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int AttachmentId { get; set; }

        public string Description { get; set; }

        public string Code { get; set; }

        public string Extension { get; set; }

        public FileTypes Type { get; set; }

        public decimal Size { get; set; }

        public double? Width { get; set; }

        public double? Height { get; set; }

        public DateTime CreationDate { get; set; }

        public bool Attached { get; set; }

        public int SettlementId { get; set; }

        /// <summary>
        /// This and the four nullable ids below each select an entity for Cook to link; a null id
        /// means no link of that kind.
        /// </summary>
        public int? AdminMessageId { get; set; }

        public int? NewId { get; set; }

        public int? EventId { get; set; }

        public int? RegulationId { get; set; }

        public int? PollId { get; set; }

        public void Cook()
        {
            // The Attachment is added before any linking, and the checks below read the ids from
            // the built attachment rather than from this raw object.
            var attachment = new Attachment(this);

            App.Instance.DataBag.Attachments.Add(attachment);

            // The five checks are independent, so when several ids are set, SetEntity is called
            // once for each, in this order, with whatever the lookup returned.
            if (attachment.AdminMessageId != null)
            {
                var adminMessage = App.Instance.DataBag.AdminMessages.GetById(attachment.AdminMessageId.Value);

                attachment.SetEntity(adminMessage);
            }

            if (attachment.NewId != null)
            {
                var @new = App.Instance.DataBag.News.GetById(attachment.NewId.Value);

                attachment.SetEntity(@new);
            }

            if (attachment.EventId != null)
            {
                var @event = App.Instance.DataBag.Events.GetById(attachment.EventId.Value);

                attachment.SetEntity(@event);
            }

            if (attachment.RegulationId != null)
            {
                var regulation = App.Instance.DataBag.Regulations.GetById(attachment.RegulationId.Value);

                attachment.SetEntity(regulation);
            }

            if (attachment.PollId != null)
            {
                var poll = App.Instance.DataBag.Polls.GetById(attachment.PollId.Value);

                attachment.SetEntity(poll);
            }
        }
    }
}
