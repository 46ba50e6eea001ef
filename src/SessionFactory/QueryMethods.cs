namespace Mdws2ORM.SessionFactory
{
    /// <summary>
    /// The ways of reading FileMan files through the query service.
    /// </summary>
    public enum QueryMethods
    {
        DDR,
        RunRpc
    }
}
