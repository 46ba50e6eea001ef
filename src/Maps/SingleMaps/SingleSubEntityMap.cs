using Mdws2ORM.Maps.BaseFields;

namespace Mdws2ORM.Maps.SingleMaps
{
    /// <summary>
    /// To map FileMan single value sub-file entity with C# value.
    /// </summary>
    /// <typeparam name="V">C# value type.</typeparam>
    public class SingleSubEntityMap<V> : SubEntityMap<Container<V>>
    {
        private readonly string file;
        private readonly BaseFieldMap<Container<V>> fieldMap;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fieldMap">Map of file field to C# value.</param>
        /// <param name="file">Sub-file number.</param>
        public SingleSubEntityMap(BaseFieldMap<Container<V>> fieldMap, string file)
        {
            this.file = file;
            this.fieldMap = fieldMap;
        }

        public override string File
        {
            get { return file; }
        }

        protected override void MapFields()
        {
            Map(fieldMap);
        }

        public override Container<V> NewEntity(string ien)
        {
            return new Container<V>(ien);
        }
    }
}
