/*
 * Marks free-text fields; mapping is exactly FieldMap's, passing the raw string to the setter.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.Maps.Fields
{
    public class FreeTextFieldMap<T> : FieldMap<T> where T : class
    {
        public FreeTextFieldMap(string field, Action<T, string> mapAction)
            : base(field, mapAction)
        {
        }
    }
}
