namespace Mdws2ORM.Maps.SingleMaps
{
    /// <summary>
    /// Holds a single mapped value as an entity, keyed by the ien it was read for.
    /// </summary>
    /// <typeparam name="V">C# value type.</typeparam>
    public class Container<V>
    {
        public Container(string ien)
        {
            Ien = ien;
        }

        public string Ien { get; private set; }

        public V Item { get; set; }
    }
}
