namespace Mdws2ORM.Maps
{
    /// <summary>
    /// Maps FileMan entity with C# object.
    /// </summary>
    /// <typeparam name="T">C# entity type.</typeparam>
    public abstract class EntityMap<T> : BaseEntityMap<T> where T : class
    {
        /// <summary>
        /// Gets file location.
        /// </summary>
        public abstract string Location { get; }
    }
}
