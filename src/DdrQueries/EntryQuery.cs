using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.QuerySvcService;
using Mdws2ORM.DdrQueries.Commands;
using System.Collections.Generic;

namespace Mdws2ORM.DdrQueries
{
    /// <summary>
    /// Thin adapter that sends list and get requests to the DDR command classes through the shared
    /// service client.
    /// </summary>
    public class EntryQuery : IEntryQuery
    {
        private readonly QuerySvcSoap client;
        private readonly VistASite vistaSite;

        public EntryQuery(QuerySvcSoap client, VistASite vistaSite)
        {
            this.client = client;
            this.vistaSite = vistaSite;
        }

        public IList<Entry> List(QueryParam param, ListParam listParam, VistASite vistaSite, string iens = "")
        {
            return DdrListerCommand.Execute(client, param, listParam, vistaSite, iens);
        }

        public Entry? Get(QueryParam param, GetParam getParam, VistASite vistaSite, string iens)
        {
            return DdrGetsEntryCommand.Execute(client, param, getParam, vistaSite, iens);
        }
    }
}
