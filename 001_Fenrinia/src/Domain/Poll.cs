/*
 * Builds a poll as an object graph from one raw record. Poll's constructor creates a PollQuestion
 * for each raw question and a PollOption for each raw option, and each child links itself upward.
 * Every option is listed both under its question and directly on the poll, so Poll.PollOptions
 * holds the options of all questions together. Counts, dates and vote figures are copied as given
 * rather than computed.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using P = Fenrinia.Modules.Polls;

namespace Domain
{
    public class Poll : IEntity
    {
        #region Propiedades
        public int PollId { get; private set; }
        public string Title { get; private set; }
        public int Members { get; private set; }
        public int Questions { get; private set; }
        public int Answers { get; private set; }
        public DateTime CreationDate { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public DateTime? ResponseDate { get; private set; }
        public List<PollOption> PollOptions { get; private set; }
        public List<PollQuestion> PollQuestions { get; private set; }
        public List<Attachment> Attachments { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// raw and its question and option collections are read without null checks.
        /// </summary>
        public Poll(P.Raw raw)
        {
            PollId = raw.PollId;
            Title = raw.Title;
            Members = raw.Members;
            Questions = raw.Questions;
            Answers = raw.Answers;
            CreationDate = raw.CreationDate;
            StartDate = raw.StartDate;
            ResponseDate = raw.ResponseDate;
            EndDate = raw.EndDate;
            // These lists must exist before the loop, because the PollQuestion and PollOption
            // constructors add to them.
            PollOptions = new List<PollOption>();
            PollQuestions = new List<PollQuestion>();
            foreach (var p in raw.PollQuestions)
            {
                var pollQuestion = new PollQuestion(this, p);
                foreach (var pp in p.PollOptions)
                {
                    // The new object is not kept here, because its constructor links it into both
                    // lists. Example: two questions with three options each give 2 PollQuestions
                    // entries and 6 PollOptions entries.
                    new PollOption(pollQuestion, pp);
                }
            }
        }
        #endregion

        #region Notification
        /// <summary>
        /// Both language messages carry the untranslated Title and are dated by CreationDate.
        /// </summary>
        public Notification GetNotification(NotificationTypes type)
        {
            return new Notification(EntityId, type, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = Title,
                    [Languages.Spanish] = Title
                }
            };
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
                return PollId;
            }
        }
    }

    public class PollQuestion : IEntity
    {
        #region Propiedades
        public int PollQuestionId { get; private set; }
        public string Text { get; private set; }
        public int PollId { get; private set; }

        public Poll Poll { get; private set; }
        public List<PollOption> PollOptions { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Adds itself to poll.PollQuestions, so the poll's list must already exist. PollId is
        /// taken from raw, not from the poll object.
        /// </summary>
        public PollQuestion(Poll poll, P.Questions.Raw raw)
        {
            Poll = poll;
            PollQuestionId = raw.PollQuestionId;
            Text = raw.Text;
            PollId = raw.PollId;
            PollOptions = new List<PollOption>();
            Poll.PollQuestions.Add(this);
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
                return PollQuestionId;
            }
        }
    }

    public class PollOption : IEntity
    {
        #region Propiedades
        public int PollOptionId { get; private set; }
        public string Text { get; private set; }
        public bool IsAnswer { get; private set; }
        /// <summary>
        /// VotesTotal and VotesPercentage have public setters, so unlike the other option fields
        /// they can be changed after loading.
        /// </summary>
        public int VotesTotal { get; set; }
        public decimal VotesPercentage { get; set; }

        public Poll Poll { get; private set; }
        public PollQuestion PollQuestion { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Throws DomainException when the question is null or not linked to a poll. It then adds
        /// itself to both the question's and the poll's option lists.
        /// </summary>
        public PollOption(PollQuestion pollQuestion, P.Options.Raw raw)
        {
            PollQuestion = pollQuestion ?? throw new DomainException();
            Poll = PollQuestion.Poll ?? throw new DomainException();

            PollOptionId = raw.PollOptionId;
            Text = raw.Text;
            IsAnswer = raw.IsAnswer;
            VotesTotal = raw.VotesTotal;
            VotesPercentage = raw.VotesPercentage;

            PollQuestion.PollOptions.Add(this);
            Poll.PollOptions.Add(this);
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
                return PollOptionId;
            }
        }
    }
}
