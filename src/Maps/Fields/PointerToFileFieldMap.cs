/*
 * Marks pointer fields; the raw pointer value goes to the setter as an unconverted string.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
    public class PointerToFileFieldMap<T> : FieldMap<T> where T : class
    {
        public PointerToFileFieldMap(string field, Action<T, string> mapAction) : base(field, mapAction)
        {
        }
    }
}
