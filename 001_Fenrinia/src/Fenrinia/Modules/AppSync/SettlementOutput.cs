/*
 * Carries the settlement-wide part of an app sync: admin messages, event areas, providers and
 * their employees, responsible entries, warranties and suggestion categories.
 * AdminMessages.Raw.Cook throws when its author is missing, so users from LotOutput are cooked
 * before these admin messages.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.AdminMessages;
    using Modules.Attachments;
    using Modules.EventAreas;
    using Modules.Providers;
    using Modules.Providers.Employees;
    using Modules.Responsible;
    using Modules.Suggestions.Categories;
    using Modules.Warranties;

    public class SettlementOutput
    {
        public List<Modules.AdminMessages.Raw> AdminMessages = new List<Modules.AdminMessages.Raw>();

        public List<Modules.EventAreas.Raw> EventAreas = new List<Modules.EventAreas.Raw>();

        public List<Modules.Providers.Raw> Providers = new List<Modules.Providers.Raw>();

        public List<Modules.Providers.Employees.Raw> ProviderEmployees = new List<Modules.Providers.Employees.Raw>();

        public List<Modules.Responsible.Raw> Responsible = new List<Modules.Responsible.Raw>();
        
        public List<Modules.Warranties.Raw> Warranties = new List<Modules.Warranties.Raw>();

        public List<Modules.Suggestions.Categories.Raw> SuggestionCategories = new List<Modules.Suggestions.Categories.Raw>();
    }
}
