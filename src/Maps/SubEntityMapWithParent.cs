/*
 * A sub-entity map whose subclasses must also say how an entity is attached to a parent object.
 */
namespace Mdws2ORM.Maps
{
    public abstract class SubEntityMapWithParent<T, P> : SubEntityMap<T> where T : class where P : class
    {
        public abstract void SetParent(T entity, P parent);
    }
}
