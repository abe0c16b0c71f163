/*
 * A List of entities with lookup by EntityId; GetById returns default when none match and throws
 * when several do.
 */
using System.Collections.Generic;

using System.Linq;
using Fenrinia.Core;
using Domain;

namespace Fenrinia.Core
{
	public class Repository<T> : List<T> where T : IEntity
	{

		public Repository()
		{
			
		}

		public T GetById(int id)
		{
			return this.SingleOrDefault(x => x.EntityId == id);
		}

		public override string ToString()
		{
			return $"Elements: {Count}";
		}
	}
}
