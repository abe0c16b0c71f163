/*
 * Holds a platform user built from a user Raw record. Its news and payment-group lists start
 * empty. The constructor throws DomainException on a null record and turns blank phone numbers
 * into empty strings. Update later overwrites the name, contact and image fields from a newer
 * record but leaves the id, role and creation date unchanged.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using Fenrinia.Modules.Users;

namespace Domain
{
    public class User : IEntity
    {
        public int UserId { get; private set; }

        public string Name { get; private set; }

        public string FirstLastName { get; private set; }

        public string SecondLastName { get; private set; }

        public string Email { get; private set; }

        public DateTime CreationDate { get; private set; }

        public string MobilePhone { get; private set; }

        public string LocalPhone { get; private set; }

        /// <summary>
        /// Right, we actually `RoleTypes` here, but after
        /// loading roles table, the actual Role ID remains unknown.
        /// </summary>
        public int RoleId { get; private set; }

        public string ImageCode { get; private set; }

        /// <summary>
        /// Joins the parts with single spaces even when one is empty, e.g. "Ana", "Ruiz" and null
        /// give "Ana Ruiz " with a trailing space.
        /// </summary>
        public string FullName => Name + " " + FirstLastName + " " + SecondLastName;

        public List<New> News { get; private set; }

        /// <summary>
        /// Unlike the other members this has a public setter, so code outside the class can replace
        /// the whole list.
        /// </summary>
        public List<PaymentGroup> PaymentGroups { get; set; }

        //MODULE

        public User(Raw raw)
        {
            if (raw == null)
            {
                throw new DomainException();
            }

            UserId = raw.UserId;
            Email = raw.Email;
            Name = raw.Name;
            FirstLastName = raw.FirstLastName;
            SecondLastName = raw.SecondLastName;
            // Null, empty or whitespace-only numbers are stored as string.Empty.
            MobilePhone = string.IsNullOrWhiteSpace(raw.MobilePhone) ? string.Empty : raw.MobilePhone;
            LocalPhone = string.IsNullOrWhiteSpace(raw.LocalPhone) ? string.Empty : raw.LocalPhone;
            ImageCode = raw.ImageCode;
            CreationDate = raw.CreationDate;
            RoleId = raw.RoleId;
            News = new List<New>();
            PaymentGroups = new List<PaymentGroup>();
        }

        public void Update(Raw raw)
        {
            Email = raw.Email;
            Name = raw.Name;
            FirstLastName = raw.FirstLastName;
            SecondLastName = raw.SecondLastName;
            // Update stores the phone values as given, without the blank-to-empty conversion the
            // constructor applies.
            MobilePhone = raw.MobilePhone;
            LocalPhone = raw.LocalPhone;
            ImageCode = raw.ImageCode;
        }

        public void Delete()
        {
           
        }

        //OVERRIDE

        public override string ToString()
        {
            return string.Format("{0} | {1}", UserId, Email);
        }

        //LOCAL

        public int EntityId => UserId;
    }
}
