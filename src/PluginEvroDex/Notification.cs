/*
 * Builds a topmost fixed dialog whose caption and centered label come from the constructor
 * arguments.
 */
using System.Windows.Forms;

namespace PluginEvroDex
{
    public partial class Notification : Form
    {
        public Notification(string message, string title)
        {
            InitializeComponent();
            this.Text = title;
            this.lblMessage.Text = message;
        }
    }
}
