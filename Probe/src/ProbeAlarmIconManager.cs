using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace Probe
{
    /// <summary>
    /// Shows a probe's readings on its items' map status.
    /// </summary>
    public static class ProbeAlarmIconManager
    {
        public static void ChangeIconText(Item item, string text)
        {
            item.Name = text;
            EventServerControl.Instance.ItemStatusChanged(item);
        }
    }
}
