// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>
    /// The class that the VMS loads from a plug-in; it reads the lists after Init.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public virtual List<ItemNode> ItemNodes => new List<ItemNode>();
        public virtual List<BackgroundPlugin> BackgroundPlugins => new List<BackgroundPlugin>();
        public virtual List<ViewItemPlugin> ViewItemPlugins => new List<ViewItemPlugin>();
        public virtual List<SidePanelPlugin> SidePanelPlugins => new List<SidePanelPlugin>();
    }

    /// <summary>
    /// A node of the Management Client's tree: a kind, its manager and its child nodes.
    /// </summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, string name, ItemManager itemManager, List<ItemNode> itemNodes)
        {
            Kind = kind;
            Name = name;
            ItemManager = itemManager;
            ItemNodes = itemNodes ?? new List<ItemNode>();
        }

        public Guid Kind { get; }
        public string Name { get; }
        public ItemManager ItemManager { get; }
        public List<ItemNode> ItemNodes { get; }
    }
}

namespace VideoOS.Platform.Background
{
    /// <summary>
    /// A plug-in part that runs in the VMS's programs named by TargetEnvironments.
    /// </summary>
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract List<EnvironmentType> TargetEnvironments { get; }
    }

    /// <summary>
    /// The Event Server's side of item status: it takes an item's new map status (name and icon);
    /// here it logs it.
    /// </summary>
    public class EventServerControl
    {
        public static EventServerControl Instance { get; } = new EventServerControl();

        public void ItemStatusChanged(Item item)
        {
            EnvironmentManager.Instance.Log(false, "EventServerControl", $"ItemStatusChanged {item.FQID.ObjectId} '{item.Name}' icon {item.MapIconKey}");
        }
    }
}

namespace VideoOS.Platform.Util
{
    public static class SecurityAccess
    {
        /// <summary>
        /// The stand-in keeps no security registrations, so there is nothing to remove.
        /// </summary>
        public static void UnregisterItem(Item item)
        {
        }
    }
}
