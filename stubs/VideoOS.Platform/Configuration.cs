// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    /// <summary>
    /// The VMS's configuration store, kept in memory. Like a server it hands out copies, and every
    /// save or delete sends a configuration-changed indication.
    /// </summary>
    public class Configuration
    {
        private readonly List<(Guid PluginId, Item Item)> _items = new List<(Guid PluginId, Item Item)>();

        public static Configuration Instance { get; } = new Configuration();

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (_items)
            {
                int index = _items.FindIndex(stored => stored.Item.FQID.ObjectId == item.FQID.ObjectId);
                if (index < 0)
                    _items.Add((pluginId, item.Copy()));
                else
                    _items[index] = (pluginId, item.Copy());
            }
            SendChangedIndication(item);
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            lock (_items)
                _items.RemoveAll(stored => stored.PluginId == pluginId && stored.Item.FQID.ObjectId == item.FQID.ObjectId);
            SendChangedIndication(item);
        }

        /// <summary>
        /// The plug-in's items of one kind: every one with a null parent, else that parent's
        /// children.
        /// </summary>
        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            return Find(stored => stored.PluginId == pluginId && stored.Item.FQID.Kind == kind
                && (parent == null || stored.Item.FQID.ParentId == parent.FQID.ObjectId));
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            return Find(stored => stored.PluginId == pluginId && stored.Item.FQID.Kind == kind && stored.Item.FQID.ObjectId == objectId).FirstOrDefault();
        }

        public Item GetItem(FQID fqid)
        {
            return GetItem(fqid.ObjectId);
        }

        internal Item GetItem(Guid objectId)
        {
            return Find(stored => stored.Item.FQID.ObjectId == objectId).FirstOrDefault();
        }

        internal List<Item> GetChildren(Guid parentId)
        {
            return Find(stored => stored.Item.FQID.ParentId == parentId);
        }

        private List<Item> Find(Func<(Guid PluginId, Item Item), bool> match)
        {
            lock (_items)
                return _items.Where(match).Select(stored => stored.Item.Copy()).ToList();
        }

        private static void SendChangedIndication(Item item)
        {
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.ConfigurationChangedIndication) { Data = item.FQID });
        }
    }
}
