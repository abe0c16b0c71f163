/*
 * Contract for entities that expose a read-only integer id and a Delete operation.
 */
namespace Domain {
	
    public interface IEntity
    {
        int EntityId { get; }
        void Delete();
    }
}
