namespace Fenrinia.Modules.Polls
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Poll with its questions and options. A poll has no Update, so a known poll is replaced by
    /// the new record (an answer brings back its new counts); a new one raises a notification.
    /// </summary>
    public class Raw : IRaw
    {
        public int PollId { get; set; }
        public string Title { get; set; }
        public int Members { get; set; }
        public int Questions { get; set; }
        public int Answers { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? ResponseDate { get; set; }
        public IEnumerable<Questions.Raw> PollQuestions { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var poll = new Poll(this);

            var known = App.Instance.DataBag.Polls.GetById(PollId);

            if (known != null)
            {
                App.Instance.DataBag.Polls[App.Instance.DataBag.Polls.IndexOf(known)] = poll;

                return;
            }

            App.Instance.DataBag.Polls.Add(poll);

            App.Instance.DataBag.Notifications.Add(poll.GetNotification(NotificationTypes.PollCreated));
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw Poll;

        public void Cook()
        {
            Poll.Cook();
        }
    }

    /// <summary>
    /// Body sent to answer a poll: one option for each question.
    /// </summary>
    public class PostModel
    {
        public int PollId { get; set; }

        public List<PostItemModel> Responses { get; set; }
    }

    public class PostItemModel
    {
        public int PollOptionId { get; set; }

        public int PollQuestionId { get; set; }
    }
}
