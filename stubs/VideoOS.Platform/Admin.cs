// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Forms;
using VideoOS.Platform.Data;

namespace VideoOS.Platform.Admin
{
    /// <summary>
    /// Manages the items of one kind in the Management Client: their controls, their storage and
    /// the events they declare. What a plug-in does not override does nothing or allows.
    /// </summary>
    public abstract class ItemManager
    {
        public Item CurrentItem { get; set; }

        public abstract void Init();
        public abstract void Close();
        public abstract void DeleteItem(Item item);
        public abstract List<Item> GetItems();
        public abstract List<Item> GetItems(Item parentItem);
        public abstract Item GetItem(FQID fqid);

        public virtual UserControl GenerateDetailUserControl() { return null; }
        public virtual void ReleaseUserControl() { }
        public virtual void ClearUserControl() { }
        public virtual void FillUserControl(Item item) { }
        public virtual UserControl GenerateAddUserControl(Item parentItem, FQID suggestedFQID) { return null; }
        public virtual bool ValidateAddUserControl(UserControl addUserControl) { return true; }
        public virtual string GetItemName() { return ""; }
        public virtual void SetItemName(string name) { }
        public virtual bool ValidateAndSaveUserControl() { return true; }
        public virtual Item CreateItem(Item parentItem, FQID suggestedFQID) { return null; }
        public virtual Item CreateItem(Item parentItem, FQID suggestedFQID, UserControl addUserControl) { return null; }
        public virtual Collection<EventGroup> GetKnownEventGroups(CultureInfo culture) { return new Collection<EventGroup>(); }
        public virtual Collection<EventType> GetKnownEventTypes(CultureInfo culture) { return new Collection<EventType>(); }
        public virtual OperationalState GetOperationalState(Item item) { return OperationalState.Ok; }
        public virtual bool IsContextMenuValid(string command) { return true; }

        /// <summary>
        /// Told by a detail control that the user changed it; the Management Client has no unsaved
        /// state to mark here.
        /// </summary>
        public void ConfigurationChangedByUserHandler(object sender, EventArgs e)
        {
        }
    }
}
