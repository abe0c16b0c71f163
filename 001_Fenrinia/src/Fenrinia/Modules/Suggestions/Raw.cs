/*
 * Applies one suggestion record to DataBag. It resolves the category and the creating user by id,
 * then either updates the known suggestion and queues a notification, or creates and stores a new
 * suggestion. A missing DataBag, an unknown category id or an unknown user id throws
 * DomainException, so the category and user records have to be cooked first.
 */
using System;
using System.Collections.Generic;
using Domain;
using Fenrinia.Core;
using Fenrinia.Modules.Lots;

namespace Fenrinia.Modules.Suggestions
{
    public class Raw : IRaw
    {
        public int SuggestionId { get; set; }

        public string Description { get; set; }

        public SuggestionStatusTypes Status { get; set; }

        public DateTime CreationDate { get; set; }

        public int Folio { get; set; }

        public DateTime? ProcessStartDate { get; set; }

        public DateTime? LimitDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string Comment { get; set; }

        public string EndComment { get; set; }

        public int FinishedBy { get; set; }

        public int ProcessedBy { get; set; }

        //RELATIONS

        public List<string> Images { get; set; }

        public int UserId { get; set; }

        // RELATIONS

        public int? SuggestionCategoryId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            SuggestionCategory category = null;
            // A null category id is allowed and leaves the suggestion without a category; a given
            // id that is not found throws.
            if (SuggestionCategoryId.HasValue)
            {
                category = App.Instance.DataBag.SuggestionCategories.GetById(SuggestionCategoryId.Value);
                if (category == null)
                {
                    throw new DomainException();
                }
            }
            
            var user = App.Instance.DataBag.Users.GetById(UserId);
            if (user == null)
            {
                throw new DomainException();
            }
            
            var suggestion = App.Instance.DataBag.Suggestions.GetById(SuggestionId);
            if (suggestion != null)
            {
                // Only the update path queues a notification, built from the status just copied
                // in; a newly created suggestion is stored without one.
                suggestion.Update(category, this);
                var notif = suggestion.GetNotification();
                App.Instance.DataBag.Notifications.Add(notif);
                return;
            }
            suggestion = new global::Domain.Suggestion(category, user, this);
            App.Instance.DataBag.Suggestions.Add(suggestion);
        }
    }
}
