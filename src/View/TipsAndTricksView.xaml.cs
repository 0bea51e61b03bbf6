/*
 * A MEF-exported WPF page, created fresh for each import, that joins the host's navigation and
 * uses the imported MessageViewModel as its data context. Each time the page becomes visible it
 * pushes its localized title into the view model's FilterPluginTitle. Hyperlink clicks are passed
 * to the view model's OnLinkNav, queued on the dispatcher. The IPlugin members return the page
 * itself as its view, the parent the host sets, and fixed shell size, hub key and help index
 * values.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using PELVOVANCareToolkit;
using PELVOVANCareToolkit.App;
using PELVOVANCareToolkit.Metrics;
using PELVOVANCareToolkit.Plugins;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.BaseClasses;

using PELVOVANCare.Common;
using PELVOVANCare.Common.Controls;

using MessagePL.ViewModel;

namespace MessagePL.View
{
    /// <summary>
    /// Interaction logic for TipsAndTricksView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    [PluginExport("TipsAndTricksView", "09.03_PageTitle_C", null, PluginType.Page, "TipsAndTricks", 30, "TipsAndTricks")]

    public partial class TipsAndTricksView : Page, IPlugin
    {
        private readonly INavigationManager _navigationManager;
        /// <summary>
        /// Stays null until the host calls SetParent, and GetParent returns null until then.
        /// </summary>
        private Lazy<IPlugin, IPluginMetadata> _parentPlugin;

        private PlugInFilter _filter;

        private MessageViewModel _viewModel;

        readonly PELVOVANCareToolkit.Localization.ILocalizationService _localizationService;

        /// <summary>
        /// Setting this also sets DataContext, which the handlers below read instead of _viewModel.
        /// </summary>
        [Import]
        public MessageViewModel ViewModel
        {
            set
            {
                _viewModel = value;
                this.DataContext = _viewModel;
            }
        }

        [ImportingConstructor]
        public TipsAndTricksView(INavigationManager navigationManager, PELVOVANCareToolkit.Localization.ILocalizationService localizationService)
        {
            InitializeComponent();

            _navigationManager = navigationManager;

            _localizationService = localizationService;

            // Subscribed once in the constructor, so the title is pushed on every show, not just
            // the first.
            IsVisibleChanged += PluginVisibleChanged;
        }

		void PluginVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only the change to visible updates the title, and hiding the page leaves it
			// unchanged.
			if((bool)e.NewValue == true)
			{
				var vm = this.DataContext as MessageViewModel;

				if(vm != null)
				{
					vm.FilterPluginTitle = this.GetTitle();
				}
			}
		}

		public void OnHyperlinkClicked(object sender, RoutedEventArgs e)
		{
			// OriginalSource must be a Hyperlink, or the cast throws.
			System.Uri navUri = ((Hyperlink)e.OriginalSource).NavigateUri;

			HandleClick(navUri.ToString());

			// Marking the event handled stops the routed click from bubbling further.
			e.Handled = true;
		}

        private void HandleClick(string Uri)
        {
            var vm = this.DataContext as MessageViewModel;

            if (vm != null)
            {
                // BeginInvoke queues the navigation to run after this click handler returns rather
                // than inside it.
                this.Dispatcher.BeginInvoke(new Action(() => vm.OnLinkNav(Uri)), null);
            }
        }

        #region IPlugin Members
       
        public UIElement GetUIView()
        {
            return this;
        }

        public string GetTitle()
        {
            return _localizationService.GetLocalizedResource<string>("PELVOVANCareUpdate", "09.03_PageTitle_C");
        }

        public NavItem GetParent()
        {
            if(_parentPlugin != null)
            {
                return new NavItem { ViewTitle = this._parentPlugin.Value.GetTitle(), ParentPlugin = _parentPlugin };
            }

            return null;
        }


        public void SetParent(Lazy<IPlugin, IPluginMetadata> plugin)
        {
            _parentPlugin = plugin;
        }

        public void SetData(object data)
        {
        }

        /// <summary>
        /// Logs a metrics click before asking the navigation manager to show this page.
        /// </summary>
        public void NavigateToView()
        {

            MetricsController.LogItem("AboutPELVOVAN", "HotTopics", "Click");
            _navigationManager.NavigateTo(this);
        }

        public ShellState RequestedSize
        {
            get { return ShellState.Medium; }
        }

        public string HubKey
        {
            get { return "02.00_MenuItem_5"; }
        }

        public string HelpFilePath
        {
            get { return "";}
        }

        public int HelpFileIndex
        {
            get { return 30400; }
        }

        public bool SwitchPluginOnCreateBreadcrumb
        {
          get { return true; }
        }

        #endregion
    }
}
