using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.SessionFactory
{
    /// <summary>
    /// Base of the session factories, one for each query method.
    /// </summary>
    public abstract class MdwsSessionFactory : ISessionFactory
    {
        public abstract IFieldsParamFactory MakeFieldsParamFactory();

        public abstract IEntryQuery MakeEntryQuery(QuerySvcSoap client, VistASite vistaSite);
    }
}
