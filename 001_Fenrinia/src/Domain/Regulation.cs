using System;
using System.Collections.Generic;
using Fenrinia.Core;

namespace Domain
{
    /// <summary>
    /// Información contenida en una Regulation.
    /// </summary>
    public class Regulation : IEntity
    {
        /// <summary>
        /// Identificador de la entidad en la aplicación móvil.
        /// </summary>
        public int RegulationId { get; private set; }

        /// <summary>
        /// Título de la Regulation.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Contenido de la Regulation.
        /// </summary>
        public string Body { get; private set; }

        /// <summary>
        /// Ultima fecha y hora de actualización.
        /// </summary>
        public DateTime LastUpdateDate { get; private set; }

        /// <summary>
        /// Fecha y hora de creación.
        /// </summary>
        public DateTime CreationDate { get; private set; }

        /// <summary>
        /// Usuario que creó la Regulation.
        /// </summary>
        public User User { get; private set; }

        /// <summary>
        /// Documentos adjuntos relacionados a la Regulation.
        /// </summary>
        public List<Attachment> Attachments { get; private set; }

        /// <summary>
        /// Constructor de la clase Regulation.
        /// </summary>
        public Regulation(User user, Fenrinia.Modules.Regulations.Raw raw)
        {
            if (raw == null)
                throw new DomainException();

            // The author may be missing only when the raw record has no UserId; if it names one,
            // the user must be given.
            if (raw.UserId.HasValue && user == null)
                throw new DomainException();
            User = user;
            RegulationId = raw.RegulationId;
            Body = raw.Body;
            Title = raw.Title;
            LastUpdateDate = raw.LastUpdateDate;
            CreationDate = raw.CreationDate;
            // Attachments always starts empty and is not filled from the raw record.
            Attachments = new List<Attachment>();
        }

        /// <summary>
        /// Only the title, body and update date are refreshed; the author stays as it was.
        /// </summary>
        internal void Update(Fenrinia.Modules.Regulations.Raw raw)
        {
            Title = raw.Title;
            Body = raw.Body;
            LastUpdateDate = raw.LastUpdateDate;
        }

        public string GetUserName()
        {
            if (User == null)
            {
                // A regulation without an author gets a fixed Spanish label, whatever the active
                // language.
                return "Desconocido";
            }
            return User.FullName;
        }

        /// <summary>
        /// Regresa un objeto con la información referente a la notificación de una Regulation.
        /// </summary>
        /// <param name="type">Descripción del tipo de notificación.</param>
        /// <returns>Objeto Notification con información correspondiente.</returns>
        internal Notification GetNotification(NotificationTypes type)
        {
            var notification = new Notification(EntityId, type, CreationDate);
            notification.Messages[Languages.English] = Title;
            notification.Messages[Languages.Spanish] = Title;
            return notification;
        }

        public void Delete()
        {
        }

        /// <summary>
        /// Convierte la información de la clase a texto.
        /// </summary>
        /// <returns>Texto con la información de la clase.</returns>
        public override string ToString()
        {
            return string.Format("{0} | {1}", RegulationId, Title);
        }

        public int EntityId
        {
            get { return RegulationId; }
        }
    }
}
