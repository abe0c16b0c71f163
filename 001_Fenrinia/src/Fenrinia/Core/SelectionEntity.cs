/*
 * Pairs a payment item with a selected flag; the setters are private, so after construction only
 * ToggleSelect and Unselect change the flag.
 */
using Domain;

namespace Fenrinia.Core {
    public class SelectionEntity {
        public IPaymentItem Entity { get; private set; }
        public bool Selected { get; private set; }

        public SelectionEntity(IPaymentItem entity, bool selected) {
            this.Entity = entity;
            this.Selected = selected;
        }

        public void ToggleSelect() {
            this.Selected = !this.Selected;
        }

        public void Unselect() {
            this.Selected = false;
        }
    }
}
