using System;
using System.Windows.Forms;

namespace USBClassLibraryDemo
{
    public partial class PinNewUsbToken : Form
    {
        public PinNewUsbToken()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The new PIN when the user pressed OK with both entries equal; null when the dialog was cancelled.
        /// </summary>
        public string UserPin
        {
            get { return this.DialogResult == DialogResult.OK ? this.txtPin.Text : null; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.txtPin.Text == "")
            {
                this.lblError.Text = "Mã PIN không được để trống!";
            }
            else if (this.txtPin.Text != this.txtPinConfirm.Text)
            {
                this.lblError.Text = "Mã PIN nhập lại không khớp!";
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
