/*
 * Exercises the Management Client side of the probe plug-in through ProbeItemManager and the
 * sensor item managers, against the in-memory Configuration. The tests check that adding is
 * limited by the licensed count, that saved probes keep the typed values and have their sensor
 * limits, and the order of notifications on save. They also check that deleting cascades and that
 * the declared event types match the probe states. Each test sets up its state through the base
 * class helpers (License, AddProbe, EditProbe, Sensor), and later assertions read back copies from
 * Configuration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Probe.Admin;
using Probe.Admin.Childs;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;
using static Probe.ProbeCommonDefinitions;

namespace Probe.Tests
{
    /// <summary>
    /// The Management Client, through ProbeItemManager and the sensor managers.
    /// </summary>
    public class AdminTests : ProbeTestBase
    {
        [Fact]
        public void AddingIsAllowedUnderTheLicensedCountAndStoresTheTypedName()
        {
            var manager = new ProbeItemManager(ProbeKind);
            // Before License(2) is called, the context menu refuses ADD.
            Assert.False(manager.IsContextMenuValid("ADD"));

            // A licence for two probes: after the first is created ADD is still valid, and after
            // the second it is refused.
            License(2);
            var fqid = NewProbeFQID();
            var addControl = (ProbeAddUserControl)manager.GenerateAddUserControl(null, fqid);
            // Whatever is typed into the add control's textBoxName becomes the stored item's name.
            addControl.Controls["textBoxName"].Text = "Room 1";
            manager.CreateItem(null, fqid, addControl);
            Assert.Equal("Room 1", Configuration.Instance.GetItem(fqid).Name);
            Assert.True(manager.IsContextMenuValid("ADD"));

            // Created without an add control, this probe still counts toward the licensed two.
            manager.CreateItem(null, NewProbeFQID());
            Assert.False(manager.IsContextMenuValid("ADD"));
        }

        [Fact]
        public void SavingAProbeStoresWhatWasTypedAndGivesItThreeSensorsOnce()
        {
            var probe = AddProbe(8080, "Name", "Room 2", "IPAddress", "127.0.0.1", "User", "operator", "Password", "pw");

            Assert.Equal("Room 2", probe.Name);
            Assert.Equal("127.0.0.1", probe.Properties["IPAddress"]);
            // The port passed to AddProbe is stored as a string under "PortAddress", so 8080
            // becomes "8080".
            Assert.Equal("8080", probe.Properties["PortAddress"]);
            Assert.Equal("operator", probe.Properties["User"]);
            Assert.Equal("pw", probe.Properties["Password"]);
            // TemperatureHigh was not typed, so it holds "30".
            Assert.Equal("30", probe.Properties["TemperatureHigh"]);
            AssertSensors(probe, "1100", "900", "30", "10", "80", "20");

            // AssertSensors checks for exactly three children again, so an edit must update the
            // existing sensors rather than add more.
            probe = EditProbe(probe, "PressureHigh", "1200", "PressureLow", "800", "TemperatureHigh", "40", "TemperatureLow", "5", "HumidityHigh", "90", "HumidityLow", "10");
            AssertSensors(probe, "1200", "800", "40", "5", "90", "10");
        }

        /// <summary>
        /// Limits come in pairs ordered pressure, temperature, humidity, each high then low, and
        /// they are matched with ProbeSettingsKeySensor taken in order of its values. For example,
        /// i = 1 checks the temperature sensor against keys[2] and keys[3] with limits[2] and
        /// limits[3].
        /// </summary>
        private static void AssertSensors(Item probe, params string[] limits)
        {
            Assert.Equal(3, probe.GetChildren().Count);
            var kinds = new[] { PressureKind, TemperatureKind, HumidityKind };
            var keys = (ProbeSettingsKeySensor[])Enum.GetValues(typeof(ProbeSettingsKeySensor));
            for (int i = 0; i < kinds.Length; i++)
            {
                var sensor = Sensor(probe, kinds[i]);
                Assert.Equal(limits[2 * i], sensor.Properties[keys[2 * i].ToString()]);
                Assert.Equal(limits[2 * i + 1], sensor.Properties[keys[2 * i + 1].ToString()]);
            }
        }

        [Fact]
        public void SavingTellsTheBackgroundPluginBeforeItsFourSaves()
        {
            // Created without an add control, so the edit below is the first save that carries a
            // name.
            var item = new ProbeItemManager(ProbeKind).CreateItem(null, NewProbeFQID());
            var seen = new List<string>();
            var serverId = EnvironmentManager.Instance.MasterSite.ServerId;
            MessageCommunicationManager.Start(serverId);
            // Records each admin message with its Reason and whether it carried Data.
            MessageCommunicationManager.Get(serverId).RegisterCommunicationFilter((message, destination, sender) =>
            {
                seen.Add($"admin {message.Reason} {message.Data != null}");
                return null;
            }, new CommunicationIdFilter(ProbeDefinition.MessageFromClientAdmin));
            var changed = EnvironmentManager.Instance.RegisterReceiver((message, destination, sender) =>
            {
                seen.Add("changed");
                return null;
            }, new MessageIdFilter(MessageId.Server.ConfigurationChangedIndication));

            EditProbe(item, "Name", "Room 1");
            // EnvironmentManager is a process-wide singleton, so this receiver is removed to keep
            // it from recording messages after this test.
            EnvironmentManager.Instance.UnRegisterReceiver(changed);

            var update = (int)ProbeDefinition.CapturedataProcess.Update;
            // Configuration sends one changed indication per save, so the expected list means the
            // background plug-in got one Update message carrying data before any of the four
            // saves.
            Assert.Equal(new[] { $"admin {update} True", "changed", "changed", "changed", "changed" }, seen);
        }

        [Fact]
        public void DeletingAProbeRemovesItsSensorsAndASensorManagerSeesOnlyItsOwnKind()
        {
            var first = AddProbe(8080);
            var second = AddProbe(8081);
            var temperatures = new TemperatureItemManager(TemperatureKind);
            Assert.Equal(2, temperatures.GetItems().Count);
            Assert.All(temperatures.GetItems(), sensor => Assert.Equal(TemperatureKind, sensor.FQID.Kind));
            // GetItems with a parent returns only that probe's temperature sensor, not the second
            // probe's.
            Assert.Equal(Sensor(first, TemperatureKind).FQID.ObjectId, temperatures.GetItems(first).Single().FQID.ObjectId);

            var pressures = new PressureItemManager(PressureKind);
            pressures.DeleteItem(Sensor(second, PressureKind));
            // Deleting one sensor leaves its probe with its other two sensors, and only the first
            // probe's pressure sensor remains.
            Assert.Equal(2, second.GetChildren().Count);
            Assert.Single(pressures.GetItems());

            new ProbeItemManager(ProbeKind).DeleteItem(first);
            Assert.Null(Configuration.Instance.GetItem(first.FQID));
            // Deleting a probe also removes its sensors, so only the second probe remains.
            Assert.Empty(first.GetChildren());
            Assert.Single(new ProbeItemManager(ProbeKind).GetItems());
        }

        [Fact]
        public void TwelveEventTypesOfOneGroupAreNamedAfterTheirStates()
        {
            var manager = new ProbeItemManager(ProbeKind);
            var types = manager.GetKnownEventTypes(CultureInfo.InvariantCulture);

            Assert.Equal(12, types.Select(type => type.ID).Distinct().Count());
            Assert.All(types, type => Assert.Equal(EventGroupId, type.GroupID));
            // States whose names start with "Probe_" have no event type. Each remaining state name
            // must appear once as a message, and the sorting makes the comparison independent of
            // order.
            var states = Enum.GetNames(typeof(ProbeState)).Where(name => !name.StartsWith("Probe_"));
            Assert.Equal(states.OrderBy(name => name), types.Select(type => type.Message).OrderBy(name => name));

            var group = manager.GetKnownEventGroups(CultureInfo.InvariantCulture).Single();
            Assert.Equal(EventGroupId, group.ID);
            Assert.Equal("Probe", group.Name);
        }
    }
}
