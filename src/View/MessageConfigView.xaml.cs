using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using PELVOVANCareToolkit.Configuration;

using MessagePL.ViewModel;

namespace MessagePL.View
{
    ///<summary>
    /// User Control for the Message Notification Configuration.
    ///</summary>
    [ConfigExport("01.5.1_MenuOption_1", "MessageConfig", "Message", 20, Constant.PLUGIN_LOCALIZATION_NAME + "." + Constant.CheckVuMessages, "True")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MessageConfigView : UserControl, IConfig
    {
        private MessageConfigViewModel _viewModel;

        ///<summary>
        /// Default constructor for the view.
        ///</summary>
        public MessageConfigView()
        {
            InitializeComponent();
        }
        
        ///<summary>
        /// Import the view model.
        ///</summary>
        [Import]
        public MessageConfigViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Setting DataContext here lets the three checkboxes bind to the imported view
                // model, because MEF assigns this property after the constructor has run.
                DataContext = value;
            }
        }
        #region IConfig Members

        ///<summary>
        /// Get the configuration view.
        ///</summary>
        ///<return>Configuration view of the message notification setting.</return>
        public UIElement GetConfigView()
        {
            // The control is itself the page, so the shared instance is handed out on every call.
            return this;
        }

        ///<summary>
        /// Save the configuration view.
        ///</summary>
        ///<parameter name="configurationWindow">Configuration window to manage the configuration data.</parameter>
        public void SaveConfigView(System.Windows.Window configurationWindow)
        {
            // Persists the view model's current settings through its setting manager. The view
            // model must already be imported, or this dereferences null.
            this._viewModel._configSettingMgr.SaveConfigSetting(this._viewModel.ConfigSettings);
        }

        ///<summary>
        /// Restore the configuration view to the default value from the configuration data.
        ///</summary>
        public void RestoreConfigView()
        {
            // Replaces the settings with the manager's defaults; the view only updates if the view
            // model raises change notification for ConfigSettings.
            this._viewModel.ConfigSettings = this._viewModel._configSettingMgr.RestoreConfigSetting();
        }

        ///<summary>
        /// Cancel the configuration view setting.
        ///</summary>
        public void Cancel()
        {
            // Discards edits by reassigning the settings the manager returns from Cancel rather
            // than by resetting the checkboxes directly.
            this._viewModel.ConfigSettings = this._viewModel._configSettingMgr.Cancel();
        }

        ///<summary>
        /// Help file location.
        ///</summary>
        public string HelpFilePath
        {
            get
            {
                // Null means no help file path is supplied for this page.
                return null;
            }
        }

        ///<summary>
        /// Help file index to show on Configuration.
        ///</summary>
        public int HelpFileIndex
        {
            get
            {
                return 10200;
            }
        }

        ///<summary>
        /// Determine whether the feature requires administrator privileges.
        ///</summary>
        public bool RequiresAdminPrivileges
        {
            get
            {
                // The page can be opened and saved without elevation.
                return false;
            }
        }

        ///<summary>
        /// Keep track the reference to the parent window. 
        ///</summary>
        public Window ParentWindow { get; set; }

        #endregion
    }
}
