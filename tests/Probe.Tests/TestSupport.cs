/*
 * Shared setup for tests of the probe plug-in. The constructor deletes all stored probe and sensor
 * items and resets the licence manager singleton by reflection. It also redirects the console,
 * where the VMS log lands here, into a synchronized buffer read through Log, and records every
 * event sent to the Event Server. Helpers license the manager by writing its private fields and
 * create or edit probes through the real ProbeItemManager detail control. They also start
 * background plug-ins, which Dispose closes before unregistering and clearing the store. All this
 * state is process-wide, which is why the assembly disables parallel tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Probe.Admin;
using Probe.Background;
using Probe.License;
using QLicense;
using TORDABEX.License.Probe;
using TORDABEX.Probe.Utils.Log;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Probe.Tests
{
    /// <summary>
    /// Each test starts unlicensed with an empty configuration store, and records the VMS log
    /// (the console) and the events sent to the Event Server.
    /// </summary>
    public abstract class ProbeTestBase : IDisposable
    {
        /// <summary>
        /// Saved so Dispose can restore the console.
        /// </summary>
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        /// <summary>
        /// Filled on the receiver's thread and read by the test, so each access locks it.
        /// </summary>
        private readonly List<EventHeader> _events = new List<EventHeader>();
        /// <summary>
        /// The registration token, kept so Dispose can unregister this test's receiver.
        /// </summary>
        private readonly object _eventsReceiver;
        private readonly List<ProbeBackgroundPlugin> _plugins = new List<ProbeBackgroundPlugin>();

        protected ProbeTestBase()
        {
            ClearStore();
            // Nulls the static singleton so the next Instance call builds a fresh, unlicensed
            // manager.
            SetField(typeof(ProbeLicenseManager), null, "_instance", null);
            // Synchronized because plug-in threads write to the log while the test reads it.
            Console.SetOut(TextWriter.Synchronized(_log));
            Logger.LogInMilestone(true, EnvironmentManager.Instance.Log);
            _eventsReceiver = EnvironmentManager.Instance.RegisterReceiver(OnEvent, new MessageIdFilter(MessageId.Server.NewEventCommand));
        }

        public virtual void Dispose()
        {
            // Closes every started plug-in and waits 1.5 s so their loops finish before the store
            // is cleared and the device goes away. The wait is skipped when none was started.
            foreach (var plugin in _plugins)
                plugin.Close();
            if (_plugins.Count > 0)
                Thread.Sleep(1500);
            EnvironmentManager.Instance.UnRegisterReceiver(_eventsReceiver);
            Console.SetOut(_console);
            ClearStore();
        }

        protected string Log => _log.ToString();

        /// <summary>
        /// The messages of the events whose source is the item, in the order they were sent.
        /// </summary>
        protected List<string> EventsOf(Item item)
        {
            // Matches on ObjectId alone and copies under the lock, so the caller gets a stable
            // list while events keep arriving.
            lock (_events)
                return _events.Where(e => e.Source.FQID.ObjectId == item.FQID.ObjectId).Select(e => e.Message).ToList();
        }

        private object OnEvent(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            lock (_events)
                _events.Add(((AnalyticsEvent)message.Data).EventHeader);
            return null;
        }

        protected static bool Eventually(Func<bool> condition, int seconds = 15)
        {
            // Polls every 100 ms until the deadline, 15 s by default. One last check after it
            // still counts a condition that turns true at the very end.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
                if (condition())
                    return true;
            return condition();
        }

        /// <summary>
        /// Puts the licence manager in the state that a valid licence leaves it in: the test's own
        /// call, behind the check, as no licence ships.
        /// </summary>
        internal static ProbeLicenseManager License(int probes, LicenseStatus status = LicenseStatus.VALID, bool activada = true, bool temporal = false, int days = 0, int createdDaysAgo = 0)
        {
            // Creates the singleton if the constructor's reset left it null.
            var manager = ProbeLicenseManager.Instance;
            // createdDaysAgo is subtracted from today, so 30 gives a creation date 30 days back.
            var license = new ProbeLicenseEntity { Activada = activada, Temporal = temporal, NumProbes = probes, NumDiasActivo = days, CreateDateTime = DateTime.Today.AddDays(-createdDaysAgo) };
            SetField(typeof(ProbeLicenseManager), manager, "_license", license);
            SetField(typeof(ProbeLicenseManager), manager, "_status", status);
            SetField(typeof(ProbeLicenseManager), manager, "_numItemsLicenciados", probes);
            // This text is what the non-valid status messages are formatted with.
            SetField(typeof(ProbeLicenseManager), manager, "_lastmessage", "parser message");
            return manager;
        }

        protected ProbeBackgroundPlugin StartBackground()
        {
            var plugin = new ProbeBackgroundPlugin();
            // Recorded before Init, so Dispose closes it even if Init throws.
            _plugins.Add(plugin);
            plugin.Init();
            return plugin;
        }

        internal static FQID NewProbeFQID()
        {
            // A new object id under the master site with an empty parent id, of the probe kind.
            return new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, ProbeCommonDefinitions.ProbeKind);
        }

        /// <summary>
        /// Creates a probe through ProbeItemManager and saves it through its detail control, with
        /// a working device's settings changed by <paramref name="typed"/>.
        /// </summary>
        internal static Item AddProbe(int port, params string[] typed)
        {
            var item = new ProbeItemManager(ProbeCommonDefinitions.ProbeKind).CreateItem(null, NewProbeFQID());
            // Alternating field name and text, making a working device. The typed pairs are
            // appended after these, so a later pair overwrites an earlier one: ("TemperatureLow",
            // "") empties the low limit of 10.
            var fields = new List<string> { "Name", "Room 1", "IPAddress", "127.0.0.1", "PortAddress", port.ToString(), "User", "admin", "Password", "secret",
                "PressureHigh", "1100", "PressureLow", "900", "TemperatureHigh", "30", "TemperatureLow", "10", "HumidityHigh", "80", "HumidityLow", "20" };
            return EditProbe(item, fields.Concat(typed).ToArray());
        }

        /// <summary>
        /// Opens the probe's detail control, types each field (name and text in turn) and saves.
        /// </summary>
        internal static Item EditProbe(Item item, params string[] typed)
        {
            var manager = new ProbeItemManager(ProbeCommonDefinitions.ProbeKind);
            var control = manager.GenerateDetailUserControl();
            manager.FillUserControl(item);
            for (int i = 0; i < typed.Length; i += 2)
                control.Controls.Find("textBox" + typed[i], true).Single().Text = typed[i + 1];
            // Saving must pass validation. The control is released only after the save.
            Assert.True(manager.ValidateAndSaveUserControl());
            manager.ReleaseUserControl();
            // Re-read from the configuration, so callers get the stored item with its children.
            return Configuration.Instance.GetItem(item.FQID);
        }

        internal static Item Sensor(Item probe, Guid kind)
        {
            // Throws unless the probe has exactly one child of that kind.
            return probe.GetChildren().Single(child => child.FQID.Kind == kind);
        }

        internal static void SetField(Type type, object target, string name, object value)
        {
            // Both static and instance flags are set. A null target writes a static field, as with
            // _instance.
            type.GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static void ClearStore()
        {
            // Deletes every stored item of the four kinds, so each test starts with an empty
            // store.
            foreach (var kind in new[] { ProbeCommonDefinitions.ProbeKind, ProbeCommonDefinitions.PressureKind, ProbeCommonDefinitions.TemperatureKind, ProbeCommonDefinitions.HumidityKind })
                foreach (var item in Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, kind))
                    Configuration.Instance.DeleteItemConfiguration(ProbeCommonDefinitions.PluginId, item);
        }
    }
}
