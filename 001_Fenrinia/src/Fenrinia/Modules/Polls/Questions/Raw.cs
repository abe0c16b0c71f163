using System.Collections.Generic;

namespace Fenrinia.Modules.Polls.Questions
{
    /// <summary>
    /// A poll's question; the Poll cooks it with its options.
    /// </summary>
    public class Raw
    {
        public int PollQuestionId { get; set; }
        public int PollId { get; set; }
        public string Text { get; set; }
        public IEnumerable<Options.Raw> PollOptions { get; set; }
    }
}
