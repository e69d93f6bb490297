/*
 * Hosts the plug-in in one console process for a manual run. It initialises the definition, starts
 * its service background plug-ins with a receiver that prints each new event, and then walks one
 * probe through the item manager's add and detail steps. When Enter is pressed, it closes the
 * background plug-ins first and then the definition, whose Close empties the node and plug-in
 * lists.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Probe;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;

namespace ProbeHost
{
    /// <summary>
    /// Does the VMS's part, and no more: loads the plug-in, runs its background plug-in as the
    /// Event Server does and its probe node as the Management Client does.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var definition = new ProbeDefinition();
            definition.Init();

            // Event Server
            EnvironmentManager.Instance.RegisterReceiver(PrintEvent, new MessageIdFilter(MessageId.Server.NewEventCommand));
            // Only plug-ins that target the service environment are run, as the Event Server would
            // run them; the list is kept so the same instances are closed at the end.
            var backgroundPlugins = definition.BackgroundPlugins.Where(plugin => plugin.TargetEnvironments.Contains(EnvironmentType.Service)).ToList();
            foreach (var plugin in backgroundPlugins)
                plugin.Init();

            // Management Client
            var manager = definition.ItemNodes[0].ItemManager;
            foreach (EventType eventType in manager.GetKnownEventTypes(CultureInfo.CurrentCulture))
                Console.WriteLine($"Event type: {eventType.Message} ({eventType.ID})");
            // A refused "ADD" menu entry is taken to mean that the licence refuses a new probe.
            if (manager.IsContextMenuValid("ADD"))
            {
                var fqid = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, ProbeCommonDefinitions.ProbeKind);
                var addControl = manager.GenerateAddUserControl(null, fqid);
                if (ShowDialog(addControl) == DialogResult.OK)
                {
                    // The item is built from the add control's entries. The detail control is
                    // generated before FillUserControl fills it, and it is released whether or not
                    // it was confirmed.
                    var item = manager.CreateItem(null, fqid, addControl);
                    var detailControl = manager.GenerateDetailUserControl();
                    manager.FillUserControl(item);
                    if (ShowDialog(detailControl) == DialogResult.OK)
                        manager.ValidateAndSaveUserControl();
                    manager.ReleaseUserControl();
                }
            }
            else
                Console.WriteLine("Adding a probe is refused by the license.");

            Console.WriteLine("Press Enter to close.");
            Console.ReadLine();
            foreach (var plugin in backgroundPlugins)
                plugin.Close();
            definition.Close();
        }

        private static object PrintEvent(Message message, FQID destination, FQID sender)
        {
            var header = ((AnalyticsEvent)message.Data).EventHeader;
            Console.WriteLine($"Event: {header.Message} from {header.Source.Name} {header.CustomTag}");
            return null;
        }

        private static DialogResult ShowDialog(UserControl control)
        {
            using (var form = new Form { Text = "Probe", AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            {
                // The button's DialogResult closes the form with OK, and AcceptButton lets Enter
                // press it; closing the window any other way returns Cancel.
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(control);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog();
            }
        }
    }
}
