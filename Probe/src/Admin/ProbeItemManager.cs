/*
 * Manages one kind of probe item in the admin client. It builds the detail and add panels, keeps
 * the item being edited in CurrentItem, and stores that item and its sensor children in the
 * plug-in's item configuration store. On save it sends a message to the master site server and
 * copies the panel values into the item. It then either rewrites the threshold properties on
 * existing children of matching kind or, when the item has no children, creates pressure,
 * temperature and humidity children. Deleting removes the children before the parent. It also
 * publishes one event group and up to twelve event types, and gates the add command on the license
 * check.
 */
using Probe.License;
using Probe.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Item = VideoOS.Platform.Item;


namespace Probe.Admin
{
    public class ProbeItemManager : ItemManager
    {
        /// <summary>
        /// Null until GenerateDetailUserControl runs and again after ReleaseUserControl, so every
        /// method that reads it checks for null first.
        /// </summary>
        private ProbeUserControl _userControl;
        /// <summary>
        /// Item kind given at construction; GetItems and GetItem use it to filter what they read
        /// from configuration.
        /// </summary>
        private Guid _kind;
        /// <summary>
        /// Built once per manager instance and handed out unchanged by GetKnownEventGroups.
        /// </summary>
        internal EventGroup eventGroup = new EventGroup { ID = ProbeCommonDefinitions.EventGroupId, Name = Resources.EventName };
        public ProbeItemManager(Guid kind)
        {
            _kind = kind;
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Each call creates a fresh panel and subscribes to its change event; ReleaseUserControl
        /// undoes that subscription.
        /// </summary>
        public override UserControl GenerateDetailUserControl()
        {
            _userControl = new ProbeUserControl();
            _userControl.ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            return _userControl;
        }

        public override void ReleaseUserControl()
        {
            if (_userControl != null)
            {
                // The panel would otherwise keep a delegate pointing back at this manager after
                // the panel has been released.
                _userControl.ConfigurationChangedByUser -= ConfigurationChangedByUserHandler;
                _userControl = null;
            }
        }

        public override void ClearUserControl()
        {
            // With CurrentItem null, ValidateAndSaveUserControl sends and saves nothing until
            // FillUserControl or CreateItem sets a new item.
            CurrentItem = null;
            if (_userControl != null)
                _userControl.ClearContent();
        }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
            if (_userControl != null)
                _userControl.FillContent(item);
        }

        public override UserControl GenerateAddUserControl(Item parentItem, FQID suggestedFQID)
        {
            return new ProbeAddUserControl();
        }

        public override bool ValidateAddUserControl(UserControl addUserControl)
        {
            return true;
        }

        /// <summary>
        /// Returns an empty string when no detail panel exists, so callers never receive null.
        /// </summary>
        public override string GetItemName()
        {
            if (_userControl != null)
                return _userControl.DisplayName;
            else
                return "";
        }

        public override void SetItemName(string name)
        {
            if (_userControl != null)
                _userControl.DisplayName = name;
        }

        public override bool ValidateAndSaveUserControl()
        {
            // When no item is being edited, nothing is sent or saved and the method still returns
            // true; this method never reports a validation failure.
            if (CurrentItem != null)
            {
                // The background plug-in restarts its polling after the four saves that follow.
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                // Reason carries the Update state as its integer written as a string, and Data
                // carries the edited item's object id.
                MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).TransmitMessage(new VideoOS.Platform.Messaging.Message(ProbeDefinition.MessageFromClientAdmin) { Reason = ((int)ProbeDefinition.CapturedataProcess.Update).ToString(), Data = CurrentItem.FQID.ObjectId }, null, null, null);
                if (_userControl != null)
                    _userControl.UpdateItem(CurrentItem);
                // The parent is saved before any child is touched, so the children always refer to
                // a stored parent.
                Configuration.Instance.SaveItemConfiguration(ProbeCommonDefinitions.PluginId, CurrentItem);
                // Without a panel there are no threshold values to copy, so the children are left
                // as they are.
                if (_userControl == null)
                    return true;

                List<Item> hijos = CurrentItem.GetChildren();
                // If the item has children, the ones of each sensor kind are updated in place. If
                // GetChildren returns null or an empty list, three new children are created
                // instead, one per sensor kind.
                if (hijos != null && hijos.Count > 0)
                {
                    Update(hijos, ProbeCommonDefinitions.PressureKind, _userControl.PressureHigh, _userControl.PressureLow, "Pressure");
                    Update(hijos, ProbeCommonDefinitions.TemperatureKind, _userControl.TemperatureHigh, _userControl.TemperatureLow, "Temperature");
                    Update(hijos, ProbeCommonDefinitions.HumidityKind, _userControl.HumidityHigh, _userControl.HumidityLow, "Humidity");
                }
                else
                {
                    Save(_userControl.PressureHigh, _userControl.PressureLow, "Pressure", CurrentItem.FQID.ObjectId, ProbeCommonDefinitions.PressureKind);
                    Save(_userControl.TemperatureHigh, _userControl.TemperatureLow, "Temperature", CurrentItem.FQID.ObjectId, ProbeCommonDefinitions.TemperatureKind);
                    Save(_userControl.HumidityHigh, _userControl.HumidityLow, "Humidity", CurrentItem.FQID.ObjectId, ProbeCommonDefinitions.HumidityKind);
                }

            }

            return true;
        }

        /// <summary>
        /// Selects the children whose FQID kind equals the given kind, and sets the high and low
        /// properties that the prefix selects. Each matching child is saved on its own. An
        /// unrecognised prefix matches no case, so the child is saved unchanged.
        /// </summary>
        private void Update(List<Item> hijos, Guid kind, string checksHigh, string checksLow, string prefix)
        {
            IEnumerable<Item> encontrados = hijos.Where(h => h.FQID.Kind == kind);
            foreach (var item in encontrados)
            {
                switch (prefix)
                {
                    case "Pressure":
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.PressureHigh, checksHigh);
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.PressureLow, checksLow);
                        break;
                    case "Temperature":
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.TemperatureHigh, checksHigh);
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.TemperatureLow, checksLow);
                        break;
                    case "Humidity":
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.HumidityHigh, checksHigh);
                        ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.HumidityLow, checksLow);
                        break;
                    default:
                        break;
                }
                Configuration.Instance.SaveItemConfiguration(ProbeCommonDefinitions.PluginId, item);

            }

        }
        /// <summary>
        /// Creates a new child on the master site server under parentObjectId, using a fresh object
        /// id. The child is named after the prefix; a null prefix gives an empty name and, because
        /// no case matches, no threshold properties.
        /// </summary>
        private void Save(string checksHigh, string checksLow, string prefix, Guid parentObjectId, Guid kind)
        {


            Guid itemId = Guid.NewGuid();
            Item item = new Item(
                EnvironmentManager.Instance.MasterSite.ServerId,
                parentObjectId,
                itemId,
                prefix ?? "",
                FolderType.No,
                kind
            );
            switch (prefix)
            {
                case "Pressure":
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.PressureHigh, checksHigh);
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.PressureLow, checksLow);
                    break;
                case "Temperature":
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.TemperatureHigh, checksHigh);
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.TemperatureLow, checksLow);
                    break;
                case "Humidity":
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.HumidityHigh, checksHigh);
                    ProbeExtensions.SetProperty(item, ProbeCommonDefinitions.ProbeSettingsKeySensor.HumidityLow, checksLow);
                    break;
                default:
                    break;
            }

          
            Configuration.Instance.SaveItemConfiguration(ProbeCommonDefinitions.PluginId, item);
        }

        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            // The item is saved at once with a placeholder name, so it exists in configuration
            // before the user edits it in the detail panel.
            CurrentItem = new Item(suggestedFQID, "Enter a name");
            if (_userControl != null)
                _userControl.FillContent(CurrentItem);

            Configuration.Instance.SaveItemConfiguration(ProbeCommonDefinitions.PluginId, CurrentItem);
            return CurrentItem;
        }

        public override Item CreateItem(Item parentItem, FQID suggestedFQID, UserControl addUserControl)
        {
            // The cast requires the panel to be a ProbeAddUserControl, as GenerateAddUserControl
            // returns; any other control throws InvalidCastException.
            CurrentItem = new Item(suggestedFQID, ((ProbeAddUserControl)addUserControl).ItemName);
            Configuration.Instance.SaveItemConfiguration(ProbeCommonDefinitions.PluginId, CurrentItem);
            return CurrentItem;
        }

        /// <summary>
        /// A null item is ignored. For a real item, each child's configuration is deleted before
        /// the parent's.
        /// </summary>
        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                var sensores = item.GetChildren();
                foreach (var sensor in sensores)
                {

                    Configuration.Instance.DeleteItemConfiguration(ProbeCommonDefinitions.PluginId, sensor);
                }
                Configuration.Instance.DeleteItemConfiguration(ProbeCommonDefinitions.PluginId, item);
            }
        }

        public override List<Item> GetItems()
        {
            // No parent is passed, so the only filter applied is the plug-in id and the manager's
            // kind.
            List<Item> items = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, _kind);
            return items;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            List<Item> items = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, parentItem, _kind);
            return items;
        }

        public override Item GetItem(FQID fqid)
        {
            // The item is looked up by object id and this manager's kind; the kind inside fqid is
            // not consulted.
            Item item = Configuration.Instance.GetItemConfiguration(ProbeCommonDefinitions.PluginId, _kind, fqid.ObjectId);
            return item;
        }

        public override Collection<EventGroup> GetKnownEventGroups(System.Globalization.CultureInfo culture)
        {
          
            // The culture is ignored; the same group instance is returned on every call.
            return new Collection<EventGroup> { eventGroup };
        }

        public override Collection<EventType> GetKnownEventTypes(System.Globalization.CultureInfo culture)
        {
            Collection<EventType> events = new Collection<EventType>();
            try
            {

                // The event id ends with eleven zeros followed by the state's integer value, so a
                // one-digit value fills the twelve-digit last GUID group. For example, a value of
                // 3 gives 00000030-0000-0000-0006-000000000003.
                foreach (ProbeCommonDefinitions.ProbeState eventId in new ProbeCommonDefinitions.ProbeState[] { ProbeCommonDefinitions.ProbeState.Pressure_Normal, ProbeCommonDefinitions.ProbeState.Pressure_High, ProbeCommonDefinitions.ProbeState.Pressure_Low, ProbeCommonDefinitions.ProbeState.Pressure_Fault })
                {
                    EventType eventType = new EventType
                    {
                        GroupID = ProbeCommonDefinitions.EventGroupId,

                        ID = new Guid(String.Format("{0}-{1}-00000000000{2}", "00000030-0000-0000", "0006", (int)eventId)),
                        Message = eventId.ToString(),
                        DefaultSourceKind = ProbeCommonDefinitions.PressureKind,
                        SourceKinds = new List<Guid>() { ProbeCommonDefinitions.ProbeKind, ProbeCommonDefinitions.PressureKind }
                    };

                    events.Add(eventType);
                }

                // Built the same way as the pressure events, with the same eleven-zero padding,
                // but sourced from the temperature sensor kind.
                foreach (ProbeCommonDefinitions.ProbeState eventId in new ProbeCommonDefinitions.ProbeState[] { ProbeCommonDefinitions.ProbeState.Temperature_Normal, ProbeCommonDefinitions.ProbeState.Temperature_High, ProbeCommonDefinitions.ProbeState.Temperature_Low, ProbeCommonDefinitions.ProbeState.Temperature_Fault })
                {
                    EventType eventType = new EventType
                    {
                        GroupID = ProbeCommonDefinitions.EventGroupId,

                        ID = new Guid(String.Format("{0}-{1}-00000000000{2}", "00000030-0000-0000", "0006", (int)eventId)),
                        Message = eventId.ToString(),
                        DefaultSourceKind = ProbeCommonDefinitions.TemperatureKind,
                        SourceKinds = new List<Guid>() { ProbeCommonDefinitions.ProbeKind, ProbeCommonDefinitions.TemperatureKind }
                    };

                    events.Add(eventType);
                }

                // These ids are padded with ten zeros, so the state's integer must have exactly
                // two digits to fill the twelve-digit group. For example, 12 gives
                // 00000030-0000-0000-0006-000000000012. A value of any other length makes the Guid
                // constructor throw FormatException.
                foreach (ProbeCommonDefinitions.ProbeState eventId in new ProbeCommonDefinitions.ProbeState[] { ProbeCommonDefinitions.ProbeState.Humidity_Normal, ProbeCommonDefinitions.ProbeState.Humidity_High, ProbeCommonDefinitions.ProbeState.Humidity_Low, ProbeCommonDefinitions.ProbeState.Humidity_Fault })
                {
                    EventType eventType = new EventType
                    {
                        GroupID = ProbeCommonDefinitions.EventGroupId,
                        ID = new Guid(String.Format("{0}-{1}-0000000000{2}", "00000030-0000-0000", "0006", (int)eventId)),
                        Message = eventId.ToString(),
                        DefaultSourceKind = ProbeCommonDefinitions.HumidityKind,
                        SourceKinds = new List<Guid>() { ProbeCommonDefinitions.ProbeKind, ProbeCommonDefinitions.HumidityKind }
                    };

                    events.Add(eventType);
                }

            }
            catch (Exception ex)
            {

                // Any exception stops the loops, so the returned collection holds only the event
                // types added before the failure.
                TORDABEX.Probe.Utils.Log.Logger.LogError(typeof(ProbeItemManager), "Event update: " + ex.Message+ Environment.NewLine);
            }
            return events;
        }

        public override OperationalState GetOperationalState(Item item)
        {
            // Every item reports Ok regardless of its configuration or state.
            return OperationalState.Ok;
        }

        public override bool IsContextMenuValid(string command)
        {
            // Only the ADD command is checked against the license, using every item of this
            // manager's kind. The maximum and message returned by the check are discarded, and all
            // other commands are always allowed.
            if (command == "ADD")
            {
                if (ProbeLicenseManager.Instance.IsValidAddNew(GetItems(), out int maximum, out string message))
                    return true;
                else
                    return false;
            }
            else
            {
                return true;
            }
        }
    }

}
