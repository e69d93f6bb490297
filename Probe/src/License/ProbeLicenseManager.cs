/*
 * Loads and checks a signed license for the plugin, then says whether items may be added or edited
 * under it. Validate must run first. It reads the certificate embedded in the given assembly and
 * parses licencia.lic from that assembly's folder through LicenseHandler. It stores the resulting
 * license, status and message in the shared singleton. IsValid turns that stored state, plus the
 * license's activation flag and day limit, into a yes/no answer with a resource message, and
 * IsValidAddNew and IsValidEdit add a comparison of the item count with the licensed count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QLicense;
using TORDABEX.License.Probe;
using Probe.Properties;
using TORDABEX.Probe.Utils.Log;
using VideoOS.Platform;

namespace Probe.License
{
    class ProbeLicenseManager
    {
        #region Private Session Variables

        /// <summary>
        /// Returned as remaining when the item count exactly equals the licensed count.
        /// </summary>
        private const int MAX_ITEMS_PER_LICENSE = 1;
        private byte[] _certPubicKeyData;
        private string _lastmessage;
        private QLicense.LicenseStatus _status;
        private ProbeLicenseEntity _license;
        private static ProbeLicenseManager _instance;

        /// <summary>
        /// Both properties read through Instance, so they reflect whatever manager the last
        /// Validate left in place, even when called on another object.
        /// </summary>
        public ProbeLicenseEntity License { get { return Instance._license; } }
        
        public LicenseStatus Status { get { return Instance._status; } }

        /// <summary>
        /// These fields are copied from the license only when Validate sees VALID; otherwise they
        /// keep their defaults of zero items and not active.
        /// </summary>
        private int _diasActiva = 0;
        private bool _licenciaActiva = false;
        private bool _licenciado = false;
        private int _numItemsLicenciados = 0;
        private DateTime _FechaCreacion = DateTime.Now;

        #endregion

        #region Constructores

        private ProbeLicenseManager()
        {}

        #endregion

        #region API - Static Methods

        public static ProbeLicenseManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ProbeLicenseManager();
                return _instance;
            }
        }

        /// <summary>
        /// License, message and status are reset before parsing, so a failed run never leaves an
        /// earlier valid license behind.
        /// </summary>
        public static void Validate(Assembly _assembly)
        {
            if (_instance == null)
                _instance = new ProbeLicenseManager();

            _instance._license = null;
            _instance._lastmessage = string.Empty;
            _instance._status = LicenseStatus.UNDEFINED;

            try
            {
                using (var m = new MemoryStream())
                {
                    // The certificate is an embedded resource of the passed assembly, and its
                    // bytes are the key LicenseHandler uses to check the license signature.
                    _assembly.GetManifestResourceStream("Probe.LicenseVerify.cer").CopyTo(m);
                    _instance._certPubicKeyData = m.ToArray();
                }
                string file = _assembly.Location;
                // Keeps everything up to and including the last backslash, so the license file is
                // looked up in the same folder as the assembly.
                file = file.Substring(0, file.LastIndexOf('\\') + 1) + "licencia.lic";

                LogInfo("Reading license from file: " + file);
                
                if (File.Exists(file))
                {
                    _instance._license = (ProbeLicenseEntity)LicenseHandler.ParseLicenseFromBASE64String(
                        typeof(ProbeLicenseEntity), File.ReadAllText(file), _instance._certPubicKeyData,
                        out _instance._status, out _instance._lastmessage);
                    LogInfo("License parsed ok");
                }
                else
                {
                    _instance._status = LicenseStatus.INVALID;
                    _instance._lastmessage = "El plugin no está activado.";
                    LogInfo("License is invalid");
                }

                switch (_instance._status)
                {
                    case LicenseStatus.VALID:
                        _instance._licenciado = _instance._license.Activada;
                        _instance._numItemsLicenciados = _instance._license.NumProbes;
                        _instance._FechaCreacion = _instance._license.CreateDateTime;
                        _instance._diasActiva = _instance._license.NumDiasActivo;
                        // Passing _lastmessage as the out argument replaces the parser's message
                        // with the text of the IsValid verdict.
                        _instance._licenciaActiva = _instance.IsValid(out _instance._lastmessage);
                        LogInfo("License status: " + _instance._lastmessage);
                        break;
                    default:
                        LogInfo(
                            $"No se ha podido validar la licencia. Status: {_instance._status}, File: {file}, LastMessage: {_instance._lastmessage}");
                        break;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                // Dropping the singleton makes the next Instance access build a fresh manager with
                // no license, so IsValid then reports it as not available.
                _instance = null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks run in order: missing license, then CRACKED, UNDEFINED and INVALID status, then
        /// not activated, then expiry. The first match sets the message and returns false.
        /// </summary>
        public bool IsValid(out string message)
        {
            if (_license == null)
            {
                message = LicenseResources.MSG_NotAvailable;
                return false;
            }

            if (Status == LicenseStatus.CRACKED)
            {
                message = string.Format(LicenseResources.MSG_LicenseCracked, _lastmessage);
                return false;
            }

            if (Status == LicenseStatus.UNDEFINED)
            {
                message = string.Format(LicenseResources.MSG_LicenseUndefined, _lastmessage);
                return false;
            }

            if (Status == LicenseStatus.INVALID)
            {
                message = string.Format(LicenseResources.MSG_LicenseInvalid, _lastmessage);
                return false;
            }

            if (!_license.Activada)
            {
                message = LicenseResources.MSG_IsNotActive;
                return false;
            }

            if (_license.Temporal)
            {
                // A temporal license lasts NumDiasActivo days from its creation date. With 30
                // days, one created 30 days ago still passes because the dates are equal, while
                // one created 31 days ago is expired.
                if (DateTime.Today.AddDays(-_license.NumDiasActivo) > _license.CreateDateTime.Date)
                {
                    message = LicenseResources.MSG_Expired;
                    return false;
                }
            }

            message = LicenseResources.MSG_IsActive;
            return true;
        }

        public bool IsValidAddNew(List<Item> items, out int remaining, out string message)
        {
            for (var i = 0; i < items.Count; i++)
            {
                // Items without an id get their one-based position, zero-padded to four digits, so
                // the first item becomes "0001".
                if (items[i].FQID.ObjectIdString == null)
                    items[i].FQID.ObjectIdString = (i + 1).ToString("D4");
            }

            return IsValid(items, false, out remaining, out message);
        }

        public bool IsValidEdit(List<Item> items, out int remaining, out string message)
        {
            return IsValid(items, true, out remaining, out message);
        }

        /// <summary>
        /// With 5 licensed items, 3 items gives remaining 2 and true, while 6 items gives remaining
        /// 0 and false.
        /// </summary>
        private bool IsValid(List<Item> items, bool isTryingToEdit, out int remaining, out string message)
        {
            if (IsValid(out message))
            {
                var total = items.Count;
                remaining = MAX_ITEMS_PER_LICENSE;
                // At exactly the licensed count, the message reports zero available while
                // remaining keeps MAX_ITEMS_PER_LICENSE. The call succeeds only for an edit.
                if (total == _numItemsLicenciados)
                {
                    message = string.Format(LicenseResources.MSG_ItemsAvailable, 0);

                    if (isTryingToEdit)
                        return true; //si se está intentado editar no hacen cambios mayores

                    return false;
                }
                else if (total < _numItemsLicenciados)
                {
                    remaining = _numItemsLicenciados - total;

                    message = string.Format(LicenseResources.MSG_ItemsAvailable, remaining);
                    return true;
                }
                else
                {
                    remaining = 0;
                    message = LicenseResources.MSG_NoMoreItemsAvailable;
                    return false;
                }
            }
            else
            {
                // The message stays as IsValid set it, so it explains why the license itself was
                // rejected.
                remaining = 0;
                return false;
            }
        }

        #endregion
        
        #region Private Methods
        
        private static void LogException(Exception ex)
        {
            Logger.LogException(typeof(ProbeLicenseManager), ex, true);
        }

        private static void LogInfo(string message)
        {
            Logger.LogInfo(typeof(ProbeLicenseManager), message);
        }

        #endregion
    }
}
