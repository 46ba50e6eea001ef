/*
 * Session factory variant that pairs the RPC-based fields-parameter factory with an RPC-based
 * entry query; each call returns a new instance, and the query is bound to the given client and
 * site.
 */
using Mdws2ORM.Core;
using Mdws2ORM.RpcQueries;
using Mdws2ORM.QuerySvcService;
using BMS.VistaIntegration.Data;

namespace Mdws2ORM.SessionFactory.Concrete
{
    public class RunRpcSessionFactory : MdwsSessionFactory
    {
        public override IFieldsParamFactory MakeFieldsParamFactory()
        {
            return new RpcQueries.FieldsParamFactory();
        }

        public override IEntryQuery MakeEntryQuery(QuerySvcSoap client, VistASite vistaSite)
        {
            return new RpcQueries.EntryQuery(client, vistaSite);
        }
    }
}
