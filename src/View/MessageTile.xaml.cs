using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using PELVOVANCareToolkit.Plugins;

using MessagePL.ViewModel;

namespace MessagePL.View
{
    ///<summary>
    /// Message Notification plugin tile. It is displayed as one-row message if any new information is available afer the user obtains the message information.
    ///</summary>
    [LivePluginExport("Message", 10)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MessageTile : UserControl, ILivePlugin
    {
        private MessageViewModel _viewModel;
        
        ///<summary>
        /// Default constructor of the view.
        ///</summary>
        public MessageTile()
        {
            InitializeComponent();
        }

        ///<summary>
        /// Import the view model.
        ///</summary>
        [Import]
        private MessageViewModel ViewModelInternal
        {
            set
            {
                _viewModel = value;                
                // MEF can set this private import; DataContext is assigned here because the import
                // happens after InitializeComponent.
                DataContext = value;                
            }
        }

        #region ILivePlugin Members

        ///<summary>
        /// The view model.
        ///</summary>
        public ILivePluginViewModel ViewModel
        {
            get
            {
                // Stays null until composition has run the import.
                return _viewModel;
            }
        }

        ///<summary>
        /// Return the live tile view.
        ///</summary>
        public UIElement LiveTile
        {
            get
            {
                // The shared part is returned, so every host sees one tile instance.
                return this;
            }
        }

        ///<summary>
        /// Refresh the tile view.
        ///</summary>
        public void Refresh()
        {
            // do nothing
        }

        #endregion

        #region IPlugin Members

        ///<summary>
        /// Return the plugin properties.
        ///</summary>
        public Lazy<IPlugin, IPluginMetadata> Plugin
        {
            get
            {
                // Delegates to the imported view model and fails if it is accessed before
                // composition.
                return _viewModel.Plugin;
            }
        }

        #endregion
    }    
}
