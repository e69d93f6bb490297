/*
 * Side panel control with two buttons that broadcast a view-item control command through the
 * environment's message system: one carries the maximize command, the other the restore command.
 */
using System.Windows;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace Probe.Client
{

    /// <summary>
    /// Interaction logic for ProbeSidePanelWpfUserControl.xaml
    /// </summary>
    public partial class ProbeSidePanelWpfUserControl : SidePanelWpfUserControl
    {
        public ProbeSidePanelWpfUserControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        private void buttonMax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The message names no destination or source. The only difference between the two
            // buttons is the command placed in Data.
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.ViewItemControlCommand) { Data = MessageId.Control.MaximizeCommand });
        }

        private void buttonMin_Click(object sender, RoutedEventArgs e)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.ViewItemControlCommand) { Data = MessageId.Control.RestoreCommand });
        }
    }
}
