/*
 * Keeps the option items of a poll question: ToggleSelect selects the items wrapping one option
 * and unselects all others, and GetSelection returns the options still selected.
 */
using System.Collections.Generic;
using System.Linq;

using Domain;

namespace Fenrinia.Core
{
    public class PollOptionSelection
    {       
        public List<PollOptionItem> Items { get; set; }

        public PollQuestion PollQuestion { get; set; }

        public PollOptionSelection()
        {
            Items = new List<PollOptionItem>();
        }

        public void ToggleSelect(PollOption pollOption)
        {
            foreach (var option in Items)
            {
                // An option matching no item leaves every item unselected.
                if (option.Entity != pollOption) option.Unselect();
                else option.Select();
            }
        }

        public List<PollOption> GetSelection()
        {
            // Results follow the order of Items.
            return Items.Where(x => x.Selected).Select(x => x.Entity).ToList();
        }
    }
}
