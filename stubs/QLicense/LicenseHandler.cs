// Stand-in: a small working replacement of the QLicense library, which no package registry
// serves. Written from the callers in this repository; only the members they call.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QLicense
{
    public static class LicenseHandler
    {
        /// <summary>
        /// A stable id of this machine and application: the same inputs always give the same id.
        /// </summary>
        public static string GenerateUID(string appName)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + appName));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        /// <summary>
        /// Decodes a signed XML licence, checks its signature against the certificate's public key,
        /// reads it as <paramref name="licenseType"/> and runs the entity's own validation. A bad
        /// signature is CRACKED; anything that can't be read is INVALID.
        /// </summary>
        public static LicenseEntity ParseLicenseFromBASE64String(Type licenseType, string licenseString, byte[] certPubKeyData, out LicenseStatus licStatus, out string validationMsg)
        {
            try
            {
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(licenseString)));

                var signedXml = new SignedXml(doc);
                signedXml.LoadXml((XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
                if (!signedXml.CheckSignature(new X509Certificate2(certPubKeyData), true))
                {
                    licStatus = LicenseStatus.CRACKED;
                    validationMsg = "The license signature is not valid.";
                    return null;
                }

                var license = (LicenseEntity)new XmlSerializer(licenseType).Deserialize(new XmlNodeReader(doc.DocumentElement));
                licStatus = license.DoExtraValidation(out validationMsg);
                return license;
            }
            catch (Exception ex)
            {
                licStatus = LicenseStatus.INVALID;
                validationMsg = ex.Message;
                return null;
            }
        }
    }
}
