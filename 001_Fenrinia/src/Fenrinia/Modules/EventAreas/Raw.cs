/*
 * Turns an event area record into a domain EventArea in App.Instance.DataBag. A known area is
 * updated in place, while an unknown one is built, added and announced with a creation
 * notification. NotificationRaw wraps one record and cooks it. Cook needs the data bag to exist,
 * and it needs the area's regulation to be cooked first, since it only looks that regulation up.
 */
namespace Fenrinia.Modules.EventAreas
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Common area record; the area's regulation, when it names one, must already be in the bag.
    /// </summary>
    public class Raw : IRaw
    {
        public int EventAreaId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageCode { get; set; }
        public int Duration { get; set; }
        public int MaxGuests { get; set; }
        public decimal? Price { get; set; }
        public bool IsBookable { get; set; }
        public DateTime CreationDate { get; set; }
        public int? RegulationId { get; set; }

        public void Cook()
        {
            // With no data bag there is nowhere to put the area, so cooking fails with a
            // DomainException.
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var area = App.Instance.DataBag.EventAreas.GetById(EventAreaId);

            if (area != null)
            {
                // An update raises no notification; only an area's first arrival does.
                area.Update(this);

                return;
            }

            // Stays null when the record names no RegulationId.
            Regulation regulation = null;

            if (RegulationId.HasValue)
            {
                regulation = App.Instance.DataBag.Regulations.GetById(RegulationId.Value);
            }

            area = new EventArea(regulation, this);

            App.Instance.DataBag.EventAreas.Add(area);

            App.Instance.DataBag.Notifications.Add(area.GetNotification(NotificationTypes.CreateEventArea));
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw EventArea;

        public void Cook()
        {
            EventArea.Cook();
        }
    }
}
