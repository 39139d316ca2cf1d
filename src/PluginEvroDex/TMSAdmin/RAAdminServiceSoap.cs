using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Data;

namespace PluginEvroDex.TMSAdmin
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "TMSAdmin.RAAdminServiceSoap")]
    public interface RAAdminServiceSoap
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCert", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetCert(string serviceID);

        
        [XmlSerializerFormat(SupportFaults = true)]
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetServiceExtendCustomerChange", ReplyAction = "*")]
        System.Data.DataTable GetServiceExtendCustomerChange(string serialToken);
    
        
        [XmlSerializerFormat(SupportFaults = true)]
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetServiceExtendOffline", ReplyAction = "*")]
        System.Data.DataTable GetServiceExtendOffline(string sWhere);
        
        [XmlSerializerFormat(SupportFaults = true)]
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetServiceCustomerChangeOffline", ReplyAction = "*")]
        System.Data.DataTable GetServiceCustomerChangeOffline(string sWhere);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/UpdateUsersExtendCustomerChange", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string UpdateUsersExtendCustomerChange(string certID, string serialToken, string serialCert, string serviceID);
        
        [XmlSerializerFormat(SupportFaults = true)]
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetUnlockPin", ReplyAction = "*")]
        string GetUnlockPin(string formFactorSN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetSOPIN", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetSOPIN(string formFactorSN, string serviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/SetUnlockResult", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string SetUnlockResult(string formFactorSN, string serviceID);
    }
}
