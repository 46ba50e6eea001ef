#pragma warning disable 1591

namespace Mdws2ORM.QuerySvcService {
    using System;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using BMS.VistaIntegration.Data;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://services.example/QuerySvc", ConfigurationName="QuerySvcService.QuerySvcSoap")]
    public interface QuerySvcSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getVHA", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        RegionArray getVHA();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/connect", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        DataSourceArray connect(string sitelist);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        UserTO login(string username, string pwd, string context);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/disconnect", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedTextArray disconnect();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/match", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedPatientArrays match(string target);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/select", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        PatientTO select(string DFN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getVariableValue", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TextTO getVariableValue(string arg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/ddrLister", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TextArray ddrLister(string file, string iens, string fields, string flags, string maxrex, string from, string part, string xref, string screen, string identifier);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/cprsUserLookup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        UserArray cprsUserLookup(string target);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/userLookup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        UserTO userLookup(string duz);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/visitSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        UserTO visitSite(string pwd, string sitecode, string userSitecode, string userName, string DUZ, string SSN, string context);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/ddrGetsEntry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TextArray ddrGetsEntry(string file, string iens, string flds, string flags);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/siteHasPatch", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedText siteHasPatch(string patchId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/sitesHavePatch", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedTextArray sitesHavePatch(string sitelist, string patchId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/runRpc", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedTextArray runRpc(string rpcName, string[] paramValues, int[] paramTypes, bool[] paramEncrypted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getSites", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TaggedTextArray getSites();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        string getVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/addDataSource", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        SiteTO addDataSource(string id, string name, string datasource, string port, string modality, string protocol, string region);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getFacadeVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TextTO getFacadeVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/setVha", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        SiteArray setVha(string sitesFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.example/QuerySvc/getRpcs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BMS.VistaIntegration.Data.AbstractTO))]
        TextArray getRpcs();
    }
}
#pragma warning restore 1591
