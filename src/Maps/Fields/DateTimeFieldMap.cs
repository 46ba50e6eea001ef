using System;
using Mdws2ORM.Maps.BaseFields;
using Mdws2ORM.Core;

namespace Mdws2ORM.Maps.Fields
{
    /// <summary>
    /// Maps a field's FileMan date onto a DateTime property through the given setter delegate.
    /// </summary>
    public class DateTimeFieldMap<T> : BaseFieldMap<T> where T : class
    {
        private readonly Action<T, DateTime> MapAction;

        public DateTimeFieldMap(string field, Action<T, DateTime> mapAction) : base(field)
        {
            MapAction = mapAction;
        }

        public override void Map(IEntityQuery query, T entity, string value)
        {
            // The text is converted with Converters.ToDateTime before the setter is called.
            DateTime attribute = Converters.ToDateTime(value);

            MapAction(entity, attribute);
        }
    }
}
