/*
 * Keeps every resident except the one whose id equals the current session id, each wrapped in an
 * item with a selected flag. ToggleSelect flips items, and GetSelection and GetSelectionArray read
 * the chosen residents or their ids. ClearSelection and SetSelection reset the state.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Fenrinia.Core
{
	public class ResidentSelection
	{
        public List<ResidentItem> Items { get; private set; }

        public ResidentSelection(DataBag dataBag) {
            var residents = dataBag.Residents.Where(x=> x.ResidentId != App.Instance.CurrentSession.SessionId).ToList();
            Items = new List<ResidentItem>();
            
            SetSelection(residents);
        }

        /// <summary>
        /// Matches by reference, not by value, so a Resident object from another load never
        /// matches; every item holding this same instance flips.
        /// </summary>
        public void ToggleSelect (Resident item) {
            foreach(var i in this.Items) {
                if((object)i.Resident == (object)item)
                    i.ToggleSelect();
            }
        }

        /// <summary>
        /// Replaces all items with the given residents, each one unselected, so earlier selections
        /// are dropped.
        /// </summary>
        public void SetSelection(List<Resident> items) {
            this.Items.Clear();
            foreach(var resident in items) {
                this.Items.Add(new ResidentItem(resident, false));
            }
        }

        public List<Resident> GetSelection() {
            return this.Items.Where(x => x.Selected).Select(x => x.Resident).ToList();
        }

        public int[] GetSelectionArray() {
            return this.Items.Where(x => x.Selected).Select(x => x.Resident.ResidentId).ToArray();
        }

        public void ClearSelection() {
            foreach(var item in this.Items) {
                item.Unselect();
            }
        }
    }
}
