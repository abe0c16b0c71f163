/*
 * Groups the resident alerts, suggestions and warranty claims received in the activities part of
 * an app sync, each list starting empty rather than null.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.Residents.Alerts;
    using Modules.Suggestions;
    using Modules.Warranties.Claims;

    public class ActivitiesOutput
    {
        public List<Modules.Residents.Alerts.Raw> ResidentAlerts = new List<Modules.Residents.Alerts.Raw>();

        public List<Modules.Suggestions.Raw> Suggestions = new List<Modules.Suggestions.Raw>();

        public List<Modules.Warranties.Claims.Raw> WarrantyClaims = new List<Modules.Warranties.Claims.Raw>();
    }
}
