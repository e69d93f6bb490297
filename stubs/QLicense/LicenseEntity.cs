// Stand-in: a small working replacement of the QLicense library, which no package registry
// serves. Written from the callers in this repository; only the members they call.
using System;

namespace QLicense
{
    public enum LicenseTypes
    {
        Single,
        Volume
    }

    public enum LicenseStatus
    {
        UNDEFINED,
        VALID,
        INVALID,
        CRACKED
    }

    /// <summary>
    /// Base of a licence file's content: the application it is for, the machine it is bound to,
    /// its type and its creation date. Subclasses add their own options and checks.
    /// </summary>
    public abstract class LicenseEntity
    {
        public string AppName { get; set; }

        public string UID { get; set; }

        public LicenseTypes Type { get; set; }

        public DateTime CreateDateTime { get; set; }

        public abstract LicenseStatus DoExtraValidation(out string validationMsg);
    }

    /// <summary>
    /// Marks a licence property to be listed in the licence information, with its label and format.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ShowInLicenseInfoAttribute : Attribute
    {
        public enum FormatType
        {
            String
        }

        protected bool _showInLicenseInfo;
        protected string _displayAs;
        protected FormatType _formatType;

        public string DisplayAs => _displayAs;
    }
}
