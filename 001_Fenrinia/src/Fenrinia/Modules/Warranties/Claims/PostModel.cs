/*
 * Holds a claim's description, annotations and images for submission, with no logic.
 */
using System.Collections.Generic;

namespace Fenrinia.Modules.Warranties.Claims
{
    public class PostModel
    {
        public string Annotations { get; set; }

        public string Description { get; set; }

        public List<string> Images { get; set; }
    }
}
