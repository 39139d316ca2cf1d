using System.Windows.Forms;

namespace PluginEvroDex
{
    public partial class Question : Form
    {
        public Question(string message, string title)
        {
            InitializeComponent();
            this.Text = title;
            this.lblMessage.Text = message;
        }

        /// <summary>
        /// True only when the user pressed "Đồng ý".
        /// </summary>
        public bool OK
        {
            get { return this.DialogResult == DialogResult.Yes; }
        }
    }
}
