/*
 * Wraps a poll option with a mutable selected flag that callers flip with ToggleSelect or set
 * directly with Select and Unselect, so lists can track choices.
 */
using Domain;

namespace Fenrinia.Core
{
    public class PollOptionItem
    {
        public PollOption Entity { get; private set; }
        public bool Selected { get; private set; }

        public PollOptionItem(PollOption entity, bool selected)
        {
            Entity = entity;
            Selected = selected;
        }

        public void ToggleSelect()
        {
            Selected = !Selected;
        }
        public void Select()
        {
            Selected = true;
        }
        public void Unselect()
        {
            Selected = false;
        }
    }
}
