namespace Mdws2ORM.Maps
{
    /// <summary>
    /// Maps a FileMan sub-file, listed under its parent's IENS, with C# object.
    /// </summary>
    /// <typeparam name="T">C# entity type.</typeparam>
    public abstract class SubEntityMap<T> : BaseEntityMap<T> where T : class
    {
    }
}
