using System;

namespace Probe
{
    /// <summary>
    /// Ids, kinds and keys shared by the plug-in's parts. The last hex digit of each kind is its
    /// ProbeItemType, which the background reads back from a sensor's kind.
    /// </summary>
    public static class ProbeCommonDefinitions
    {
        public static readonly Guid PluginId = new Guid("07940d0e-7db2-49ae-8e5c-c8f074c97d99");
        public static readonly Guid BackgroundPlugin = new Guid("8b1e7cef-569c-4e48-bfce-2b4cb7d28240");
        public static readonly Guid UI_SidePanel = new Guid("5a431966-93be-4239-b1cd-ad9909a71f46");
        public static readonly Guid UI_ViewItemPlugin = new Guid("2e308896-d6e9-4b1b-bd8f-24780d6c7467");
        public static readonly Guid EventGroupId = new Guid("a00f93c0-6e11-4645-9cab-ebd151c8b157");

        public static readonly Guid ProbeKind = new Guid("f86a721c-e46a-4e27-8f89-f28af1dd6d01");
        public static readonly Guid PressureKind = new Guid("f86a721c-e46a-4e27-8f89-f28af1dd6d02");
        public static readonly Guid TemperatureKind = new Guid("f86a721c-e46a-4e27-8f89-f28af1dd6d03");
        public static readonly Guid HumidityKind = new Guid("f86a721c-e46a-4e27-8f89-f28af1dd6d04");

        public enum ProbeItemType
        {
            Probe = 1,
            Pressure = 2,
            Temperature = 3,
            Humidity = 4
        }

        /// <summary>
        /// States of a probe and its sensors; each value is also the last digits of its event id
        /// and of its map icon.
        /// </summary>
        public enum ProbeState
        {
            Probe_Active = 0,
            Probe_Deactive = 1,
            Pressure_High = 2,
            Pressure_Normal = 3,
            Pressure_Low = 4,
            Pressure_Fault = 5,
            Temperature_High = 6,
            Temperature_Normal = 7,
            Temperature_Low = 8,
            Temperature_Fault = 9,
            Humidity_High = 10,
            Humidity_Normal = 11,
            Humidity_Low = 12,
            Humidity_Fault = 13
        }

        public enum ProbeSettingsKey
        {
            Probe,
            Pressure,
            Temperature,
            Humidity
        }

        public enum ProbeSettingsKeySensor
        {
            PressureHigh,
            PressureLow,
            TemperatureHigh,
            TemperatureLow,
            HumidityHigh,
            HumidityLow
        }

        public static class Messages
        {
            public const string ShowInSmartClientMessageId = "Probe.ShowInSmartClient";
        }
    }
}
