using BMS.VistaIntegration.Data;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.Core
{
    /// <summary>
    /// Makes the parts that belong to one query method.
    /// </summary>
    public interface ISessionFactory
    {
        IFieldsParamFactory MakeFieldsParamFactory();

        IEntryQuery MakeEntryQuery(QuerySvcSoap client, VistASite vistaSite);
    }
}
