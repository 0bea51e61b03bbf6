/*
 * Provides the message page that the plugin host shows: a WPF page exported through MEF as a
 * detail-page plugin, with a new instance for each import. MEF sets the page's view model through
 * the ViewModel import, which also becomes the DataContext, so bindings and click handlers reach
 * the one shared MessageViewModel. Visibility changes push the localized page title into the view
 * model. Hyperlink clicks go either to the tips page or to the view model's link handler. Load and
 * resize handlers size the grid's third column to the space left by the first two, and the IPlugin
 * members let the navigation manager show the page and build breadcrumbs from the parent given to
 * SetParent.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PELVOVANCareToolkit.BaseClasses;
using PELVOVANCareToolkit.Plugins;
using PELVOVANCareToolkit.Localization;
using PELVOVANCareToolkit.App;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.Metrics;
using PELVOVANCareToolkit;
using MessagePL.ViewModel;



namespace MessagePL.View 
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    [PluginExport("MessageContentView", "04.00_NavBar_A", null, PluginType.DetailPage, "Message", 10, "Messages", "", "")]
    public partial class MessageView : Page, IPlugin
    {
        private readonly INavigationManager _navigationManager;
        /// <summary>
        /// Set by SetParent; GetParent returns null until it has been set.
        /// </summary>
        private Lazy<IPlugin, IPluginMetadata> _parentPlugin;
        private PlugInFilter _filter;
        /// <summary>
        /// Lets Page_SizeChanged skip its first call and resize only from the second call on.
        /// </summary>
        private bool IsFirstLoad = true;
        /// <summary>
        /// Kept so Page_SizeChanged can push the column width into TBWidth.
        /// </summary>
        private MessageViewModel _viewModel;
        private readonly ILocalizationService _localizationService;

        #region Import

       /// <summary>
       /// Setting the view model also makes it the DataContext, which the visibility and click
       /// handlers cast back to MessageViewModel; the view model is exported as shared, so every
       /// page instance receives the same object.
       /// </summary>
       [Import]
        public MessageViewModel ViewModel
        {
            set
            {
                this._viewModel = value;
                this.DataContext = _viewModel;
            }

        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only the services come through the constructor; the view model arrives separately
        /// through the property import.
        /// </summary>
        [ImportingConstructor]
        public MessageView(INavigationManager navigationManager, ILocalizationService localizationService)
        {
            InitializeComponent();

            this._navigationManager = navigationManager;
            this._localizationService = localizationService;
            this.IsVisibleChanged += PluginVisibleChanged;
            this.Loaded += new RoutedEventHandler(this.MessageViewLoaded);
        }

        #endregion

        #region "UI functionality"

        private void MessageViewLoaded(object sender, RoutedEventArgs e)
        {
            // Caps the third column at the grid width left after the first two, minus a 10-unit
            // margin: a grid of 800 with columns of 100 and 200 gives a MaxWidth of 490; if the
            // remainder is 10 or less, the cap is left unchanged.
            double width = this.msgGrid.ActualWidth;
            width = width - this.msgGrid.Columns[0].ActualWidth;
            width = width - this.msgGrid.Columns[1].ActualWidth;
            if ((width - 10.0) > 0.0)
            {
                this.msgGrid.Columns[2].MaxWidth = width - 10.0;
            }
        }

        private void PluginVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible refreshes the title, so the view model gets the localized
            // text each time the page is shown.
            if ((bool)e.NewValue)
            {
                MessageViewModel vm = this.DataContext as MessageViewModel;
                if (vm != null)
                    vm.FilterPluginTitle = GetTitle();
            }

        }

        public void OnHyperlinkClicked(object sender, RoutedEventArgs e)
        {
            // The original source is cast to Hyperlink, so the handler expects to be attached to
            // hyperlinks only; a link without NavigateUri is ignored and the event stays
            // unhandled.
            Uri uri = ((Hyperlink)e.OriginalSource).NavigateUri;
            if (uri == null)
            {
                return;
            }
            string path = uri.ToString();
            // The literal address TipsAndTricks opens the tips page inside the app; any other
            // address goes to the view model.
            switch (path)
            {
                case "TipsAndTricks":
                    MessageModule.ShowPage<TipsAndTricksView>();
                    break;
                default:
                    HandleClick(uri.ToString());
                    break;
            }
            // Marks the routed event handled so it stops bubbling once a link has been acted on.
            e.Handled = true;
        }

        private void HandleClick(string Uri)
        {
            MessageViewModel vm = this.DataContext as MessageViewModel;
            if (vm != null)
            {
                // The view model call is queued on this page's dispatcher instead of running
                // inside the click handler.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    vm.OnLinkNav(Uri);
                }));
            }
        }

        #endregion

        #region "IPlugin Implementation"
        public System.Windows.UIElement GetUIView()
        {
            return this;
        }

        public string GetTitle()
        {
            return _localizationService.GetLocalizedResource(Constant.PLUGIN_MESSAGE, "04.00_PageTitle_C");
        }

        public NavItem GetParent()
        {
            // Builds a fresh breadcrumb item from the parent plugin's title on each call; that
            // item has no parent of its own.
            if (this._parentPlugin != null)
            {
                return new NavItem()
                {
                    ViewTitle = this._parentPlugin.Value.GetTitle(),
                    Parent = null,
                    ParentPlugin = this._parentPlugin
                };
            }
            return null;
        }

        public void SetParent(Lazy<IPlugin, IPluginMetadata> plugin)
        {
            this._parentPlugin = plugin;
        }

        /// <summary>
        /// Data passed by the host is ignored.
        /// </summary>
        public void SetData(object data)
        {

        }

        public void NavigateToView()
        {
            this._navigationManager.NavigateTo(this);
        }

        public ShellState RequestedSize
        {
            get { return ShellState.NoMenu; }
        }

        public string HubKey
        {
            // Returns the same hub key that the PluginExport attribute gives.
            get { return "04.00_NavBar_A"; }
        }

        public string HelpFilePath
        {
            get { return ""; }
        }

        public int HelpFileIndex
        {
            get { return 20100; }
        }

        #endregion

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first size change only clears IsFirstLoad. After that the third column's Width
            // (not MaxWidth, as on load) is set to the remainder minus 10, e.g. 900 - 100 - 200 -
            // 10 = 590, and the raw remainder is used when it is 10 or less.
            if (!IsFirstLoad)
            {
                double width = msgGrid.ActualWidth;
                width -= msgGrid.Columns[0].ActualWidth;
                width -= msgGrid.Columns[1].ActualWidth;
                if ((width - 10.0) > 0.0)
                {
                    msgGrid.Columns[2].Width = width - 10.0;
                }
                else
                {
                    msgGrid.Columns[2].Width = width;
                }

                // The resulting column width is copied to the view model's TBWidth for bindings to
                // use.
                _viewModel.TBWidth = msgGrid.Columns[2].Width.Value;
            }
            else
            {
                IsFirstLoad = false;
            }
        }

        public bool SwitchPluginOnCreateBreadcrumb
        {
            get
            {
                return true;
            }
        }
    }
}
