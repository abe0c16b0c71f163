/*
 * Adds a person in charge to the data bag's Responsible list the first time its id is seen; a
 * known one keeps its old fields, and no notification is raised.
 */
namespace Fenrinia.Modules.Responsible
{
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// A person in charge in the settlement; a known one is left as it is.
    /// </summary>
    public class Raw : IRaw
    {
        public int ResponsibleId { get; set; }
        public string Name { get; set; }
        public string FirstLastName { get; set; }
        public string SecondLastName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string LocalPhone { get; set; }
        public string Image { get; set; }
        public string Role { get; set; }
        public ResponsibleKinds Kind { get; set; }
        public ResponsibleTypes Type { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.Responsible.GetById(ResponsibleId) == null)
            {
                // The global:: prefix reaches the Domain type, since a bare Responsible here would
                // resolve to this record's own namespace.
                App.Instance.DataBag.Responsible.Add(new global::Domain.Responsible(this));
            }
        }
    }
}
