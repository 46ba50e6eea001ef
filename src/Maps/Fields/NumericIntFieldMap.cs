/*
 * Parses the value with int.Parse before calling the setter, so text such as "3.5", or a number
 * outside the int range, throws instead of being mapped.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
    public class NumericIntFieldMap<T> : BaseFieldMap<T> where T : class 
    {
        private readonly Action<T, int> MapAction;
        
        public NumericIntFieldMap(string field, Action<T, int> mapAction) : base(field)
        {
            this.MapAction = mapAction;
        }

        public override void Map(IEntityQuery query, T entity, string value)
        {
            MapAction(entity, int.Parse(value));
        }
    }
}
