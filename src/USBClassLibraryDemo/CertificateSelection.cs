/*
 * Lets the user pick one X.509 certificate from those stored on a PKCS#11 token. The constructor
 * searches the open session it is given and fills a private list and the list box in step, so each
 * row index is also a list index. The OK handler reads the chosen certificate back through that
 * index.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace USBClassLibraryDemo
{
    public partial class CertificateSelection : Form
    {
        private readonly List<X509Certificate2> certificates = new List<X509Certificate2>();

        /// <summary>
        /// The certificate picked when the user pressed OK; null when the dialog was cancelled.
        /// </summary>
        public X509Certificate2 selectedSigningCert = null;

        /// <summary>
        /// Lists every X.509 certificate object stored on the token, by subject and serial.
        /// </summary>
        public CertificateSelection(Session session)
        {
            InitializeComponent();
            List<ObjectAttribute> template = new List<ObjectAttribute>
            {
                new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                new ObjectAttribute(CKA.CKA_TOKEN, true),
                new ObjectAttribute(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509)
            };
            foreach (ObjectHandle objectHandle in session.FindAllObjects(template))
            {
                // Only CKA_VALUE is requested, so element [0] holds the certificate's DER bytes.
                byte[] value = session.GetAttributeValue(objectHandle, new List<CKA> { CKA.CKA_VALUE })[0].GetValueAsByteArray();
                X509Certificate2 certificate = new X509Certificate2(value);
                this.certificates.Add(certificate);
                this.lstCertificates.Items.Add(certificate.Subject + " - " + certificate.SerialNumber);
            }
            if (this.certificates.Count > 0)
            {
                this.lstCertificates.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no certificates found, SelectedIndex is -1, so selectedSigningCert stays null
            // even though the button still closes the dialog with OK.
            if (this.lstCertificates.SelectedIndex >= 0)
            {
                this.selectedSigningCert = this.certificates[this.lstCertificates.SelectedIndex];
            }
        }
    }
}
