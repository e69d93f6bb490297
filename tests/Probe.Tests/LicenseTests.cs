/*
 * Checks ProbeLicenseManager's answers and the licence entity's own validation. Most tests put the
 * manager into a licensed state with the base class's License, not a real licence file. The base
 * constructor resets the manager singleton, so no state carries over between tests. Messages are
 * compared with LicenseResources strings, so the assertions follow the resource text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Probe.License;
using Probe.Properties;
using QLicense;
using TORDABEX.License.Probe;
using VideoOS.Platform;
using Xunit;

namespace Probe.Tests
{
    /// <summary>
    /// The licence rules: ProbeLicenseManager and the licence entity.
    /// </summary>
    public class LicenseTests : ProbeTestBase
    {
        /// <summary>
        /// Only the list's length matters to the checks below. It stands for the probes already
        /// configured, each with a fresh FQID.
        /// </summary>
        private static List<Item> Probes(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Item(NewProbeFQID(), "Probe " + i)).ToList();
        }

        [Fact]
        public void WithoutALicenseFileOrCertificateNothingIsAvailable()
        {
            // No licence is present, so validation leaves the manager not available. Even adding
            // to an empty list is refused.
            ProbeLicenseManager.Validate(typeof(ProbeDefinition).Assembly);

            Assert.False(ProbeLicenseManager.Instance.IsValid(out string message));
            Assert.Equal(LicenseResources.MSG_NotAvailable, message);
            Assert.False(ProbeLicenseManager.Instance.IsValidAddNew(Probes(0), out _, out _));
        }

        [Fact]
        public void ProbesCanBeAddedUnderTheLicensedCountAndEditedAtIt()
        {
            var manager = License(2);

            // With 2 licensed probes: 1 existing leaves 1 to add. 2 existing leaves 0, so adding
            // is refused but editing is allowed. 3 exceed the licence for both, with a distinct
            // message and remaining set to 0.
            Assert.True(manager.IsValidAddNew(Probes(1), out int remaining, out string message));
            Assert.Equal(1, remaining);
            Assert.Equal(string.Format(LicenseResources.MSG_ItemsAvailable, 1), message);

            Assert.False(manager.IsValidAddNew(Probes(2), out _, out message));
            Assert.Equal(string.Format(LicenseResources.MSG_ItemsAvailable, 0), message);
            Assert.True(manager.IsValidEdit(Probes(2), out _, out _));

            Assert.False(manager.IsValidAddNew(Probes(3), out remaining, out message));
            Assert.Equal(0, remaining);
            Assert.Equal(LicenseResources.MSG_NoMoreItemsAvailable, message);
            Assert.False(manager.IsValidEdit(Probes(3), out _, out _));
        }

        [Fact]
        public void ATemporalLicenseExpiresAfterItsDaysAndAnUnactivatedOneIsNotActive()
        {
            // A 30-day temporal licence is still active on its 30th day and expired on its 31st.
            Assert.True(License(1, temporal: true, days: 30, createdDaysAgo: 30).IsValid(out string message));
            Assert.Equal(LicenseResources.MSG_IsActive, message);

            Assert.False(License(1, temporal: true, days: 30, createdDaysAgo: 31).IsValid(out message));
            Assert.Equal(LicenseResources.MSG_Expired, message);

            // A licence that isn't activated reports that it isn't active, before any expiry rule
            // applies.
            Assert.False(License(1, activada: false).IsValid(out message));
            Assert.Equal(LicenseResources.MSG_IsNotActive, message);
        }

        /// <summary>
        /// Each status other than VALID maps to its own resource. That resource is formatted with
        /// the manager's last message, which License sets to "parser message".
        /// </summary>
        [Theory]
        [InlineData(LicenseStatus.CRACKED, "MSG_LicenseCracked")]
        [InlineData(LicenseStatus.INVALID, "MSG_LicenseInvalid")]
        [InlineData(LicenseStatus.UNDEFINED, "MSG_LicenseUndefined")]
        public void AStatusOtherThanValidGivesItsOwnMessage(LicenseStatus status, string resource)
        {
            Assert.False(License(1, status).IsValid(out string message));
            Assert.Equal(string.Format(LicenseResources.ResourceManager.GetString(resource), "parser message"), message);
        }

        [Fact]
        public void ASingleLicenseIsValidOnlyOnThisMachineAndAVolumeOneEverywhere()
        {
            // A Single licence is valid only when its UID matches the one generated for this
            // machine.
            var license = new ProbeLicenseEntity { Type = LicenseTypes.Single, UID = LicenseHandler.GenerateUID(ProbeLicenseEntity.APP_NAME) };
            Assert.Equal(LicenseStatus.VALID, license.DoExtraValidation(out _));

            license.UID = "another machine";
            Assert.Equal(LicenseStatus.INVALID, license.DoExtraValidation(out string message));
            Assert.Equal("The license is NOT for this copy!", message);

            // Switching to Volume makes the same mismatched UID valid.
            license.Type = LicenseTypes.Volume;
            Assert.Equal(LicenseStatus.VALID, license.DoExtraValidation(out _));
        }

        [Fact]
        public void LicenseInfoLabelsComeFromTheResourcesElseTheKey()
        {
            // The label is looked up from the resources by the attribute's key.
            var label = typeof(ProbeLicenseEntity).GetProperty(nameof(ProbeLicenseEntity.NumProbes)).GetCustomAttribute<ShowInLicenseInfoWithKeyAttribute>();
            Assert.Equal("Número de sondas", label.DisplayAs);

            // A key that the resources lack falls back to the key itself.
            Assert.Equal("NoSuchKey", new ShowInLicenseInfoWithKeyAttribute(true, "NoSuchKey", ShowInLicenseInfoAttribute.FormatType.String).DisplayAs);
        }
    }
}
