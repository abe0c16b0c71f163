/*
 * Groups session records into resident, admin and manager lists; no list is initialized, so each
 * stays null until assigned.
 */
using System.Collections.Generic;

namespace Fenrinia.Modules.Sessions
{
    public class SelectOutput
    {
        public List<Raw> Residents { get; set; }

        public List<Raw> Admins { get; set; }

        public List<Raw> Managers { get; set; }
    }
}
