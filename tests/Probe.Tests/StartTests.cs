/*
 * Checks that ProbeDefinition.Init builds one probe node managed by ProbeItemManager, with
 * pressure, temperature and humidity child nodes in that order. Init also registers a single
 * ProbeBackgroundPlugin.
 */
using System.Linq;
using Probe.Admin;
using Probe.Admin.Childs;
using Probe.Background;
using Xunit;

namespace Probe.Tests
{
    public class StartTests : ProbeTestBase
    {
        [Fact]
        public void InitBuildsTheProbeTreeAndTheBackgroundPluginAndRefusesToAddWithoutALicense()
        {
            var definition = new ProbeDefinition();
            definition.Init();

            var probeNode = definition.ItemNodes.Single();
            Assert.IsType<ProbeItemManager>(probeNode.ItemManager);
            Assert.Equal(new[] { typeof(PressureItemManager), typeof(TemperatureItemManager), typeof(HumidityItemManager) },
                probeNode.ItemNodes.Select(node => node.ItemManager.GetType()));
            Assert.IsType<ProbeBackgroundPlugin>(definition.BackgroundPlugins.Single());
            // The base constructor left the manager unlicensed, so the ADD menu entry is refused.
            Assert.False(probeNode.ItemManager.IsContextMenuValid("ADD"));
        }
    }
}
