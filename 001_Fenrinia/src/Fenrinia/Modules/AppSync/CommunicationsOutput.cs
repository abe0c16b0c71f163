/*
 * Carries the communications part of an app sync: news, regulations, events, polls and
 * attachments. Admin messages travel in SettlementOutput instead. Attachments.Raw.Cook looks up
 * news, events, regulations and polls by id, so those are cooked before attachments.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.AdminMessages;
    using Modules.Attachments;
    using Modules.Events;
    using Modules.News;
    using Modules.Polls;
    using Modules.Regulations;

    public class CommunicationsOutput
    {
        /// <summary>
        /// Each of the five lists ends up empty but not null, so callers can add to or iterate them
        /// without checks.
        /// </summary>
        public CommunicationsOutput()
        {
            News = new List<Modules.News.Raw>();
            Regulations = new List<Modules.Regulations.Raw>();
            Events = new List<Modules.Events.Raw>();
            Polls = new List<Modules.Polls.Raw>();
            Attachments = new List<Modules.Attachments.Raw>();
        }

        public List<Modules.News.Raw> News = new List<Modules.News.Raw>();

        public List<Modules.Regulations.Raw> Regulations = new List<Modules.Regulations.Raw>();

        public List<Modules.Events.Raw> Events = new List<Modules.Events.Raw>();

        public List<Modules.Polls.Raw> Polls = new List<Modules.Polls.Raw>();

        public List<Modules.Attachments.Raw> Attachments = new List<Modules.Attachments.Raw>();
    }
}
