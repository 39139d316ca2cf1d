using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace PluginEvroDex.TMSAdmin
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RAAdminServiceSoapClient : ClientBase<RAAdminServiceSoap>, RAAdminServiceSoap
    {
        public RAAdminServiceSoapClient(Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public string GetCert(string serviceID)
        {
            return base.Channel.GetCert(serviceID);
        }

        public System.Data.DataTable GetServiceExtendCustomerChange(string serialToken)
        {
            return base.Channel.GetServiceExtendCustomerChange(serialToken);
        }

        public System.Data.DataTable GetServiceExtendOffline(string sWhere)
        {
            return base.Channel.GetServiceExtendOffline(sWhere);
        }

        public System.Data.DataTable GetServiceCustomerChangeOffline(string sWhere)
        {
            return base.Channel.GetServiceCustomerChangeOffline(sWhere);
        }

        public string UpdateUsersExtendCustomerChange(string certID, string serialToken, string serialCert, string serviceID)
        {
            return base.Channel.UpdateUsersExtendCustomerChange(certID, serialToken, serialCert, serviceID);
        }

        public string GetUnlockPin(string formFactorSN)
        {
            return base.Channel.GetUnlockPin(formFactorSN);
        }

        public string GetSOPIN(string formFactorSN, string serviceID)
        {
            return base.Channel.GetSOPIN(formFactorSN, serviceID);
        }

        public string SetUnlockResult(string formFactorSN, string serviceID)
        {
            return base.Channel.SetUnlockResult(formFactorSN, serviceID);
        }
    }
}
