/*
 * Maps a pointer field in two steps: the raw pointer text goes to one setter, then the entry it
 * points to is fetched through the query with the default get parameter and handed to a second
 * setter. Init must run before Map. If no target map was passed in, Init takes it from the
 * mediator, and in every case it initializes that map.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
    /// <summary>
    /// Maps the raw pointer value as a string, and the entity it points to, fetched through the
    /// query.
    /// </summary>
    public class PointerToFileFieldMap<T, V> : BaseFieldMap<T> where T : class where V : class
    {
        private readonly Action<T, string> mapAction;
        private readonly Action<T, V> mapPointerAction;
        private EntityMap<V> entityMap;

        public PointerToFileFieldMap(string field, Action<T, string> mapAction, Action<T, V> mapPointerAction, EntityMap<V> entityMap = null)
            : base(field)
        {
            this.mapAction = mapAction;
            this.mapPointerAction = mapPointerAction;
            this.entityMap = entityMap;
        }

        public override void Init(InitMapMediator initMediator)
        {
            if (entityMap == null)
            {
                entityMap = initMediator.GetEntityMap<V>();
            }

            entityMap.Initialize(initMediator);
        }

        public override void Map(IEntityQuery query, T entity, string value)
        {
            mapAction(entity, value);

            // The raw pointer value serves as the IENS of the target entry, so a pointer of 7 gets
            // entry 7 of the pointed-to file.
            var pointer = query.GetNotNull(entityMap, GetParamBuilder.DefaultParam, value);

            mapPointerAction(entity, pointer);
        }
    }
}
