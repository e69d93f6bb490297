/*
 * Admin-side item managers for pressure, temperature and humidity child items of a probe, all
 * reading and writing through the platform Configuration store, keyed by the plugin id and a kind
 * Guid. The abstract base implements listing, lookup and deletion against that store, and each
 * subclass only supplies the kind Guid passed to its constructor. ProbeItem wraps an existing
 * item, takes over its properties, and builds its child list on demand by querying the store for
 * the three child kinds stored under itself.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Util;

namespace Probe.Admin.Childs
{
    internal abstract class ChildItemManagementBase : ItemManager
    {
        /// <summary>
        /// Kind Guid that scopes every store query in this class; each subclass returns the value
        /// it was given at construction.
        /// </summary>
        protected abstract Guid ItemKind { get; }

        public override void Init()
        {
            // Ingen ekstra initialisering noden
        }

        public override void Close()
        {
            // Ingen frigivelse af ressourcer nve
        }

        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                // The stored configuration is deleted before the security registration is removed;
                // a null item does nothing.
                Configuration.Instance.DeleteItemConfiguration(ProbeCommonDefinitions.PluginId, item);
                SecurityAccess.UnregisterItem(item);
            }
        }

        public override List<Item> GetItems()
        {
            // Unlike the overload below, this passes no parent item to the store query.
            var list = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, null, ItemKind);
            return list;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            var list = Configuration.Instance.GetItemConfigurations(ProbeCommonDefinitions.PluginId, parentItem, ItemKind);
            return list;
        }

        public override Item GetItem(FQID fqid)
        {
            // The lookup uses only the object id of the FQID together with this manager's kind, so
            // a null fqid throws here.
            var item = Configuration.Instance.GetItemConfiguration(ProbeCommonDefinitions.PluginId, ItemKind, fqid.ObjectId);
            return item;
        }
    }

    // --- Pressure
    internal class PressureItemManager : ChildItemManagementBase
    {
        private Guid _kind;
        protected override Guid ItemKind => _kind;

        public PressureItemManager(Guid kind)
        {
            _kind = kind;
        }
    }

    // --- Temperature
    internal class TemperatureItemManager : ChildItemManagementBase
    {
        private Guid _kind;
        protected override Guid ItemKind => _kind;

        public TemperatureItemManager(Guid kind)
        {
            _kind = kind;
        }
    }

    // --- Humidity
    internal class HumidityItemManager : ChildItemManagementBase
    {
        private Guid _kind;
        protected override Guid ItemKind => _kind;

        public HumidityItemManager(Guid kind)
        {
            _kind = kind;
        }
    }

    // --- ProbeItem med children og properties
    internal class ProbeItem : Item
    {
        /// <summary>
        /// Keeps the FQID and name of the wrapped item and copies each of its property entries by
        /// key into this item's own Properties.
        /// </summary>
        public ProbeItem(Item item) : base(item.FQID, item.Name)
        {
            foreach (var key in item.Properties.Keys)
                Properties[key] = item.Properties[key];
        }

        /// <summary>
        /// Children are queried again on every call and never cached; the list holds all pressure
        /// items first, then temperature, then humidity.
        /// </summary>
        public override List<Item> GetChildren()
        {
            var children = new List<Item>();

            var pressureChildren = Configuration.Instance.GetItemConfigurations(
                ProbeCommonDefinitions.PluginId, this, ProbeCommonDefinitions.PressureKind);

            var temperatureChildren = Configuration.Instance.GetItemConfigurations(
                ProbeCommonDefinitions.PluginId, this, ProbeCommonDefinitions.TemperatureKind);

            var humidityChildren = Configuration.Instance.GetItemConfigurations(
                ProbeCommonDefinitions.PluginId, this, ProbeCommonDefinitions.HumidityKind);

            children.AddRange(pressureChildren);
            children.AddRange(temperatureChildren);
            children.AddRange(humidityChildren);
            return children;
        }

        public override HasChildren HasChildren
        {
            get
            {
                // Each read of this property runs the three store queries through GetChildren, so
                // a probe with no stored children answers No.
                if (GetChildren().Count == 0)
                    return HasChildren.No;
                return HasChildren.Yes;
            }
            // The setter only forwards to the base, and the getter above never reads that value.
            set => base.HasChildren = value;
        }
    }
}
