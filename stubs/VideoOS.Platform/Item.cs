// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform
{
    public enum FolderType
    {
        No
    }

    public enum HasChildren
    {
        No,
        Yes
    }

    public enum OperationalState
    {
        Ok
    }

    public enum EnvironmentType
    {
        Service
    }

    /// <summary>
    /// Identifies a VMS server; one instance per server.
    /// </summary>
    public class ServerId
    {
    }

    /// <summary>
    /// Fully qualified id of an item: its server, its parent, itself and its kind.
    /// </summary>
    public class FQID
    {
        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectId = objectId;
            FolderType = folderType;
            Kind = kind;
        }

        public ServerId ServerId { get; }
        public Guid ParentId { get; }
        public Guid ObjectId { get; }
        public FolderType FolderType { get; }
        public Guid Kind { get; }
        public string ObjectIdString { get; set; }

        internal FQID Copy()
        {
            return new FQID(ServerId, ParentId, ObjectId, FolderType, Kind) { ObjectIdString = ObjectIdString };
        }
    }

    /// <summary>
    /// A configuration item: name, enabled state, map status and its string properties.
    /// </summary>
    public class Item
    {
        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public Item(ServerId serverId, Guid parentId, Guid objectId, string name, FolderType folderType, Guid kind)
            : this(new FQID(serverId, parentId, objectId, folderType, kind), name)
        {
        }

        public FQID FQID { get; }
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public Guid MapIconKey { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        public virtual HasChildren HasChildren { get; set; }

        /// <summary>
        /// The stored items whose parent is this item.
        /// </summary>
        public virtual List<Item> GetChildren()
        {
            return Configuration.Instance.GetChildren(FQID.ObjectId);
        }

        public Item GetParent()
        {
            return Configuration.Instance.GetItem(FQID.ParentId);
        }

        internal Item Copy()
        {
            var copy = new Item(FQID.Copy(), Name) { Enabled = Enabled, MapIconKey = MapIconKey, HasChildren = HasChildren };
            foreach (var property in Properties)
                copy.Properties[property.Key] = property.Value;
            return copy;
        }
    }
}
