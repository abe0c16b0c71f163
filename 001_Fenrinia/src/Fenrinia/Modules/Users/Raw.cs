/*
 * Upserts a user into DataBag by UserId: an existing user is updated in place, otherwise a new one
 * is built and added. Throws DomainException when DataBag is null.
 */
using System;
using Fenrinia.Core;
using Fenrinia.Modules.Lots;

namespace Fenrinia.Modules.Users
{
    public class Raw : IRaw
    {
        public int UserId { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public string FirstLastName { get; set; }

        public string SecondLastName { get; set; }

        public string MobilePhone { get; set; }

        public string LocalPhone { get; set; }

        public string ImageCode { get; set; }

        public int RoleId { get; set; }

        public DateTime CreationDate { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new Domain.DomainException();
            }

            var user = App.Instance.DataBag.Users.GetById(UserId);
            if (user != null)
            {
                // Updating in place keeps references held by suggestions and claims pointing at
                // the refreshed object.
                user.Update(this);
                return;
            }
            user = new global::Domain.User(this);
            App.Instance.DataBag.Users.Add(user);
        }
    }
}
