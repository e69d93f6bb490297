using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Probe.Admin;
using Probe.Admin.Childs;
using Probe.Background;
using Probe.Client;
using Probe.License;
using Probe.Properties;
using TORDABEX.Probe.Utils.Log;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace Probe
{
    /// <summary>
    /// The class that the VMS loads: it sets up logging and the licence, then hands the VMS the
    /// plug-in's tree nodes, background plug-in and Smart Client plug-ins.
    /// </summary>
    public class ProbeDefinition : PluginDefinition
    {
        /// <summary>
        /// Message id on which the Management Client tells the background plug-in of a saved probe.
        /// </summary>
        public const string MessageFromClientAdmin = "Probe.MessageFromClientAdmin";

        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();

        public static Image TreeNodeImage { get; private set; }

        public override Guid Id => ProbeCommonDefinitions.PluginId;

        public override string Name => Resources.PluginName;

        public override void Init()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Logger.LogInMilestone(true, EnvironmentManager.Instance.Log);
            Logger.InitializeLog4Net(assembly, new FileInfo(Path.Combine(Path.GetDirectoryName(assembly.Location), "log4net.config")));
            ProbeLicenseManager.Validate(assembly);

            TreeNodeImage = Resources.SondaEthernetpng;
            _itemNodes = new List<ItemNode>
            {
                new ItemNode(ProbeCommonDefinitions.ProbeKind, "Probe", new ProbeItemManager(ProbeCommonDefinitions.ProbeKind), new List<ItemNode>
                {
                    new ItemNode(ProbeCommonDefinitions.PressureKind, "Pressure", new PressureItemManager(ProbeCommonDefinitions.PressureKind), null),
                    new ItemNode(ProbeCommonDefinitions.TemperatureKind, "Temperature", new TemperatureItemManager(ProbeCommonDefinitions.TemperatureKind), null),
                    new ItemNode(ProbeCommonDefinitions.HumidityKind, "Humidity", new HumidityItemManager(ProbeCommonDefinitions.HumidityKind), null)
                })
            };
            _backgroundPlugins = new List<BackgroundPlugin> { new ProbeBackgroundPlugin() };
        }

        public override void Close()
        {
            _itemNodes.Clear();
            _backgroundPlugins.Clear();
        }

        public override List<ItemNode> ItemNodes => _itemNodes;

        public override List<BackgroundPlugin> BackgroundPlugins => _backgroundPlugins;

        /// <summary>
        /// The Smart Client plug-ins are created only when the Smart Client asks for them: the
        /// other programs never load their WPF types.
        /// </summary>
        public override List<ViewItemPlugin> ViewItemPlugins => new List<ViewItemPlugin> { new ProbeViewItemPlugin() };

        public override List<SidePanelPlugin> SidePanelPlugins => new List<SidePanelPlugin> { new ProbeSidePanelPlugin() };

        public static class Messages
        {
            public const string RequestForCommandMessageId = "Probe.RequestForCommand";
        }

        public enum CapturedataProcess
        {
            New,
            Update,
            Delete
        }

        /// <summary>
        /// A probe's limits and the last state sent for each sensor.
        /// </summary>
        public class ProbeSensorsHighLow
        {
            public string ip { get; set; }
            public string PressureHigh { get; set; }
            public string PressureLow { get; set; }
            public string TemperatureHigh { get; set; }
            public string TemperatureLow { get; set; }
            public string HumidityHigh { get; set; }
            public string HumidityLow { get; set; }
            public int PressureStatus { get; set; }
            public int TemperatureStatus { get; set; }
            public int HumidityStatus { get; set; }
            public int ProbeStatus { get; set; }
        }

        /// <summary>
        /// The last readings of a probe, without their units.
        /// </summary>
        public class ProbeDevicesSensors
        {
            public string ip { get; set; }
            public string name { get; set; }
            public string temperatura { get; set; }
            public string humedad { get; set; }
            public string presion { get; set; }
        }

        public class RequestResponseData
        {
            public string UIMessage { get; set; }
        }

        public static class ProtocolCommands
        {
            /// <summary>
            /// A probe's output channels, named OutputN for channel N - 1.
            /// </summary>
            public enum Outputs
            {
                Output1,
                Output2,
                Output3,
                Output4
            }
        }
    }
}
