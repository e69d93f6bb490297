/*
 * Runs the background plug-in end to end against a fake probe device on the local machine. Each
 * test sets the device's reading and licenses one probe. It then adds the probe through the admin
 * control and starts the plug-in, and waits with Eventually for events or log lines to appear. The
 * device's Reading and Delay are changed in the middle of a test to drive state changes. Fixed
 * sleeps after a change then prove that no extra or repeated events follow. The base Dispose
 * closes the plug-ins before this class disposes the device.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;
using static Probe.ProbeCommonDefinitions;

namespace Probe.Tests
{
    /// <summary>
    /// The Event Server: ProbeBackgroundPlugin against a probe device on 127.0.0.1.
    /// </summary>
    public class BackgroundTests : ProbeTestBase
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so each test gets its own device.
        /// Its Port is what AddProbe saves into the probe.
        /// </summary>
        private readonly ProbeDevice.ProbeDevice _device = new ProbeDevice.ProbeDevice();

        /// <summary>
        /// Builds the device's semicolon-separated reading. Humidity (45.20) and pressure (1013.25)
        /// stay inside AddProbe's limits of 20–80 and 900–1100, so only the temperature moves a
        /// sensor out of range. With the default temperature limits of 10 and 30, "35.00" is high
        /// and "25.00" is normal.
        /// </summary>
        private static string Reading(string temperature)
        {
            return $"127.0.0.1;Room 1;{temperature}ºC;45.20%;1013.25hPa";
        }

        /// <summary>
        /// Licensed for one probe, adds a probe whose device reads <paramref name="temperature"/>
        /// and starts the background plug-in.
        /// </summary>
        private Item StartOn(string temperature, params string[] typed)
        {
            // Set before the plug-in starts, so its first poll already gets this reading.
            _device.Reading = Reading(temperature);
            // Must come before StartBackground. Without a licence the plug-in refuses to start, as
            // WithoutALicenseNoPollingStarts shows.
            License(1);
            var probe = AddProbe(_device.Port, typed);
            StartBackground();
            return probe;
        }

        public override void Dispose()
        {
            // The base closes the plug-ins and waits for them before the device stops answering.
            base.Dispose();
            _device.Dispose();
        }

        [Fact]
        public void AReadingOverItsLimitSendsHighAndItsReturnSendsNormalOnce()
        {
            // 35.00 is above the TemperatureHigh of 30, so Temperature_High is expected.
            var probe = StartOn("35.00");
            var temperature = Sensor(probe, TemperatureKind);

            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_High")));
            // Checked without waiting, so this relies on the pressure event being recorded by the
            // time the temperature event is seen. A pressure of 1013.25 lies within 900–1100.
            Assert.Contains("Pressure_Normal", EventsOf(Sensor(probe, PressureKind)));
            // The status text carries the reading with its unit.
            Assert.True(Eventually(() => Log.Contains($"ItemStatusChanged {temperature.FQID.ObjectId} '35.00 ºC' icon 00000030-0000-0000-0004-300000000106")));

            // 25.00 lies between 10 and 30, so the sensor returns to normal.
            _device.Reading = Reading("25.00");
            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_Normal")));
            // Spans several more polls. The exact list then shows that each state was sent once,
            // not on every poll.
            Thread.Sleep(2500);
            Assert.Equal(new[] { "Temperature_High", "Temperature_Normal" }, EventsOf(temperature));
        }

        [Fact]
        public void AProbeThatStopsAnsweringIsDeactivatedWithFaultySensorsAndActiveOnItsReturn()
        {
            var probe = StartOn("25.00");
            var temperature = Sensor(probe, TemperatureKind);
            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_Normal")));

            // The deactivation case uses a null reading to model a probe that no longer answers.
            _device.Reading = null;
            Assert.True(Eventually(() => EventsOf(probe).Contains("Probe_Deactive")));
            // Once the probe is lost, the sensor's status shows an empty value with its unit.
            Assert.True(Eventually(() => Log.Contains($"ItemStatusChanged {temperature.FQID.ObjectId} ' ºC' icon 00000030-0000-0000-0004-300000000109")));

            // The same reading as before the loss brings the probe back.
            _device.Reading = Reading("25.00");
            Assert.True(Eventually(() => EventsOf(probe).Contains("Probe_Active")));
        }

        [Fact]
        public void SavingNewLimitsRestartsThePollingWithThem()
        {
            var probe = StartOn("35.00");
            var temperature = Sensor(probe, TemperatureKind);
            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_High")));

            // The old loop is inside a slow poll during the restart's wait, and ends after it.
            _device.Delay = 10000;
            // Gives the old loop time to enter the 10-second poll, so the restart below waits on a
            // poll that is still running.
            Thread.Sleep(2000);
            // Raising the high limit to 40 makes 35.00 normal. Saving through the detail control
            // is what restarts the polling.
            EditProbe(probe, "TemperatureHigh", "40");
            // Reset so that polls from the new loop answer at once.
            _device.Delay = 0;
            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_Normal")));

            // 5.00 is below the TemperatureLow of 10.
            _device.Reading = Reading("5.00");
            Assert.True(Eventually(() => EventsOf(temperature).Contains("Temperature_Low")));
            Thread.Sleep(2500);
            // The full sequence proves that the old loop, ending after the restart, added no stale
            // event.
            Assert.Equal(new[] { "Temperature_High", "Temperature_Normal", "Temperature_Low" }, EventsOf(temperature));
        }

        [Fact]
        public void ATriggerCommandSwitchesTheSensorsOutputUnlessTheProbeIsDisabled()
        {
            var probe = StartOn("25.00");
            var sensor = Sensor(probe, TemperatureKind);
            // The output channel in the expected command path below follows from this sensor name.
            sensor.Name = "Output2";
            // Saved so the plug-in reads the new name when the command arrives.
            Configuration.Instance.SaveItemConfiguration(PluginId, sensor);

            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand) { Data = "Activate" }, sensor.FQID);
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand) { Data = "Deactivate" }, sensor.FQID);
            // Waits for both commands, since they are sent outside the test thread.
            Assert.True(Eventually(() => _device.Commands.Count == 2));
            // The expected header is HTTP Basic authorization built from the User and Password
            // that AddProbe typed.
            var authorization = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("admin:secret"));
            // Ordering by "Stat":0 puts the Activate command first, whatever order the device
            // received the two in.
            Assert.Equal(new[]
            {
                ("/do_value/slot_0/ch_1", authorization, "{\"Ch\": 1,\"Stat\":1,\"Val\":1}"),
                ("/do_value/slot_0/ch_1", authorization, "{\"Ch\": 1,\"Stat\":0,\"Val\":0}")
            }, _device.Commands.OrderBy(command => command.Body.Contains("\"Stat\":0")));

            // Disabling and saving the parent probe is what should block later commands.
            probe.Enabled = false;
            Configuration.Instance.SaveItemConfiguration(PluginId, probe);
            string shown = null;
            // Captures the data of the message meant for the Smart Client. Returning null lets the
            // filter only observe it.
            MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).RegisterCommunicationFilter((message, destination, sender) =>
            {
                shown = (string)message.Data;
                return null;
            }, new CommunicationIdFilter(Messages.ShowInSmartClientMessageId));
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand) { Data = "Activate" }, sensor.FQID);

            // Checked straight after SendMessage, so the test relies on the filter having already
            // run by then.
            Assert.Equal("Inactive item sync", (string)JObject.Parse(shown)["UIMessage"]);
            // A short wait, after which the count still at 2 shows that no third command reached
            // the device.
            Thread.Sleep(500);
            Assert.Equal(2, _device.Commands.Count);
        }

        [Fact]
        public void AnEmptyLimitIsLoggedAndTheOtherSensorsGoOn()
        {
            // Overrides the default TemperatureLow with an empty text, so only the temperature
            // check has no usable limit.
            var probe = StartOn("25.00", "TemperatureLow", "");

            // The temperature check fails and is logged, but the polling goes on for the other
            // sensors.
            Assert.True(Eventually(() => Log.Contains("Error Check Status Temperature")));
            Assert.True(Eventually(() => EventsOf(Sensor(probe, PressureKind)).Contains("Pressure_Normal")));
            Assert.Contains("Humidity_Normal", EventsOf(Sensor(probe, HumidityKind)));
            // The failed sensor sends no event at all.
            Assert.Empty(EventsOf(Sensor(probe, TemperatureKind)));
        }

        [Fact]
        public void WithoutALicenseNoPollingStarts()
        {
            // No License call: the base constructor reset the manager, so this test runs
            // unlicensed.
            _device.Reading = Reading("35.00");
            var probe = AddProbe(_device.Port);
            StartBackground();

            Assert.Contains("BackgroundPlugin can't start due license", Log);
            // Several poll intervals pass to show that no event is ever sent.
            Thread.Sleep(2500);
            Assert.Empty(EventsOf(Sensor(probe, TemperatureKind)));
        }
    }
}
