/*
 * Turns a suggestion-category record into a domain category. It updates the category already in
 * DataBag with the same id, or builds and adds a new one.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Suggestions.Categories
{
    public class Raw : IRaw
    {
        public int SuggestionCategoryId { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var sCategory = App.Instance.DataBag.SuggestionCategories.GetById(SuggestionCategoryId);
            // An existing category is updated in place, so suggestions already holding that object
            // keep it.
            if (sCategory != null)
            {
                sCategory.Update(this);
                return;
            }
            sCategory = new global::Domain.SuggestionCategory(this);
            App.Instance.DataBag.SuggestionCategories.Add(sCategory);
        }
    }
}
