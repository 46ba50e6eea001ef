/*
 * Maps a raw string value onto a bool member of an entity: Map converts the string with
 * Converters.ToBool and passes the result to the setter delegate supplied at construction.
 */
using System;
using Mdws2ORM.Maps.BaseFields;
using Mdws2ORM.Core;

namespace Mdws2ORM.Maps.Fields
{
    public class BooleanFieldMap<T> : BaseFieldMap<T> where T : class
    {
        private readonly Action<T, bool> MapAction;

        public BooleanFieldMap(string field, Action<T, bool> mapAction) : base(field)
        {
            MapAction = mapAction;
        }

        public override void Map(IEntityQuery query, T entity, string value)
        {
            bool attribute = Converters.ToBool(value);

            MapAction(entity, attribute);
        }
    }
}
