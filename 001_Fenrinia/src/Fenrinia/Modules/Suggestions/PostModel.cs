/*
 * Holds a suggestion's description and image list for submission, with no logic.
 */
using System.Collections.Generic;

namespace Fenrinia.Modules.Suggestions
{
    public class PostModel
    {
        public string Description { get; set; }

        public List<string> Images { get; set; }
    }
}
