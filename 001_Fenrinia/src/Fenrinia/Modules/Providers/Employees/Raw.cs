/*
 * Adds a provider's employee to the data bag, linking it to its provider and, when UserId is set,
 * to its user. An employee already present is left untouched, and no notification is raised.
 */
namespace Fenrinia.Modules.Providers.Employees
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// A provider's employee; the provider must already be in the bag, the user may be missing.
    /// </summary>
    public class Raw : IRaw
    {
        public int ProviderEmployeeId { get; set; }
        public int ProviderId { get; set; }
        public int? UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Image { get; set; }
        public ProviderEmployeeKinds Kind { get; set; }
        public DateTime CreationDate { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.ProviderEmployees.GetById(ProviderEmployeeId) != null)
            {
                return;
            }

            // An employee without UserId gets a null user; the provider lookup has no such check
            // and relies on providers being cooked first.
            var user = UserId.HasValue ? App.Instance.DataBag.Users.GetById(UserId.Value) : null;

            App.Instance.DataBag.ProviderEmployees.Add(new ProviderEmployee(App.Instance.DataBag.Providers.GetById(ProviderId), user, this));
        }
    }
}
