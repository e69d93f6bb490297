using System.Collections.Generic;

namespace TORDABEX.Probe.Common.Configurations
{
    /// <summary>
    /// The plug-in's settings, read from the appSettings of its configuration file.
    /// </summary>
    public class GeneralConfiguration
    {
        private const int DEFAULT_MILLISECONDS_TO_CHECK = 1000;

        public GeneralConfiguration(Dictionary<string, string> settings)
        {
            DevMode_MillisecondsToCheck = settings.TryGetValue(nameof(DevMode_MillisecondsToCheck), out string value)
                ? int.Parse(value)
                : DEFAULT_MILLISECONDS_TO_CHECK;
        }

        /// <summary>
        /// Milliseconds between two polls of a probe.
        /// </summary>
        public int DevMode_MillisecondsToCheck { get; }
    }
}
