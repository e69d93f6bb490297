using VideoOS.Platform;

namespace Probe
{
    /// <summary>
    /// Reads and writes an item's settings under the name of their key.
    /// </summary>
    public static class ProbeExtensions
    {
        public static void SetProperty(this Item item, ProbeCommonDefinitions.ProbeSettingsKeySensor key, string value)
        {
            item.Properties[key.ToString()] = value;
        }

        /// <summary>
        /// Null when the item has no such setting.
        /// </summary>
        public static string GetProperty(this Item item, ProbeCommonDefinitions.ProbeSettingsKey key)
        {
            return item.Properties.TryGetValue(key.ToString(), out string value) ? value : null;
        }
    }
}
