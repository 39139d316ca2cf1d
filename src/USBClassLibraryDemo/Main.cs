/*
 * Runs as a hidden tray form that watches USB plug events and, when a matching token is present,
 * opens it through a PKCS#11 library and acts on pending requests from a SOAP service. The
 * constructor registers attach and removal handlers with USBClass, whose events are driven by
 * WndProc passing it every window message, and then checks once for a token already plugged in.
 * Connect does all token work in one synchronous pass: it opens the library and a session, asks
 * the service for an unlock PIN and, if the user agrees, resets the user PIN with the SO PIN; it
 * then asks for a pending certificate renewal or change and, if accepted, imports the new
 * certificate and deletes the old one. The service client and the PKCS#11 object are kept in
 * fields so Disconnect and form closing can release them. User input and messages go through modal
 * dialogs, each wrapped so that a failure yields null or false and ends that step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using USBClassLibrary;
using System.Resources;

namespace USBClassLibraryDemo
{
    public partial class Main : Form
    {
        #region Variables
        /// <summary>
        /// The pair of IDs passed to every GetUSBDevice lookup in this class: at startup, on attach
        /// and on removal.
        /// </summary>
        private const uint MyDeviceVID = 0x25DD; // 9693 0x25DD
        private const uint MyDevicePID = 0x2371; // 9073 0x2371
        /// <summary>
        /// Raises the attach and removal events handled below; it only sees device changes because
        /// WndProc hands it each window message.
        /// </summary>
        private USBClass USBPort;
        /// <summary>
        /// Filled through ref by each GetUSBDevice call; nothing in this class reads it afterwards.
        /// </summary>
        private List<USBClass.DeviceProperties> ListOfUSBDeviceProperties;
        /// <summary>
        /// Means a matching device was found, not that Connect finished its work; it gates the
        /// attach handler so only the first matching attach runs Connect.
        /// </summary>
        private bool MyUSBDeviceConnected;
        /// <summary>
        /// Assigned inside Connect's using statement, so it is disposed when that block ends;
        /// Disconnect disposes it too if it is non-null.
        /// </summary>
        private Net.Pkcs11Interop.HighLevelAPI.Pkcs11 pkcs11 = null;
        #endregion

        /// <summary>
        /// Created anew by each Connect that reaches the service; kept in a field so Disconnect and
        /// Form1_FormClosing can close it. Null until the first such Connect.
        /// </summary>
        private PluginEvroDex.TMSAdmin.RAAdminServiceSoapClient client = null;

        /// <summary>
        /// Order matters here: the handlers are attached before RegisterForDeviceChange so no event
        /// is missed, and the initial check runs last, synchronously, so any dialogs Connect opens
        /// appear before the form finishes loading.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            USBPort = new USBClass();

            ListOfUSBDeviceProperties = new List<USBClass.DeviceProperties>();

            USBPort.USBDeviceAttached +=
                new USBClass.USBDeviceEventHandler(USBPort_USBDeviceAttached);

            USBPort.USBDeviceRemoved +=
                new USBClass.USBDeviceEventHandler(USBPort_USBDeviceRemoved);

            // Reading this.Handle makes sure the window handle exists, since the device-change
            // registration needs a window to receive its messages.
            USBPort.RegisterForDeviceChange(true, this.Handle);

            //Check if MyUSBDevice is already connected	
            // A token already plugged in at launch sets the flag, so attaching another device does
            // not run the whole check again.
            MyUSBDeviceConnected = USBTryMyDeviceConnection();
        }

        /// <summary>
        /// Check for USB Device connection
        /// </summary>
        /// <returns></returns>
        private bool USBTryMyDeviceConnection()
        {
            // On a match Connect runs its full pass and true is returned even if Connect stopped
            // early, for example when the library file is missing.
            if (USBClass.GetUSBDevice(MyDeviceVID, MyDevicePID, ref this.ListOfUSBDeviceProperties, false))
            {
                this.Connect();
                return true;
            }
            // At startup both client and pkcs11 are still null, so this call does nothing then;
            // later it releases whatever the last Connect left behind.
            this.Disconnect();
            return false;
        }

        /// <summary>
        /// USB Device was attached. Try to connect to our device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void USBPort_USBDeviceAttached(object sender, USBClass.USBDeviceEventArgs e)
        {
            // Attaching any USB device fires this event; once the flag is true, further attaches
            // are ignored until a removal clears it.
            if (MyUSBDeviceConnected == false)
            {
                if (USBTryMyDeviceConnection() == true)
                {
                    MyUSBDeviceConnected = true;
                }
            }
        }

        /// <summary>
        /// USB device was removed. If exists, close connection to this device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void USBPort_USBDeviceRemoved(object sender, USBClass.USBDeviceEventArgs e)
        {
            //Close only if not exists anymore
            if (USBClass.GetUSBDevice(
                MyDeviceVID,
                MyDevicePID,
                ref ListOfUSBDeviceProperties, false) == false)
            {
                // Removing some other device leaves the flag and the connection alone, because the
                // lookup above still finds the matching device.
                MyUSBDeviceConnected = false;

                Disconnect();
            }
        }

        /// <summary>
        /// Windows Procedure
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The value set by ProcessWindowsMessage is not checked; base.WndProc runs for every
            // message either way.
            bool processed = false;
            USBPort.ProcessWindowsMessage(m.Msg, m.WParam, m.LParam, ref processed);

            base.WndProc(ref m);
        }

        /// <summary>
        /// Only closes the service client; pkcs11 is not touched here.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (client != null)
            {
                client.Close();
            }
        }
        /// <summary>
        /// A field initializer, so it is read from the app settings before the constructor body
        /// runs, and is already set when the constructor's first Connect call uses it.
        /// </summary>
        string library = System.Configuration.ConfigurationManager.AppSettings["Pkcs11Library"];
        /// <summary>
        /// Every exit is a plain return, so a missing library, no slot, a refused prompt or a null
        /// PIN dialog all end the pass quietly apart from any message shown. Exceptions not caught
        /// inside reach the outer catch.
        /// </summary>
        private void Connect()
        {
            try
            {
                // Without the library file no PKCS#11 call is attempted; the user sees a notice
                // and the method ends.
                if (!System.IO.File.Exists(library))
                {
                    this.ShowNotific("Yêu cầu cài đặt phần mềm Token Manager EvroDex!", "Thông báo");
                    return;
                }
                using (pkcs11 = new Net.Pkcs11Interop.HighLevelAPI.Pkcs11(library, false))
                {
                    // A null slot, meaning no slot was found, ends the pass with no message.
                    Net.Pkcs11Interop.HighLevelAPI.Slot slot = Helpers.FindSlot(pkcs11);
                    if (slot == null)
                    {
                        return;
                    }
                    // The false argument asks for a read-write session, which InitPin,
                    // CreateObject and DestroyObject below all need.
                    using (Net.Pkcs11Interop.HighLevelAPI.Session session = slot.OpenSession(false))
                    {
                        string serialNumber = string.Empty;
                        if (slot != null)
                        {
                            // The token serial number is the key for every service call below:
                            // unlock PIN, SO PIN, unlock result and pending certificate change.
                            serialNumber = slot.GetTokenInfo().SerialNumber;
                        }
                        else
                        {
                            return;
                        }
                        // These ServicePointManager settings are process-wide, so they also apply
                        // to any other HTTP traffic in the process.
                        System.Net.ServicePointManager.CheckCertificateRevocationList = false;
                        System.Net.ServicePointManager.Expect100Continue = true;
                        System.ServiceModel.BasicHttpBinding basicHttpBinding = new System.ServiceModel.BasicHttpBinding();
                        // Every size and quota limit is raised to 2,000,000,000, just under
                        // int.MaxValue of 2,147,483,647, so large replies such as the DataTable
                        // and base64 certificate are not rejected by default limits.
                        basicHttpBinding.MaxReceivedMessageSize = 2000000000L;
                        basicHttpBinding.MaxBufferSize = 2000000000;
                        basicHttpBinding.ReaderQuotas.MaxStringContentLength = 2000000000;
                        basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = 2000000000;
                        basicHttpBinding.ReaderQuotas.MaxDepth = 2000000000;
                        basicHttpBinding.ReaderQuotas.MaxBytesPerRead = 2000000000;
                        basicHttpBinding.ReaderQuotas.MaxArrayLength = 2000000000;
                        basicHttpBinding.MaxBufferPoolSize = 2000000000L;
                        basicHttpBinding.TransferMode = System.ServiceModel.TransferMode.Buffered;
                        // Transport mode means HTTPS, so the TMSUrl setting must be an https
                        // address; otherwise creating the client throws, and the catch below shows
                        // the connection notice.
                        basicHttpBinding.Security = new System.ServiceModel.BasicHttpSecurity
                        {
                            Mode = System.ServiceModel.BasicHttpSecurityMode.Transport,
                            Transport = new System.ServiceModel.HttpTransportSecurity
                            {
                                ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None,
                                ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.None,
                                Realm = string.Empty
                            },
                            Message = new System.ServiceModel.BasicHttpMessageSecurity
                            {
                                ClientCredentialType = System.ServiceModel.BasicHttpMessageCredentialType.UserName,
                                AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default
                            }
                        };
                        try
                        {
                            this.client = new PluginEvroDex.TMSAdmin.RAAdminServiceSoapClient(basicHttpBinding, new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings["TMSUrl"]));
                            this.client.Open();
                        }
                        catch (Exception exp)
                        {
                            this.ShowNotific("Lỗi kết nối đến TMS!\nVui lòng kiểm tra lại đường truyền", "Thông báo");
                            return;
                        }
                        // The empty string means there is no unlock request; the flow then goes
                        // straight to the certificate check.
                        string unlockPin = this.client.GetUnlockPin(serialNumber);
                        if (unlockPin != "")
                        {
                            if (this.ShowQues("Bạn có một yêu cầu mở khóa token\nBạn có đồng ý mở khóa không?", "Mở khóa Token"))
                            {
                                try
                                {
                                    string userPinNewToken = this.GetUserPinNewToken();
                                    if (userPinNewToken == null)
                                    {
                                        return;
                                    }
                                    // The SO login, InitPin and Logout must run in this order:
                                    // InitPin sets a new user PIN only inside an SO session, and
                                    // logging out frees the session for the user login that the
                                    // certificate step may need later.
                                    string sopin = this.client.GetSOPIN(serialNumber, unlockPin);
                                    session.Login(Net.Pkcs11Interop.Common.CKU.CKU_SO, sopin);
                                    session.InitPin(userPinNewToken);
                                    session.Logout();
                                    // Reports the unlock to the service only after the token has
                                    // accepted the new PIN; a failure before this point leaves the
                                    // server request pending.
                                    this.client.SetUnlockResult(serialNumber, unlockPin);
                                    this.ShowNotific("Token đã được mở khóa thành công!", "Mở khóa Token");
                                }
                                catch (Net.Pkcs11Interop.Common.Pkcs11Exception ex)
                                {
                                    // A wrong SO PIN shows a notice but does not return, so the
                                    // pass goes on to the certificate check below; a removed token
                                    // or any other PKCS#11 error ends it.
                                    if (ex.RV == Net.Pkcs11Interop.Common.CKR.CKR_PIN_INCORRECT)
                                    {
                                        this.ShowNotific("Mã SOPIN sai!", "Thông báo");
                                    }
                                    else
                                    {
                                        if (ex.RV == Net.Pkcs11Interop.Common.CKR.CKR_DEVICE_REMOVED)
                                        {
                                            this.ShowNotific("Token đã được rút ra!", "Thông báo");
                                            return;
                                        }
                                        this.ShowNotific("Lỗi: " + ex.Message, "Thông báo");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Declining the unlock ends the whole pass, so the certificate
                                // check is skipped too.
                                return;
                            }
                        }
                        // Only a table with exactly one row is acted on; null, zero rows or
                        // several rows skip the certificate step and Connect ends normally.
                        System.Data.DataTable serviceExtendCustomerChange = this.client.GetServiceExtendCustomerChange(serialNumber);
                        string certificateID = string.Empty;
                        string serviceCode = string.Empty;
                        string serviceID = string.Empty;
                        string certificateSN = string.Empty;
                        string certificateSNold = string.Empty;
                        if (serviceExtendCustomerChange != null && serviceExtendCustomerChange.Rows.Count == 1)
                        {
                            certificateID = serviceExtendCustomerChange.Rows[0]["certificateID"].ToString();
                            serviceID = serviceExtendCustomerChange.Rows[0]["serviceID"].ToString();
                            serviceCode = serviceExtendCustomerChange.Rows[0]["serviceCode"].ToString();
                            certificateSN = serviceExtendCustomerChange.Rows[0]["certificateSN"].ToString();
                            certificateSNold = serviceExtendCustomerChange.Rows[0]["certificateSNold"].ToString();
                            string message = string.Empty;
                            // If the token already holds the new certificate, the service record
                            // is updated without prompting and the pass ends.
                            if (this.getCerificateBySN(session, certificateSN))
                            {
                                this.client.UpdateUsersExtendCustomerChange(certificateID, serialNumber, certificateSN, serviceID);
                                return;
                            }
                            // Code 2 and code 3 only pick the prompt text; the steps that follow
                            // are the same for both. Any other code ends the pass silently.
                            switch (serviceCode)
                            {
                                case "2":
                                    message = "Token có một yêu cầu gia hạn chứng thư số\nBạn có đồng ý gia hạn hay không?";
                                    break;
                                case "3":
                                    message = "Token có một yêu cầu thay đổi thông tin chứng thư số\nBạn có đồng ý thay đổi hay không?";
                                    break;
                                default:
                                    return;
                            }
                            if (this.ShowQues(message, "Gia hạn/Thay đổi thông tin chứng thư số"))
                            {
                                // The user picks which certificate on the token to replace; a null
                                // result ends the pass.
                                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = this.GetCertificate(session);
                                if (certificate == null)
                                {
                                    return;
                                }
                                // X509Certificate2.SerialNumber is a hex string, so lowercasing
                                // makes the compare case-insensitive, for example "0A1B" against
                                // "0a1b" matches.
                                if (certificate.SerialNumber.ToLower() != certificateSNold.ToLower())
                                {
                                    this.ShowNotific("Chứng thư số không thuộc trong danh sách cập nhật", "Thông báo");
                                    return;
                                }
                                bool askPin = true;
                                string userPinToken;
                                // Every path through the body either clears askPin or returns,
                                // so the loop body runs at most once and a wrong PIN ends the
                                // run rather than asking again.
                                do
                                {
                                    userPinToken = this.GetUserPinToken();
                                    if (userPinToken == null)
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        // The user login stays in effect for the import and delete
                                        // below; the session is not logged out before it is
                                        // disposed.
                                        session.Login(Net.Pkcs11Interop.Common.CKU.CKU_USER, userPinToken);
                                        askPin = false;
                                    }
                                    catch (Net.Pkcs11Interop.Common.Pkcs11Exception ex2)
                                    {
                                        if (ex2.RV == Net.Pkcs11Interop.Common.CKR.CKR_PIN_INCORRECT)
                                        {
                                            this.ShowNotific("Mã PIN sai!", "Thông báo");
                                        }
                                        else if (ex2.RV == Net.Pkcs11Interop.Common.CKR.CKR_DEVICE_REMOVED)
                                        {
                                            this.ShowNotific("Token đã được rút ra!", "Thông báo");
                                        }
                                        else
                                        {
                                            this.ShowNotific("Error: " + ex2.Message, "Thông báo");
                                        }
                                        return;
                                    }
                                }
                                while (askPin);
                                System.Security.Cryptography.X509Certificates.X509Certificate2 x509Certificate = null;
                                try
                                {
                                    // A value that is not valid base64 or not a DER certificate
                                    // throws here and is reported as invalid server data.
                                    string certificateBase64 = this.client.GetCert(serviceID);
                                    x509Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(Convert.FromBase64String(certificateBase64));
                                }
                                catch (Exception exp2)
                                {
                                    this.ShowNotific("Dữ liệu chứng thư số trên server không hợp lệ!", "Thông báo");
                                    return;
                                }
                                try
                                {
                                    // Import runs before delete. If the import throws, the old
                                    // certificate is still on the token, and the exception
                                    // reaches the outer handler.
                                    this.ImportCertificate(session, x509Certificate.RawData);
                                    this.DeleteCertificate(session, certificate);
                                    // The server is told about the change only when the new serial
                                    // is found on the token after the delete; otherwise no success
                                    // notice is shown.
                                    if (this.getCerificateBySN(session, certificateSN.ToLower()))
                                    {
                                        this.client.UpdateUsersExtendCustomerChange(certificateID, serialNumber, certificateSN, serviceID);
                                        this.ShowNotific("Cập nhật chứng thư số thành công!", "Gia hạn/Thay đổi thông tin chứng thư số");
                                    }
                                }
                                catch (Exception exp3)
                                {
                                    // Sends any failure from import, delete or the service update
                                    // to the outer handler, which shows its message.
                                    throw exp3;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception exp4)
            {
                // The type compare is exact, so only a Pkcs11Exception itself ends silently here;
                // any other exception type falls through to the message checks.
                if (exp4.GetType() == typeof(Net.Pkcs11Interop.Common.Pkcs11Exception))
                {
                    return;
                }
                // The match is case-sensitive on the word as written; any other message is shown
                // in full by the line after.
                if (exp4.Message.Contains("timeout"))
                {
                    this.ShowNotific("Thời gian kết nối quá lâu!\nVui lòng kiểm tra lại đường truyền internet và cắm lại token", "Thông báo");
                    return;
                }
                this.ShowNotific("Lỗi :" + exp4.Message, "Thông báo");
            }
        }

        /// <summary>
        /// Scans every X.509 certificate object stored on the token, parses its CKA_VALUE and
        /// returns true at the first one whose hex serial equals SN ignoring case. It returns false
        /// when the token holds no certificates or none match.
        /// </summary>
        public bool getCerificateBySN(Net.Pkcs11Interop.HighLevelAPI.Session session, string SN)
        {
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> searchTemplate = new List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute>();
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CLASS, Net.Pkcs11Interop.Common.CKO.CKO_CERTIFICATE));
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_TOKEN, true));
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CERTIFICATE_TYPE, Net.Pkcs11Interop.Common.CKC.CKC_X_509));
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectHandle> certificates = session.FindAllObjects(searchTemplate);
            if (certificates.Count > 0)
            {
                List<Net.Pkcs11Interop.Common.CKA> attributes = new List<Net.Pkcs11Interop.Common.CKA>();
                attributes.Add(Net.Pkcs11Interop.Common.CKA.CKA_VALUE);
                foreach (Net.Pkcs11Interop.HighLevelAPI.ObjectHandle objectHandle in certificates)
                {
                    // Only CKA_VALUE is requested, so index 0 is always that attribute's DER
                    // bytes.
                    List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> attributeValue = session.GetAttributeValue(objectHandle, attributes);
                    System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(attributeValue[0].GetValueAsByteArray());
                    if (certificate.SerialNumber.ToLower() == SN.ToLower()) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same token-wide certificate search as getCerificateBySN, but compares trimmed
        /// serials and destroys every object that matches, so duplicate copies of one serial are
        /// all removed.
        /// </summary>
        public void DeleteCertificate(Net.Pkcs11Interop.HighLevelAPI.Session session, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> searchTemplate = new List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute>();
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CLASS, Net.Pkcs11Interop.Common.CKO.CKO_CERTIFICATE));
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_TOKEN, true));
            searchTemplate.Add(new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CERTIFICATE_TYPE, Net.Pkcs11Interop.Common.CKC.CKC_X_509));
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectHandle> certificates = session.FindAllObjects(searchTemplate);
            // Throws when the token has no certificates at all, so Connect's outer handler shows
            // this message instead of a silent no-op.
            if (certificates.Count == 0)
            {
                throw new Exception("Không tồn tại chứng thư số trong token");
            }
            bool deleted = false;
            foreach (Net.Pkcs11Interop.HighLevelAPI.ObjectHandle objectHandle in certificates)
            {
                List<Net.Pkcs11Interop.Common.CKA> attributes = new List<Net.Pkcs11Interop.Common.CKA>();
                attributes.Add(Net.Pkcs11Interop.Common.CKA.CKA_VALUE);
                List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> attributeValue = session.GetAttributeValue(objectHandle, attributes);
                System.Security.Cryptography.X509Certificates.X509Certificate2 x509Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(attributeValue[0].GetValueAsByteArray());
                if (x509Certificate.SerialNumber.Trim().ToLower() == certificate.SerialNumber.Trim().ToLower())
                {
                    session.DestroyObject(objectHandle);
                    deleted = true;
                }
            }
            // Throws if no serial matched, which Connect reports as an error after the new
            // certificate has already been written.
            if (!deleted)
            {
                throw new Exception("Không tìm thấy chứng thư số cần xóa sau khi cập nhật");
            }
        }

        /// <summary>
        /// Links the new certificate to its key pair on the token: the RSA public key in the
        /// certificate is matched against public key objects by modulus and exponent, and the new
        /// certificate object copies that key's CKA_LABEL and CKA_ID. The returned handle is not
        /// used by Connect.
        /// </summary>
        public Net.Pkcs11Interop.HighLevelAPI.ObjectHandle ImportCertificate(Net.Pkcs11Interop.HighLevelAPI.Session session, byte[] certificate)
        {
            Org.BouncyCastle.X509.X509CertificateParser x509CertificateParser = new Org.BouncyCastle.X509.X509CertificateParser();
            Org.BouncyCastle.X509.X509Certificate x509Certificate = x509CertificateParser.ReadCertificate(certificate);
            Org.BouncyCastle.Crypto.AsymmetricKeyParameter publicKey = x509Certificate.GetPublicKey();
            if (!(publicKey is Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters))
            {
                // Any non-RSA key, for example EC, throws before the token is searched.
                throw new NotSupportedException("Currently only RSA keys are supported");
            }
            Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters rsaKeyParameters = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)publicKey;
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> searchTemplate = new List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute>
            {
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CLASS, Net.Pkcs11Interop.Common.CKO.CKO_PUBLIC_KEY),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_KEY_TYPE, Net.Pkcs11Interop.Common.CKK.CKK_RSA),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_MODULUS, rsaKeyParameters.Modulus.ToByteArrayUnsigned()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_PUBLIC_EXPONENT, rsaKeyParameters.Exponent.ToByteArrayUnsigned())
            };
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectHandle> publicKeys = session.FindAllObjects(searchTemplate);
            // If no public key on the token matches, the certificate is not stored, and the
            // exception reaches the caller before the old certificate is deleted.
            if (publicKeys.Count == 0)
            {
                throw new Exception("không tìm thấy cặp key tương ứng với chứng thư số cần cập nhật");
            }
            // When several public key objects match, the first returned is used for the label and
            // ID.
            Net.Pkcs11Interop.HighLevelAPI.ObjectHandle objectHandle = publicKeys[0];
            List<Net.Pkcs11Interop.Common.CKA> attributes = new List<Net.Pkcs11Interop.Common.CKA>();
            attributes.Add(Net.Pkcs11Interop.Common.CKA.CKA_LABEL);
            attributes.Add(Net.Pkcs11Interop.Common.CKA.CKA_ID);
            // Requested in the order label, ID, so index 0 is the label and index 1 is the ID in
            // the template below.
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> attributeValue = session.GetAttributeValue(objectHandle, attributes);
            List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute> certificateTemplate = new List<Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute>
            {
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CLASS, Net.Pkcs11Interop.Common.CKO.CKO_CERTIFICATE),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_TOKEN, true),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_PRIVATE, false),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_MODIFIABLE, false),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_LABEL, attributeValue[0].GetValueAsString()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_CERTIFICATE_TYPE, Net.Pkcs11Interop.Common.CKC.CKC_X_509),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_SUBJECT, x509Certificate.SubjectDN.GetDerEncoded()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_ID, attributeValue[1].GetValueAsByteArray()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_ISSUER, x509Certificate.IssuerDN.GetDerEncoded()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_SERIAL_NUMBER, x509Certificate.SerialNumber.ToByteArrayUnsigned()),
                new Net.Pkcs11Interop.HighLevelAPI.ObjectAttribute(Net.Pkcs11Interop.Common.CKA.CKA_VALUE, x509Certificate.GetEncoded())
            };
            // Created with CKA_TOKEN true so the certificate is stored on the device rather than
            // only for this session.
            return session.CreateObject(certificateTemplate);
        }
        /// <summary>
        /// Returns whatever the dialog's selectedSigningCert holds once the dialog closes; an
        /// exception while building or showing it gives null, which Connect treats as a reason to
        /// stop.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificate(Net.Pkcs11Interop.HighLevelAPI.Session session)
        {
            try
            {
                CertificateSelection certificateSelection = new CertificateSelection(session);
                certificateSelection.ShowDialog();
                return certificateSelection.selectedSigningCert;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the dialog's UserPin after it closes; an exception gives null, which ends the
        /// renewal step in Connect.
        /// </summary>
        private string GetUserPinToken()
        {
            try
            {
                PinUsbToken pinUsbToken = new PinUsbToken();
                pinUsbToken.ShowDialog();
                return pinUsbToken.UserPin;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Blocks until the user closes the notice, so Connect does not go on meanwhile; if the
        /// notice form itself fails, a plain message box shows the error and stack trace.
        /// </summary>
        private void ShowNotific(string message , string title)
        {
            try
            {
                PluginEvroDex.Notification notification = new PluginEvroDex.Notification(message, title);
                notification.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ":" + ex.StackTrace, "thong bao", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// An exception counts as a refusal, so Connect stops rather than going ahead without the
        /// user's answer.
        /// </summary>
        private bool ShowQues(string message, string title)
        {
            try
            {
                PluginEvroDex.Question question = new PluginEvroDex.Question(message, title);
                question.ShowDialog();
                return question.OK;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern as GetUserPinToken, using the dialog for the new user PIN; null makes the
        /// unlock branch return before the SO PIN is requested.
        /// </summary>
        private string GetUserPinNewToken()
        {
            try
            {
                PinNewUsbToken pinNewUsbToken = new PinNewUsbToken();
                pinNewUsbToken.ShowDialog();
                return pinNewUsbToken.UserPin;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception from closing the client or disposing pkcs11 is swallowed, so removal
        /// handling and the startup check never fail here.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                if(client != null)
                {
                    client.Close();
                }
                if(pkcs11 != null)
                {
                    pkcs11.Dispose();
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Any resize, including the minimize set by the designer, hides the window, leaving only
        /// the tray icon.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            this.Hide();
            if (this.WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                this.Hide();
            }

        }

        /// <summary>
        /// Makes sure a form that starts out in Normal state is minimized and hidden at load as
        /// well.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if(this.WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                this.Hide();
            }
        }
    }
}
