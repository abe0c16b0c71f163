using System;
using System.Collections.Generic;
using Fenrinia.Core;

namespace Domain
{
	/// <summary>
	/// A news item published by a user; creating one adds it to that user's News list.
	/// </summary>
	public class New : IEntity
	{
		/// <summary>
		/// Identificador de la entidad en la aplicación móvil.
		/// </summary>
		public int NewId { get; private set; }

		/// <summary>
		/// Título de la noticia.
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Cuerpo de la noticia.
		/// </summary>
		public string Body { get; private set; }

		/// <summary>
		/// Ultima fecha y hora de actualización de la noticia.
		/// </summary>
		public DateTime LastUpdateDate { get; private set; }

		/// <summary>
		/// Fecha de creación de la noticia.
		/// </summary>
		public DateTime CreationDate { get; private set; }

		/// <summary>
		/// Usuario propietario de la noticia.
		/// </summary>
		public User User { get; private set; }

		/// <summary>
		/// Lista de los documentos asociados a la noticia.
		/// </summary>
		public List<Attachment> Attachments { get; private set; }

		/// <summary>
		/// Constructor de la clase New.
		/// </summary>
		public New(User user, Fenrinia.Modules.News.Raw raw)
		{
			// A news item needs both an author and a raw record; either one null throws
			// DomainException.
			if (user == null)
				throw new DomainException();

			if (raw == null)
				throw new DomainException();

			NewId = raw.NewId;
			Title = raw.Title;
			Body = raw.Body;
			CreationDate = raw.CreationDate;
			LastUpdateDate = raw.LastUpdateDate;
			User = user;
			// Adds itself to the author's list, so building the same raw record twice leaves a
			// duplicate entry in User.News.
			User.News.Add(this);
			// Attachments always starts empty and is not filled from the raw record.
			Attachments = new List<Attachment>();
		}

		/// <summary>
		/// Only the editable text and the update date are refreshed; the author and the creation
		/// date stay.
		/// </summary>
		internal void Update(Fenrinia.Modules.News.Raw raw)
		{
			Title = raw.Title;
			Body = raw.Body;
			LastUpdateDate = raw.LastUpdateDate;
		}

		/// <summary>
		/// Convierte la información de la clase a texto.
		/// </summary>
		/// <returns>Texto con la información de la clase.</returns>
		public override string ToString()
		{
			return string.Format("{0} | {1}", NewId, Title);
		}

		/// <summary>
		/// Regresa un objeto con la información referente a la notificación de una noticia.
		/// </summary>
		/// <param name="type">Descripción del tipo de notificación.</param>
		/// <returns>Objeto Notification con información correspondiente.</returns>
		public Notification GetNotification(NotificationTypes type)
		{
			// The notification is dated by creation, so an UpdateNew notification still shows the
			// original date.
			var notification = new Notification(EntityId, type, CreationDate);
			notification.Messages[Languages.English] = Title;
			notification.Messages[Languages.Spanish] = Title;
			return notification;
		}

		public void Delete()
		{
		}

		public int EntityId
		{
			get { return NewId; }
		}
	}
}
