using Mdws2ORM.Core;
using Mdws2ORM.DdrQueries;
using Mdws2ORM.QuerySvcService;
using BMS.VistaIntegration.Data;

namespace Mdws2ORM.SessionFactory.Concrete
{
    /// <summary>
    /// The session factory whose field params and entry queries come from DdrQueries.
    /// </summary>
    public class DdrSessionFactory : MdwsSessionFactory
    {
        public override IFieldsParamFactory MakeFieldsParamFactory()
        {
            return new DdrQueries.FieldsParamFactory();
        }

        public override IEntryQuery MakeEntryQuery(QuerySvcSoap client, VistASite vistaSite)
        {
            return new DdrQueries.EntryQuery(client, vistaSite);
        }
    }
}
