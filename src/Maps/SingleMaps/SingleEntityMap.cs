using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.SingleMaps
{
    /// <summary>
    /// To map FileMan single value entity with C# value.
    /// </summary>
    /// <typeparam name="V">C# value type.</typeparam>
    public class SingleEntityMap<V> : EntityMap<Container<V>>
    {
        /// <summary>
        /// Wraps one field of one file as an entity, so a single value can be loaded through the
        /// same map and cache path as full entities.
        /// </summary>
        private readonly string file;
        private readonly string location;
        private readonly BaseFieldMap<Container<V>> fieldMap;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fieldMap">Map of file field to C# value.</param>
        /// <param name="file">File name where the entry is.</param>
        /// <param name="location">Field location.</param>
        public SingleEntityMap(BaseFieldMap<Container<V>> fieldMap, string file, string location)
        {
            // Null values are not checked here and pass straight through to File and Location.
            this.file = file;
            this.location = location;
            this.fieldMap = fieldMap;
        }

        public override string File
        {
            get { return file; }
        }

        protected override void MapFields()
        {
            // The only field mapped is the one given to the constructor.
            Map(fieldMap);
        }

        public override Container<V> NewEntity(string ien)
        {
            // Each Container is keyed by the ien it was read for.
            return new Container<V>(ien);
        }

        public override string Location
        {
            get { return location; }
        }
    }

}
