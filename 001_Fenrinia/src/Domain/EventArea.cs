/*
 * Describes an area that can host events, optionally tied to a Regulation, with capacity,
 * duration, image and price data. The constructor and Update apply the same rule that only
 * bookable areas keep a price. GetNotification wraps the area's name in a notification of the
 * caller's chosen type.
 */
using System;
using Fenrinia.Core;
using P = Fenrinia.Modules.EventAreas;

namespace Domain
{
    public class EventArea : IEntity
    {
        #region Propiedades
        public int EventAreaId { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public int Duration { get; private set; }
        public int MaxGuests { get; private set; }
        public decimal? Price { get; private set; }
        public bool IsBookable { get; private set; }
        public string ImageCode { get; private set; }
        public DateTime CreationDate { get; private set; }
        public Regulation Regulation { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// raw must be non-null, but regulation may be null, which leaves Regulation unset. The
        /// area is not added to any list on the regulation.
        /// </summary>
        public EventArea(Regulation regulation, P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            if (regulation != null) Regulation = regulation;
            EventAreaId = raw.EventAreaId;
            Name = raw.Name;
            Description = raw.Description;
            Duration = raw.Duration;
            MaxGuests = raw.MaxGuests;
            IsBookable = raw.IsBookable;
            ImageCode = raw.ImageCode;
            CreationDate = raw.CreationDate;
            // Example: with IsBookable false and a raw price of 50, Price becomes null. With
            // IsBookable true it stays 50, or null if raw has none. IsBookable must be assigned
            // before this line because the test reads it.
            Price = IsBookable ? raw.Price : null;
        }
        #endregion

        #region Update
        /// <summary>
        /// Regulation and CreationDate are not changed by an update.
        /// </summary>
        internal void Update(P.Raw raw)
        {
            Name = raw.Name;
            Description = raw.Description;
            Duration = raw.Duration;
            MaxGuests = raw.MaxGuests;
            IsBookable = raw.IsBookable;
            ImageCode = raw.ImageCode;
            Price = IsBookable ? raw.Price : null;
        }
        #endregion

        #region Notification
        public Notification GetNotification(NotificationTypes type)
        {
            return new Notification(EntityId, type, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = Name,
                    [Languages.Spanish] = Name
                }
            };
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0} | {1}", EventAreaId, Name);
        }

        public int EntityId
        {
            get
            {
                return EventAreaId;
            }
        }
    }
}
