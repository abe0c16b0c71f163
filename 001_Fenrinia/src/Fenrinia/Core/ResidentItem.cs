/*
 * Pairs a resident with a selected flag, set at construction and then changed only by ToggleSelect
 * or Unselect; no method forces it on.
 */
using Domain;

namespace Fenrinia.Core
{
    public class ResidentItem
    {
        public Resident Resident { get; private set; }
        public bool Selected { get; private set; }

        public ResidentItem(Resident resident, bool selected)
        {
            Resident = resident;
            Selected = selected;
        }

        public void ToggleSelect()
        {
            Selected = !Selected;
        }

        public void Unselect()
        {
            Selected = false;
        }
    }
}
