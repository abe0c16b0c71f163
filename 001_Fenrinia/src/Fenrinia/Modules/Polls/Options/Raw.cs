namespace Fenrinia.Modules.Polls.Options
{
    /// <summary>
    /// An option of a poll's question, with its votes; IsAnswer marks the user's choice.
    /// </summary>
    public class Raw
    {
        public int PollOptionId { get; set; }
        public string Text { get; set; }
        public bool IsAnswer { get; set; }
        public int VotesTotal { get; set; }
        public decimal VotesPercentage { get; set; }
    }
}
