// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call. These are the Smart Client's types; WPF does not run here.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    public enum WorkSpaceState
    {
        Normal
    }

    public class SidePanelPlaceDefinition
    {
        public Guid WorkSpaceId { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract Image Icon { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>
    /// Holds a view item's properties; saving them tells the view item's control.
    /// </summary>
    public abstract class ViewItemManager
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        protected ViewItemManager(string type)
        {
        }

        public event EventHandler PropertyChangedEvent;

        public virtual void PropertiesLoaded()
        {
        }

        public abstract ViewItemWpfUserControl GenerateViewItemWpfUserControl();

        public string GetProperty(string key)
        {
            return _properties.TryGetValue(key, out var value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public void SaveProperties()
        {
            PropertyChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class ViewItemWpfUserControl : System.Windows.Controls.UserControl
    {
        public event EventHandler ClickEvent;
        public event EventHandler DoubleClickEvent;

        public virtual bool Maximizable => false;
        public virtual bool Selectable => false;
        public virtual bool Selected { get; set; }

        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }

        public virtual void Print()
        {
        }

        /// <summary>
        /// The stand-in has no printer: it logs what would be printed.
        /// </summary>
        public void Print(string name, string information)
        {
            EnvironmentManager.Instance.Log(false, "Print", name + ": " + information);
        }

        protected void FireClickEvent()
        {
            ClickEvent?.Invoke(this, EventArgs.Empty);
        }

        protected void FireDoubleClickEvent()
        {
            DoubleClickEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class SidePanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract SidePanelWpfUserControl GenerateWpfUserControl();
    }

    public abstract class SidePanelWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// The Smart Client itself: its workspaces and its colour theme.
    /// </summary>
    public class ClientControl
    {
        /// <summary>
        /// Here this is a new value on each run, unlike the Smart Client, where the id of the
        /// built-in Live workspace is fixed, so it can't be compared with an id saved earlier.
        /// </summary>
        public static readonly Guid LiveBuildInWorkSpaceId = Guid.NewGuid();

        public static ClientControl Instance { get; } = new ClientControl();

        public ClientTheme Theme { get; } = new ClientTheme();
    }

    public class ClientTheme
    {
        public Color ViewItemHeaderColor { get; set; } = SystemColors.Control;
        public Color ViewItemHeaderTextColor { get; set; } = SystemColors.ControlText;
        public Color ViewItemSelectedHeaderColor { get; set; } = SystemColors.Highlight;
        public Color ViewItemSelectedHeaderTextColor { get; set; } = SystemColors.HighlightText;
    }
}
