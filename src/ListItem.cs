/*
 * Pairs an entity built from a record with the raw Entry it came from.
 */
namespace Mdws2ORM
{
    public struct ListItem<T> where T : class
    {
        public readonly T Entity;
        public readonly Entry Entry;

        public ListItem(T entity, Entry entry)
        {
            Entity = entity;
            Entry = entry;
        }
    }
}
