/*
 * Base for maps of a parent T's multiple fields, whose Map receives the query, the parent entity
 * and an iens string. New instances fetch with ListParamBuilder.DefaultParam and have fetching
 * enabled; both settings can be changed before mapping.
 */
using Mdws2ORM.Core;

namespace Mdws2ORM.Maps.BaseFields
{
    public abstract class BaseMultipleFieldMap<T> where T : class
    {
        public abstract void Map(IEntityQuery query, T parent, string iens);

        protected BaseMultipleFieldMap(string field)
        {
            Field = field;
            FetchParam = ListParamBuilder.DefaultParam;
            IsFetchEnabled = true;
        }

        public string Field { get; private set; }
        public ListParam FetchParam {get; set;}

        /// <summary>
        /// when true triggered map actions to execute get and handle results
        /// </summary>
        public bool IsFetchEnabled { get; set; }
        
        public virtual void Init(InitMapMediator initMediator)
        {
        }
    }
}
