namespace Fenrinia.Modules.EventAreas.Reservations
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Reservation of a common area; the area must already be in the bag.
    /// </summary>
    public class Raw : IRaw
    {
        public int EventAreaReservationId { get; set; }
        public int EventAreaId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? PaymentDate { get; set; }
        public decimal Total { get; set; }
        public PaymentTypes PaymentType { get; set; }
        public bool IsOwner { get; set; }
        public string ReservedBy { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.EventAreaReservations.GetById(EventAreaReservationId) != null)
            {
                return;
            }

            var reservation = new EventAreaReservation(App.Instance.DataBag.EventAreas.GetById(EventAreaId), this);

            App.Instance.DataBag.EventAreaReservations.Add(reservation);

            App.Instance.DataBag.Notifications.Add(reservation.GetNotification());
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw EventAreaReservation;

        public void Cook()
        {
            EventAreaReservation.Cook();
        }
    }

    /// <summary>
    /// Body sent to reserve an area.
    /// </summary>
    public class PostModel
    {
        public int EventAreaId { get; set; }

        public DateTime StartDate { get; set; }
    }

    /// <summary>
    /// The reservation made and the payment token to pay it with.
    /// </summary>
    public class PostModelResult
    {
        public Raw EventAreaReservation { get; set; }

        public string Token { get; set; }
    }
}
