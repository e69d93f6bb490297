/*
 * Shows a probe view item with a themed header and passes mouse input on as click, double-click
 * and right-click events. Header colors are read from the client theme and recomputed when the
 * control is built, when Selected changes and when a theme-change message arrives. Init subscribes
 * to the manager's property-changed event and to theme-change messages, and Close undoes both.
 * Whenever the manager reports a property change, the name text in the header is refreshed from
 * ProbeName.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace Probe.Client
{

    /// <summary>
    /// Interaction logic for ProbeViewItemWpfUserControl.xaml
    /// </summary>
    public partial class ProbeViewItemWpfUserControl : ViewItemWpfUserControl
    {
        /// <summary>
        /// The manager that created this control; its ProbeName feeds the header's name text.
        /// </summary>
        private ProbeViewItemManager _viewItemManager;
        /// <summary>
        /// Token returned by RegisterReceiver and kept so Close can unregister the theme handler;
        /// null while nothing is registered.
        /// </summary>
        private object _themeChangedReceiver;

        public ProbeViewItemWpfUserControl(ProbeViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
            InitializeComponent();
            // Must follow InitializeComponent, because it writes to header elements that the XAML
            // creates.
            SetHeaderColors();
        }

        private static System.Windows.Media.Color GetWindowsMediaColor(System.Drawing.Color inColor)
        {
            // Copies each channel unchanged; for example, drawing color A255 R30 G60 B90 becomes
            // the media color with the same four values.
            return System.Windows.Media.Color.FromArgb(inColor.A, inColor.R, inColor.G, inColor.B);
        }

        /// <summary>
        /// Selected picks between the theme's selected header and text colors and its plain ones.
        /// Both text blocks always get the same text color.
        /// </summary>
        private void SetHeaderColors()
        {
            if (Selected)
            {
                _headerGrid.Background = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemSelectedHeaderColor));
                _nameTextBlock.Foreground = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemSelectedHeaderTextColor));
                _headerTextBlock.Foreground = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemSelectedHeaderTextColor));
            }
            else
            {
                _headerGrid.Background = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemHeaderColor));
                _nameTextBlock.Foreground = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemHeaderTextColor));
                _headerTextBlock.Foreground = new System.Windows.Media.SolidColorBrush(GetWindowsMediaColor(ClientControl.Instance.Theme.ViewItemHeaderTextColor));
            }
        }

        private void SetUpApplicationEventListeners()
        {
            _viewItemManager.PropertyChangedEvent += ViewItemManagerPropertyChangedEvent;
            _themeChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(ThemeChangedIndicationHandler, new MessageIdFilter(MessageId.SmartClient.ThemeChangedIndication));
        }


        private void RemoveApplicationEventListeners()
        {
            _viewItemManager.PropertyChangedEvent -= ViewItemManagerPropertyChangedEvent;
            EnvironmentManager.Instance.UnRegisterReceiver(_themeChangedReceiver);
            // Clearing the token after unregistering leaves no reference to a receiver that is no
            // longer registered.
            _themeChangedReceiver = null;
        }

        public override void Init()
        {
            SetUpApplicationEventListeners();
        }

        public override void Close()
        {
            RemoveApplicationEventListeners();
        }

        public override void Print()
        {
            // Prints fixed text, not the probe's name.
            Print("Name of this item", "Some extra information");
        }

        private void ViewItemWpfUserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left and right buttons raise events; any other button is ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                FireClickEvent();
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                FireRightClickEvent(e);
            }
        }

        private void ViewItemWpfUserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                FireDoubleClickEvent();
            }
        }

        public event EventHandler RightClickEvent;
        protected virtual void FireRightClickEvent(EventArgs e)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a call on null.
            EventHandler handler = RightClickEvent;
            if (handler != null) handler(this, e);
        }

        private void ViewItemManagerPropertyChangedEvent(object sender, EventArgs e)
        {
            // The event arguments are not examined, so any property change refreshes the name. The
            // text is null if no probe matched.
            _nameTextBlock.Text = _viewItemManager.ProbeName;
        }

        private object ThemeChangedIndicationHandler(Message message, FQID destination, FQID source)
        {
            SetHeaderColors();

            // No reply is sent back for the theme message.
            return null;
        }

        /// <summary>
        /// The host may both maximize and select this item.
        /// </summary>
        public override bool Maximizable
        {
            get
            {
                return true;
            }
        }
        public override bool Selectable
        {
            get
            {
                return true;
            }
        }
        public override bool Selected
        {
            get { return base.Selected; }
            set
            {
                // The base value is set first, so that SetHeaderColors, which reads Selected, sees
                // the new state.
                base.Selected = value;
                SetHeaderColors();
            }
        }

    }
}
