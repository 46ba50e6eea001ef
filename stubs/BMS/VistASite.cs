// Stand-in for the BMS.VistaIntegration.Data library that the real program links: only what
// Mdws2ORM calls.
namespace BMS.VistaIntegration.Data
{
    /// <summary>
    /// A site of the database: its name, used in trace text, and its number, the site code handed
    /// to visitSite.
    /// </summary>
    public class VistASite
    {
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
