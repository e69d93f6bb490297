/*
 * Edits a probe item's name, connection and sensor limits in text boxes: FillContent copies an
 * item into them, UpdateItem copies them back, and ClearContent empties them. Each text box except
 * the name box edits the item property whose key is that box's name without its "textBox" prefix.
 * Any change to a box's text raises ConfigurationChangedByUser, including changes made by
 * FillContent and ClearContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace Probe.Admin
{
    /// <summary>
    /// Detail control of a probe: its name, its connection and the high and low limits of its
    /// three sensors. Each other text box is named "textBox" followed by the item property it edits.
    /// </summary>
    public partial class ProbeUserControl : UserControl
    {
        internal event EventHandler ConfigurationChangedByUser;

        public ProbeUserControl()
        {
            InitializeComponent();
        }

        public string DisplayName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        public string PressureHigh => textBoxPressureHigh.Text;
        public string PressureLow => textBoxPressureLow.Text;
        public string TemperatureHigh => textBoxTemperatureHigh.Text;
        public string TemperatureLow => textBoxTemperatureLow.Text;
        public string HumidityHigh => textBoxHumidityHigh.Text;
        public string HumidityLow => textBoxHumidityLow.Text;

        /// <summary>
        /// Only direct children are searched, so this yields the ten boxes from IP address to
        /// humidity low; the type filter skips the labels.
        /// </summary>
        private IEnumerable<TextBox> PropertyTextBoxes => Controls.OfType<TextBox>().Where(textBox => textBox != textBoxName);

        /// <summary>
        /// For example "textBoxPortAddress" gives the key "PortAddress", and "textBoxPressureHigh"
        /// gives "PressureHigh".
        /// </summary>
        private static string PropertyKey(TextBox textBox) => textBox.Name.Substring("textBox".Length);

        private void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
                ConfigurationChangedByUser(this, new EventArgs());
        }

        public void FillContent(Item item)
        {
            textBoxName.Text = item.Name;
            // A missing key gives an empty box, so no value is left over from an item shown
            // earlier.
            foreach (TextBox textBox in PropertyTextBoxes)
                textBox.Text = item.Properties.TryGetValue(PropertyKey(textBox), out string value) ? value : "";
        }

        public void ClearContent()
        {
            textBoxName.Text = "";
            foreach (TextBox textBox in PropertyTextBoxes)
                textBox.Text = "";
        }

        public void UpdateItem(Item item)
        {
            item.Name = DisplayName;
            foreach (TextBox textBox in PropertyTextBoxes)
                item.Properties[PropertyKey(textBox)] = textBox.Text;
        }
    }
}
