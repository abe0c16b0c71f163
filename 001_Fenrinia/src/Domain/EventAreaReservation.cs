/*
 * Records a booking of an EventArea over a start and end time, with its total, payment type and
 * payment date, who made it and whether the booker is the owner. It must be built with its area,
 * whose name becomes the text of the reservation's notification.
 */
using System;
using Fenrinia.Core;
using P = Fenrinia.Modules.EventAreas.Reservations;

namespace Domain
{
    public class EventAreaReservation : IEntity
    {
        #region Propiedades
        public int EventAreaReservationId { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        public DateTime CreationDate { get; private set; }
        public DateTime? PaymentDate { get; private set; }
        public decimal Total { get; private set; }
        public PaymentTypes PaymentType { get; set; }

        public EventArea EventArea { get; private set; }
        public User User { get; private set; }
        public bool IsOwner { get; set; }
        public string ReservedBy { get; set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Throws DomainException when eventArea is null. The reservation is not added to any
        /// collection on the area, and User is left unset.
        /// </summary>
        public EventAreaReservation(EventArea eventArea, P.Raw raw)
        {
            if (eventArea == null) throw new DomainException();
            EventArea = eventArea;
            EventAreaReservationId = raw.EventAreaReservationId;
            StartDate = raw.StartDate;
            EndDate = raw.EndDate;
            CreationDate = raw.CreationDate;
            PaymentDate = raw.PaymentDate;
            PaymentType = raw.PaymentType;
            Total = raw.Total;
            IsOwner = raw.IsOwner;
            ReservedBy = raw.ReservedBy;
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        public int EntityId
        {
            get
            {
                return EventAreaReservationId;
            }
        }

        #region Notification
        /// <summary>
        /// Reads EventArea.Name, which the constructor ensures has an area to read from, and uses
        /// it for both languages. Being internal, this method can only be called from the same
        /// assembly.
        /// </summary>
        internal Notification GetNotification()
        {
            return new Notification(EntityId, NotificationTypes.EventAreaReservation, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = EventArea.Name,
                    [Languages.Spanish] = EventArea.Name
                }
            };
        }
        #endregion
    }
}
