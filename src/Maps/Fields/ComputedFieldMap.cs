/*
 * String field map whose FetchGetOnly answer is chosen per instance at construction, false by
 * default; mapping itself is the plain setter call of FieldMap.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.Fields
{
    public class ComputedFieldMap<T> : FieldMap<T> where T : class 
    {
        private readonly bool fetchGetOnly;
        
        public ComputedFieldMap(string field, Action<T, string> mapAction, bool fetchGetOnly = false)
            : base(field, mapAction)
        {
            this.fetchGetOnly = fetchGetOnly;
        }

        public override bool FetchGetOnly
        {
            get
            {
                return this.fetchGetOnly;
            }
        }
    }
}
