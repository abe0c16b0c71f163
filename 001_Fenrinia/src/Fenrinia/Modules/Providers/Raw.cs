/*
 * Adds a settlement provider to the data bag the first time its id is seen; later records with the
 * same id change nothing, and no notification is raised.
 */
namespace Fenrinia.Modules.Providers
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Provider of the settlement; a known provider is left as it is.
    /// </summary>
    public class Raw : IRaw
    {
        public int ProviderId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Image { get; set; }
        public bool ShowEmail { get; set; }
        public bool ShowPhone { get; set; }
        public DateTime CreationDate { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            // Only a missing provider is added, so edits to a known provider's fields are not
            // picked up here.
            if (App.Instance.DataBag.Providers.GetById(ProviderId) == null)
            {
                App.Instance.DataBag.Providers.Add(new Provider(this));
            }
        }
    }
}
