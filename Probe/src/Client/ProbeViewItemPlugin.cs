/*
 * Adds a view item named Probe to the Smart Client, together with a manager that remembers which
 * probe the item shows. The plugin hands out a new manager on each request, and the manager hands
 * out a new WPF control bound to itself. When stored properties load, the manager reads the
 * SelectedGUID property and the probe configuration items, then sets ProbeId. That setter looks up
 * the matching probe name, writes the id back as a property and saves the properties.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using ViewItemManager = VideoOS.Platform.Client.ViewItemManager;
using ViewItemPlugin = VideoOS.Platform.Client.ViewItemPlugin;

namespace Probe.Client
{
    public class ProbeViewItemPlugin : ViewItemPlugin
    {
        public ProbeViewItemPlugin()
        {
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        public override Guid Id
        {
            get { return ProbeCommonDefinitions.UI_ViewItemPlugin; }
        }

        public override System.Drawing.Image Icon
        {
            get { return ProbeDefinition.TreeNodeImage; }
        }

        public override string Name
        {
            get { return "Probe"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new ProbeViewItemManager();
        }
    }

    public class ProbeViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Guid.Empty until a stored id is loaded or a new one is assigned.
        /// </summary>
        Guid _probeId;
        string _probeName;
        /// <summary>
        /// Probe configuration items read in PropertiesLoaded; null before that runs or if the
        /// lookup returns null.
        /// </summary>
        List<Item> _configItems;
        public ProbeViewItemManager()
            : base("ProbeViewItemManager")
        {
        }
        public override void PropertiesLoaded()
        {
            string probeId = GetProperty("SelectedGUID");
            // Probe configurations must be loaded before ProbeId is set, because the setter looks
            // the name up in this list.
            _configItems = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, ProbeCommonDefinitions.ProbeKind);
            // With no stored id, ProbeId stays Guid.Empty and ProbeName stays null.
            if (probeId != null && _configItems != null)
            {
                // new Guid throws FormatException if the stored string is not in a GUID format.
                ProbeId = new Guid(probeId);
            }
        }

        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            return new ProbeViewItemWpfUserControl(this);
        }

        public List<Item> ConfigItems
        {
            get { return _configItems; }
        }
        public Guid ProbeId
        {
            get { return _probeId; }
            // The id is stored and saved even when no probe matches. In that case ProbeName keeps
            // its previous value.
            set
            {
                _probeId = value;
                SetProperty("SelectedGUID", _probeId.ToString());
                if (_configItems != null)
                {
                    // Every item is scanned without stopping, so if several items share the id,
                    // the last match sets the name.
                    foreach (Item item in _configItems)
                    {
                        if (item.FQID.ObjectId == _probeId)
                        {
                            ProbeName = item.Name;
                        }
                    }
                }
                // Runs on every assignment, even when the value equals the current id.
                SaveProperties();
            }
        }

        public string ProbeName
        {
            get { return _probeName; }
            set { _probeName = value; }
        }
    }
}
