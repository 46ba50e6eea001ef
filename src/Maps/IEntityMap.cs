namespace Mdws2ORM.Maps
{
    /// <summary>
    /// Marks an entity map of any entity type.
    /// </summary>
    public interface IEntityMap
    {
    }
}
