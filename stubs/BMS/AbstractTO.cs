// Stand-in for the BMS.VistaIntegration.Data library that the real program links: only what
// Mdws2ORM calls.
namespace BMS.VistaIntegration.Data
{
    /// <summary>
    /// Named as a known type by the query service contract; nothing more is used.
    /// </summary>
    public abstract class AbstractTO
    {
    }
}
