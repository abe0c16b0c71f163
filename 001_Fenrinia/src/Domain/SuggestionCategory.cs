using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A category for grouping suggestions.
	/// </summary>
	public class SuggestionCategory : IEntity
	{
		/// <summary>
		/// Identificador de la categoría en la aplicación móvil.
		/// </summary>
		public int SuggestionCategoryId { get; private set; }

		/// <summary>
		/// Nombre de la categoría.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Si la categoría es la predeterminada,
		/// </summary>
		public bool IsDefault { get; private set; }

		/// <summary>
		/// Lista de las Suggestions asociadas a la categoría,
		/// </summary>
		public List<Suggestion> Suggestions { get; private set; }

		/// <summary>
		/// The raw record is read without a null check; the suggestion list starts empty and is not
		/// loaded here.
		/// </summary>
		public SuggestionCategory(Fenrinia.Modules.Suggestions.Categories.Raw raw)
		{
			SuggestionCategoryId = raw.SuggestionCategoryId;
			Name = raw.Name;
			IsDefault = raw.IsDefault;
			Suggestions = new List<Suggestion>();
		}

		/// <summary>
		/// Only the name is refreshed; IsDefault keeps the value from construction.
		/// </summary>
		internal void Update(Fenrinia.Modules.Suggestions.Categories.Raw raw)
		{
			Name = raw.Name;
		}

		public void Delete()
		{
		}

		public int EntityId
		{
			get { return SuggestionCategoryId; }
		}
	}
}
