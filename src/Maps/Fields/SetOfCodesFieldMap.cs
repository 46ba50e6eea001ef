using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;
using System;

namespace Mdws2ORM.Maps.Fields
{
    /// <summary>
    /// Used to map FileMan Set of codes fields (Type=S) 
    /// which is comprised of raw and external values separated by ":"
    /// </summary>
    /// <remarks>
    /// The C# type derived from the field are char.
    /// </remarks>
    public class SetOfCodesFieldMap<T> : BaseFieldMap<T> where T : class
    {
        /// <summary>
        /// Receives only the first character of the raw value; any text after it is ignored.
        /// </summary>
        private readonly Action<T, char> MapAction;

        public SetOfCodesFieldMap(string field, Action<T, char> mapAction)
            : base(field)
        {
            MapAction = mapAction;
        }

        public override void Map(IEntityQuery query, T entity, string value)
        {
            // An empty value would throw IndexOutOfRangeException here, so callers must pass at
            // least one character.
            MapAction(entity, value[0]);
        }
    }
}
