/*
 * Carries the lot part of an app sync: users and residents, each starting empty.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.Residents;
    using Modules.Users;

    public class LotOutput
    {
        public List<Modules.Users.Raw> Users = new List<Modules.Users.Raw>();

        public List<Modules.Residents.Raw> Residents = new List<Modules.Residents.Raw>();
    }
}
