/*
 * Takes a label from a resource key: the key is looked up in Resources, and if the lookup returns
 * null or empty, the key itself becomes the label.
 */
using QLicense;

namespace TORDABEX.License.Probe
{
    public class ShowInLicenseInfoWithKeyAttribute : ShowInLicenseInfoAttribute
    {
        public ShowInLicenseInfoWithKeyAttribute(bool showInLicenseInfo, string displayAsKey, FormatType dataFormatType)
        {
            _showInLicenseInfo = showInLicenseInfo;
            _formatType = dataFormatType;

            string localiedString = Resources.ResourceManager.GetString(displayAsKey);
            if (string.IsNullOrEmpty(localiedString))
                _displayAs = displayAsKey;
            else
                _displayAs = localiedString;
        }
    }
}
