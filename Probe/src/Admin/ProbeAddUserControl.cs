using System.Windows.Forms;

namespace Probe.Admin
{
    /// <summary>
    /// Asks for the name of a new probe.
    /// </summary>
    public partial class ProbeAddUserControl : UserControl
    {
        public ProbeAddUserControl()
        {
            InitializeComponent();
        }

        public string ItemName => textBoxName.Text;
    }
}
