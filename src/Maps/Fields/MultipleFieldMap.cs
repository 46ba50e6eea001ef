/*
 * Maps a multiple field by listing V sub-entities for the given iens and handing them, together
 * with the parent, to actionMap. Init must run before Map, because it fills in the sub-entity map
 * from the mediator when none was supplied and then initializes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
    public class MultipleFieldMap<T,V> : BaseMultipleFieldMap<T> where V : class where T : class
    {
        private SubEntityMap<V> subEntityMap;
        private readonly Action<T, IEnumerable<V>> actionMap;

        public MultipleFieldMap(string field, Action<T, IEnumerable<V>> actionMap, SubEntityMap<V> subEntityMap = null) : base(field)
        {
            this.actionMap = actionMap;
            this.subEntityMap = subEntityMap;
        }

        public override void Map(IEntityQuery query, T parent, string iens)
        {
            // With fetching disabled no query runs and actionMap is never called.
            if (!IsFetchEnabled)
            {
                return;
            }

            // Select is deferred, so the Entity projection and the parent linking below run each
            // time actionMap enumerates res.
            IEnumerable<V> res = query.List(subEntityMap, FetchParam, iens).Select(s => s.Entity);
            // A sub-entity map declared with a parent links each entity to it before actionMap
            // sees it.
            var mapWithParent = subEntityMap as SubEntityMapWithParent<V, T>;
            if (mapWithParent != null)
            {
                res = res.Select(e => { mapWithParent.SetParent(e, parent); return e; });
            }
            actionMap(parent, res);
        }

        public override void Init(InitMapMediator initMediator)
        {
            // A map passed to the constructor takes precedence; only a null one is resolved
            // through the mediator.
            if (subEntityMap == null)
            {
                subEntityMap = initMediator.GetSubEntityMap<V>();
            }

            subEntityMap.Initialize(initMediator);
        }
    }
}
