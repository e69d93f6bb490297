/*
 * Describes a probe application's license. The entity extends the QLicense base, stamps its app
 * name when constructed, and carries four options that are serialized to XML and shown with
 * resource-based labels. It also adds a check that depends on the license type.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using QLicense;

namespace TORDABEX.License.Probe
{
	public class ProbeLicenseEntity : LicenseEntity
	{
		/// <summary>
		/// The constructor copies this into AppName, and the Single check passes AppName to
		/// GenerateUID, so changing it changes the UID a license must match.
		/// </summary>
		public const string APP_NAME = "Milestone_Probe";

		public ProbeLicenseEntity()
		{
			AppName = APP_NAME;
		}

		#region Properties

		/// <summary>
		/// Each option has an XML element name for serialization and a resource key from which the
		/// attribute resolves its displayed label.
		/// </summary>
		[System.ComponentModel.DisplayName("Activada")]
        [System.ComponentModel.Category("License Options")]
        [XmlElement("Activada")]
        [ShowInLicenseInfoWithKey(true, "ActivatedKey", ShowInLicenseInfoAttribute.FormatType.String)]
		public bool Activada { get; set; }

		[System.ComponentModel.DisplayName("Temporal")]
        [System.ComponentModel.Category("License Options")]
        [XmlElement("Temporal")]
        [ShowInLicenseInfoWithKey(true, "TemporalKey", ShowInLicenseInfoAttribute.FormatType.String)]
		public bool Temporal  { get; set; }

		[System.ComponentModel.DisplayName("NumProbes")]
        [System.ComponentModel.Category("License Options")]
        [XmlElement("NumProbes")]
        [ShowInLicenseInfoWithKey(true, "NumberOfProbesKey", ShowInLicenseInfoAttribute.FormatType.String)]
		public int NumProbes { get; set; }

		[System.ComponentModel.DisplayName("DiasActiva")]
        [System.ComponentModel.Category("License Options")]
        [XmlElement("DiasActiva")]
        [ShowInLicenseInfoWithKey(true, "ValidDaysKey", ShowInLicenseInfoAttribute.FormatType.String)]
		public int NumDiasActivo  { get; set; }

		#endregion


		public override LicenseStatus DoExtraValidation(out string validationMsg)
		{
			validationMsg = string.Empty;
			// UNDEFINED never survives, because every switch branch assigns Status.
			LicenseStatus Status = LicenseStatus.UNDEFINED;

			switch (Type)
			{
				case LicenseTypes.Single:
					// A Single license passes only when its stored UID equals the one generated
					// now from AppName. Volume passes without a check, and any other type fails
					// with a message.
					if (UID == LicenseHandler.GenerateUID(AppName))
					{
						Status = LicenseStatus.VALID;
					}
					else
					{
						validationMsg = "The license is NOT for this copy!";
						Status = LicenseStatus.INVALID;
					}
					break;
				case LicenseTypes.Volume:
					Status = LicenseStatus.VALID;
					break;
				default:
					validationMsg = "Invalid license";
					Status = LicenseStatus.INVALID;
					break;
			}

			return Status;
		}
	}
}
