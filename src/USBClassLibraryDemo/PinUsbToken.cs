using System.Windows.Forms;

namespace USBClassLibraryDemo
{
    public partial class PinUsbToken : Form
    {
        public PinUsbToken()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The PIN typed when the user pressed OK; null when the dialog was cancelled.
        /// </summary>
        public string UserPin
        {
            get { return this.DialogResult == DialogResult.OK ? this.txtPin.Text : null; }
        }
    }
}
