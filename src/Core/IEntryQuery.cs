using System.Collections.Generic;
using BMS.VistaIntegration.Data;

namespace Mdws2ORM.Core
{
    /// <summary>
    /// Lists and gets raw FileMan entries.
    /// </summary>
    public interface IEntryQuery
    {
        IList<Entry> List(QueryParam param, ListParam listParam, VistASite vistaSite, string iens = "");

        Entry? Get(QueryParam param, GetParam getParam, VistASite vistaSite, string iens);
    }
}
