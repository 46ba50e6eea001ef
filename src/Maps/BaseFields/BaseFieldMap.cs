using Mdws2ORM.Core;

namespace Mdws2ORM.Maps.BaseFields
{
    public abstract class BaseFieldMap<T> where T : class
    {
        /// <summary>
        /// the value passed here may be given as null when the field is missing 
        /// </summary>
        public abstract void Map(IEntityQuery query, T entity, string value);

        protected BaseFieldMap(string field)
        {
            Field = field;
        }

        /// <summary>
        /// when true the fields are fetched on the Get service calls only, but are accounted as regular fields 
        /// </summary>
        public virtual bool FetchGetOnly
        {
            get
            {
                return false;
            }
        }

        public string Field { get; private set; }

        /// <summary>
        /// No-op by default. It is called once per field, during the entity map's Initialize.
        /// </summary>
        public virtual void Init(InitMapMediator initMediator)
        {
            
        }
    }
}
