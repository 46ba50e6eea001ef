/*
 * Collects the possible targets of a variable pointer field for a VariablePointerFieldMap, in the
 * order they are added. Add records a target by location with a string setter. AddFetch also
 * records a setter for the fetched entity of type V and an optional entity map, null by default.
 * Items exposes the builder's own list, not a copy.
 */
using System;
using System.Collections.Generic;
using Mdws2ORM.Maps.Fields;

namespace Mdws2ORM.Maps
{
    public class VariablePointerItemsBuilder<T> where T : class
    {
        private readonly List<VariablePointerFieldMap<T>.BaseItem> items = new List<VariablePointerFieldMap<T>.BaseItem>();

        public VariablePointerItemsBuilder<T> Add(string location, Action<T, string> mapAction)
        {
            var item = new VariablePointerFieldMap<T>.Item(location, mapAction);
            items.Add(item);
            return this;
        }

        public VariablePointerItemsBuilder<T> AddFetch<V>(Action<T, string> mapAction, Action<T, V> mapPointerAction, EntityMap<V> entityMap = null)
            where V : class
        {
            var item = new VariablePointerFieldMap<T>.ItemFetch<V>(mapAction, mapPointerAction, entityMap);
            items.Add(item);
            return this;
        }

        public IEnumerable<VariablePointerFieldMap<T>.BaseItem> Items
        {
            get { return this.items; }
        }
    }
}
