namespace USBClassLibraryDemo
{
    partial class PinNewUsbToken
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPin = new System.Windows.Forms.Label();
            this.txtPin = new System.Windows.Forms.TextBox();
            this.lblPinConfirm = new System.Windows.Forms.Label();
            this.txtPinConfirm = new System.Windows.Forms.TextBox();
            this.lblError = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPin
            // 
            this.lblPin.Location = new System.Drawing.Point(12, 15);
            this.lblPin.Name = "lblPin";
            this.lblPin.Size = new System.Drawing.Size(110, 20);
            this.lblPin.Text = "Mã PIN mới:";
            // 
            // txtPin
            // 
            this.txtPin.Location = new System.Drawing.Point(128, 12);
            this.txtPin.Name = "txtPin";
            this.txtPin.Size = new System.Drawing.Size(170, 20);
            this.txtPin.UseSystemPasswordChar = true;
            // 
            // lblPinConfirm
            // 
            this.lblPinConfirm.Location = new System.Drawing.Point(12, 41);
            this.lblPinConfirm.Name = "lblPinConfirm";
            this.lblPinConfirm.Size = new System.Drawing.Size(110, 20);
            this.lblPinConfirm.Text = "Nhập lại mã PIN:";
            // 
            // txtPinConfirm
            // 
            this.txtPinConfirm.Location = new System.Drawing.Point(128, 38);
            this.txtPinConfirm.Name = "txtPinConfirm";
            this.txtPinConfirm.Size = new System.Drawing.Size(170, 20);
            this.txtPinConfirm.UseSystemPasswordChar = true;
            // 
            // lblError
            // 
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(12, 64);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(286, 18);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(128, 86);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.Text = "Đồng ý";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(218, 86);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.Text = "Hủy";
            // 
            // PinNewUsbToken
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 123);
            this.Controls.Add(this.lblPin);
            this.Controls.Add(this.txtPin);
            this.Controls.Add(this.lblPinConfirm);
            this.Controls.Add(this.txtPinConfirm);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PinNewUsbToken";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Đặt mã PIN mới cho Token";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblPin;
        private System.Windows.Forms.TextBox txtPin;
        private System.Windows.Forms.Label lblPinConfirm;
        private System.Windows.Forms.TextBox txtPinConfirm;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
