/*
 * Loads and tracks the plugin's messages and tips, and derives the tile state from them. The
 * importing constructor starts a background thread that fetches tips (when hot topics are
 * supported) and important-information messages from IMessageBusiness, replaces the collections,
 * and then calls UpdateTileInfo; collection changes and FindNewMessage run that path again.
 * UpdateTileInfo turns the unread and critical counts into MessagesState and a localized tooltip,
 * which it posts to the UI dispatcher. A link click logs a metric for messages not yet marked read
 * in the encrypted message XML and opens the current message's link. The NavigateToContent command
 * checks configuration and the self-update module before showing the message page.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using PELVOVANCare.Utilities.VCUtilities;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.BaseClasses;
using PELVOVANCareToolkit.Plugins;
using PELVOVANCareToolkit.App;
using PELVOVANCareToolkit.Localization;
using PELVOVANCareToolkit.Metrics;
using System.Windows.Input;
using PELVOVANCare.Utilities;
using System.Xml;
using PELVOVANCareToolkit.PubSub;
using System.Windows.Interop;
using System.Windows.Threading;
using PELVOVANCareToolkit.Encryption;

namespace MessagePL.ViewModel
{
    /// <summary>
    /// Exported as shared, so every importer, including each MessageView, receives the same
    /// instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(MessageViewModel))]

    public class MessageViewModel: BaseViewModel, ILivePluginViewModel
    {
        /// <summary>
        /// The two values that UpdateTileInfo assigns to MessagesState.
        /// </summary>
        const string StateNormal = "Normal";
        const string StateWarning = "Critical";

        private readonly IConfigManager _configMgr;
        private readonly ILocalizationService _localizationService;
        /// <summary>
        /// Lock object for UpdateTileInfo, which is called from the loading path and from
        /// collection change handlers.
        /// </summary>
        private object _syncRoot = new object();
        private readonly IMessageBusiness _msgBiz;
        /// <summary>
        /// _msgRow backs Messages and is replaced as a whole by each load; _tnt backs TipsAndTricks
        /// and is filled through an out parameter by the business layer.
        /// </summary>
        private ObservableCollection<MessageDetail> _msgRow = new ObservableCollection<MessageDetail>();
        private ObservableCollection<MessageDetail> _tnt = new ObservableCollection<MessageDetail>();
        /// <summary>
        /// MEF import of the exported message page; OnNavigateToContent navigates through it, and
        /// CheckVUStatus checks that it is present.
        /// </summary>
        [Import("MessageContentView")]
        public Lazy<IPlugin, IPluginMetadata> Plugin;        
        public ICommand NavigateToContent { get; set; }

        #region Properties

        MessageDetail _currentMsg;
        public MessageDetail CurrentMsg
        {
            get { return _currentMsg; }
            // Selecting a message recomputes the stored unread total before notifying.
            set 
            { 
                _currentMsg = value; 
                UnreadMessages = GetTotalUnread;
                OnPropertyChanged("CurrentMsg");
            }
        }

        private bool _isSelected;

        string _messagesStateToolTip;
        public string MessagesStateToolTip
        {
            get { return _messagesStateToolTip; }
            set
            {
                _messagesStateToolTip = value;
                OnPropertyChanged("MessagesStateToolTip");
            }
        }

        string _messagesState;
        public string MessagesState
        {
            get { return _messagesState; }
            set
            {
                _messagesState = value;
                OnPropertyChanged("MessagesState");
            }
        }

        /// <summary>
        /// Browser launcher, resolved on the first link click.
        /// </summary>
        ILaunchBrowser _launcher;

        /// <summary>
        /// Starts at the enum default, Visible, and is collapsed once a load has fetched the
        /// important messages.
        /// </summary>
        Visibility _progressVisibility;

        public ObservableCollection<MessageDetail> Messages
        {
            get { return _msgRow; }
            // Replacing the collection also raises UnreadMessages so bindings read that property
            // again.
            set
            {
                _msgRow = value;
                OnPropertyChanged("Messages");
                OnPropertyChanged("UnreadMessages");
            }
        }

        public Visibility ProgressVisibility
        {
            get { return _progressVisibility; }
            set
            {
                _progressVisibility = value;
                OnPropertyChanged("ProgressVisibility");
            }
        }

        public ObservableCollection<MessageDetail> TipsAndTricks
        {
            get { return _tnt; }
            // Replacing the tips recomputes the stored unread total, because tips take part in it.
            set
            {
                _tnt = value;
                UnreadMessages = GetTotalUnread;
                OnPropertyChanged("TipsAndTricks");
                
            }
        }

        string _title;
        int _unreadmsgs;
        double _tbWidth;

        public int UnreadMessages 
        {
            get { return _unreadmsgs; }          
            set { 
                _unreadmsgs = value; 
                OnPropertyChanged("UnreadMessages"); 
            }
        }
        
        public string FilterPluginTitle
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("FilterPluginTitle");
            }
        }


        /// <summary>
        /// Set by MessageView from its third column's width on each resize after the first.
        /// </summary>
        public double TBWidth {
            get { return _tbWidth; }
            set
            {
                _tbWidth = value;
                OnPropertyChanged("TBWidth");                
            }
        }

        /// <summary>
        /// Tips count as one at most, however many are unread, while messages count one each: 3
        /// unread tips and 2 unread important messages give 1 + 2 = 3; nothing unread gives 0.
        /// </summary>
        private int GetTotalUnread
        {
            get
            {
                int unreadTNT = Convert.ToInt32(TipsAndTricks.Where(t => t.Read.Equals(false)).Count() > 0);
                return unreadTNT + UnreadMessageCount;
            }
        }

        public int UnreadMessageCount
        {
            get
            {
                // Only ImportantInformation entries count; other types in Messages are ignored.
                return Messages.Where(m => m.MessageType == MessageType.ImportantInformation && !m.Read).Count();
            }
        }

        public int UnreadTipsAndTricksCount
        {
            get
            {
                return TipsAndTricks.Where(m => m.MessageType == MessageType.HotTopics && !m.Read).Count();
            }
        }

        public int CriticalMessages
        {
            get
            {
                // Counts critical messages whether they are read or not, so the warning state
                // stays while any exist.
                return Messages.Where(m => m.Level == MessageLevel.Critical).Count();
            }
        }

        #endregion

        #region Constructor
        
        [ImportingConstructor]
        public MessageViewModel(IMessageBusiness bizMsg, ILocalizationService localizationService, IConfigManager configMgr)
        {
            _msgBiz = bizMsg;
            _localizationService = localizationService;
            _configMgr = configMgr;

            NavigateToContent = new DelegateCommand(OnNavigateToContent);

            // Loading starts as soon as the view model is created, so the collections may still be
            // empty when the view first binds; as a background thread it does not keep the process
            // alive.
            Thread msgThread = new Thread(this.GetMessagesInThread)
            {
                IsBackground = true,
                Name = "Messages thread",
                Priority = ThreadPriority.Normal
            };
            msgThread.Start();
            // The handler is attached to the collection held in _msgRow at this moment.
            _msgRow.CollectionChanged += MsgCollectionChanged;
        }

        #endregion

        /// <summary>
        /// Reloads on the UI dispatcher at DataBind priority and blocks until the reload is done;
        /// the _msgRow handler is detached for the reload and attached again afterwards.
        /// </summary>
        public void FindNewMessage()
        {
            _msgRow.CollectionChanged -= MsgCollectionChanged;
            Action action = () => { 
                GetMessagesInThread(); };
            AppCore.UIDispatcher.Invoke(action, DispatcherPriority.DataBind);
            _msgRow.CollectionChanged += MsgCollectionChanged;
        }

        #region Methods

        private void GetMessagesInThread()
        {
            // Tips are fetched only when hot topics are supported; otherwise _tnt keeps its
            // current contents.
            bool enableHotTopics = VCCommonFunc.Instance.SupportHotTopics();
            if (enableHotTopics)
            {
                // The out parameter assigns the field directly and bypasses the TipsAndTricks
                // setter, so the change notification is raised here by hand.
                this._msgBiz.GetMessages(out _tnt, MessageType.HotTopics);
                OnPropertyChanged("TipsAndTricks");
            }
            // Removing before adding keeps exactly one subscription on _tnt, however many times
            // this runs.
            _tnt.CollectionChanged -= MsgCollectionChanged;
            _tnt.CollectionChanged += MsgCollectionChanged;

            ObservableCollection<MessageDetail> msgs;
            this._msgBiz.GetMessages(out msgs, MessageType.ImportantInformation);
            // Progress is hidden before Messages is replaced and the tile recomputed.
            this.ProgressVisibility = Visibility.Collapsed;
            Messages = msgs;

            UpdateTileInfo();
        }

        private void UpdateTileInfo()
        {
            // The lock covers recomputing UnreadMessages and queueing the UI updates; the queued
            // delegates run later on the UI thread and read the counts again at that time.
            lock (_syncRoot)
            {
                this.UnreadMessages = GetTotalUnread;

                // Critical messages take precedence: with 2 critical entries the tooltip is
                // formatted with 2 and the state becomes Critical, whatever the unread count.
                // Otherwise the tooltip depends on whether UnreadMessages is above zero, and the
                // state is Normal.
                if (CriticalMessages > 0)
                {
                    AppCore.UIDispatcher.BeginInvoke(new Action(() =>
                    {
                        this.MessagesStateToolTip = string.Format(this._localizationService.GetLocalizedResource(Constant.PLUGIN_MESSAGE, "02.00_Tooltip_1a"),
                            CriticalMessages);
                        this.MessagesState = MessageViewModel.StateWarning;
                    }));
                }
                else
                {
                    if (UnreadMessages > 0)
                    {
                        AppCore.UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            this.MessagesStateToolTip = string.Format(this._localizationService.GetLocalizedResource(Constant.PLUGIN_MESSAGE, "02.00_Tooltip_1b"),
                                UnreadMessages);
                        }));
                    }
                    else
                    {
                        AppCore.UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            this.MessagesStateToolTip = this._localizationService.GetLocalizedResource(Constant.PLUGIN_MESSAGE, "02.00_Tooltip_1c").ToString();
                        }), System.Windows.Threading.DispatcherPriority.DataBind);
                    }

                    // Normal is set for both non-critical branches in its own queued delegate.
                    AppCore.UIDispatcher.BeginInvoke(new Action(() =>
                    {
                        this.MessagesState = MessageViewModel.StateNormal;
                    }));
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                base.OnPropertyChanged("IsSelected");
            }            
        }


        
        internal void OnLinkNav(string Uri)
        {
            // Works on CurrentMsg; nothing happens when no message is selected.
            MessageDetail msgDetail = this.CurrentMsg;
            if (msgDetail != null)
            {
                if (this._launcher == null)
                {
                    this._launcher = AppCore.ApplicationService.GetInstanceOf<ILaunchBrowser>();
                }

                // The click metric, with build version and message Id, is logged only while the
                // message is not recorded as read; afterwards the state update goes to the
                // business layer and the message's LinkUrl is opened.
                if (!IsLoggedMsg(msgDetail.MessageType, msgDetail.Message))
                {
                    string buildVersion = VCCommonFunc.Instance.GetBuildVersion();
                    MetricsController.LogItem(ApplicationIDEnum.VCC, buildVersion, "Message","Click", msgDetail.Id.ToString(), new string[] { });
                }

                this._msgBiz.UpdateMessageState(msgDetail);

                this._launcher.LaunchBrowser(msgDetail.LinkUrl);
            }
        }

        /// <summary>
        /// Returns true only when the decrypted message file holds, under the first element named
        /// for the message type, a child whose Message attribute equals the text and whose Read
        /// attribute is exactly True. A missing file, no match, or any exception, such as a missing
        /// element or attribute, yields false.
        /// </summary>
        private bool IsLoggedMsg(MessageType msgtype, string message)
        {
            bool result = false;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources that the document references are not
                // fetched.
                doc.XmlResolver = null;

                string xmlFileName = VCPathManager.VCMessageXmlFilePath;


                if (!(string.IsNullOrEmpty(xmlFileName)) && System.IO.File.Exists(xmlFileName))
                {
                    string xml = string.Empty;
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName))
                    {
                        // The whole file is read and AES-decrypted into xml before LoadXml parses
                        // it.
                        KeyUtilities.Aes.DecryptString(reader.ReadToEnd(), out xml);
                    }

                    doc.LoadXml(xml);

                    string childNodeName = GetChildNodeName(msgtype);

                    XmlNodeList nodes = doc.GetElementsByTagName(childNodeName);

                    XmlNode typeNode = nodes[0];

                    // The first child whose Message attribute matches decides the result; later
                    // duplicates are not examined.
                    foreach (XmlNode msgNode in typeNode.ChildNodes)
                    {
                        if (msgNode.Attributes["Message"].Value.Equals(message))
                        {
                            XmlAttribute att = msgNode.Attributes["Read"];

                            if (att != null && att.Value.Equals("True"))
                            {
                                result = true;
                                break;
                            }
                            else
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }

            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// HotTopics maps to its own element name; every other type maps to ImportantInformation.
        /// </summary>
        private string GetChildNodeName(MessageType msgtype)
        {
            string sNodeName = string.Empty;
            if (MessageType.HotTopics == msgtype)
            {
                sNodeName = "HotTopics";
            }
            else 
            {
                sNodeName = "ImportantInformation";
            }

            return sNodeName;
        }

        /// <summary>
        /// Any change to a watched collection recomputes the tile.
        /// </summary>
        void MsgCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateTileInfo();
        }

        private void OnNavigateToContent()
        {
            bool result = false;

            // A configuration value of false, compared case-insensitively, skips the update check
            // and navigates at once; any other value needs CheckVUStatus to return true.
            var vuPreStatus = _configMgr.GetConfig(Constant.PLUGIN_LOCALIZATION_NAME, Constant.CheckVuMessages, null) ;

            if (vuPreStatus.ToLowerInvariant().Equals("false"))
            {
                result = true;
            }
            else 
            {
                result = CheckVUStatus();
            }

            if (result)
            {
                Plugin.Value.NavigateToView();
            }
        }

        /// <summary>
        /// Queries the self-update module in two steps and returns true only when the page may
        /// open. If the first reply says an update check is running, an OK dialog is shown and the
        /// second query is skipped. Otherwise an update-exists reply shows a Yes/No dialog, and
        /// either answer leaves the result false. An empty reply list or an Unknown status logs a
        /// tile click metric and returns true when Plugin is set.
        /// </summary>
        private bool CheckVUStatus()
        {
            bool bResult = false;
            bool checkingUpdate = false;
            var ask = new QueryPELVOVANCareSelfUpdateXME() { EventTarget = "CheckingSelfUpdate" };
            // bResult and checkingUpdate are written inside the reply callbacks; the method
            // returns whatever they hold once Ask returns.
            CrossModuleCommunication<QueryPELVOVANCareSelfUpdateXME>.Ask(ask,
                (replyData) =>
                {
                    if (replyData != null && replyData.Length > 0 && (((bool)replyData[0].PluginReply) == true))
                    {
                        // A missing localized string falls back to a key in square brackets.
                        object replyMsg = _localizationService.GetLocalizedResource("PELVOVANCareUpdate", "11.02_Message_1")
                           ?? string.Format("[{0}]", "11.09_Message_11");

                        object title = _localizationService.GetLocalizedResource("PELVOVANCareUpdate", "02.00_Logo_A")
                           ?? string.Format("[{0}]", "02.00_Logo_A");

                        ShowTaskDialog(title.ToString(),
                           replyMsg.ToString(),
                           string.Empty,
                           (int)TaskDialogStandardButtons.Ok,
                           TaskDialogStandardIcon.Information);

                        checkingUpdate = true;
                    }
                });

            if (!checkingUpdate)
            {
                var ask2 = new QueryPELVOVANCareSelfUpdateXME() { EventTarget = "SelfUpdateAvailable" };
                CrossModuleCommunication<QueryPELVOVANCareSelfUpdateXME>.Ask(ask2,
                    (replyData) =>
                    {
                        if ((replyData != null && replyData.Length > 0) && 
                            (((PELVOVANUpdate.SelfUpdateStatus)replyData[0].PluginReply == PELVOVANUpdate.SelfUpdateStatus.UpdateExist)))
                        {
                            object replyMsg = _localizationService.GetLocalizedResource("PELVOVANCareUpdate", "11.09_Message_11")
                               ?? string.Format("[{0}]", "11.09_Message_11");

                            object title = _localizationService.GetLocalizedResource("PELVOVANCareUpdate", "02.00_Logo_A")
                               ?? string.Format("[{0}]", "02.00_Logo_A");

                            var result = ShowTaskDialog(title.ToString(),
                               replyMsg.ToString(),
                               string.Empty,
                               (int)(TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No),
                               TaskDialogStandardIcon.Information);

                            if (result == TaskDialogResult.Yes)
                            {
                                // Yes publishes the manual self-update switch as command-line
                                // parameters for other modules.
                                string[] parameters = { "-selfupdatemanual" };
                                CommandLineParametersXME cmdArgv = new CommandLineParametersXME() { CommandLineParameters = parameters };
                                CrossModuleCommunication<CommandLineParametersXME>.Publish(cmdArgv);
                            }
                        }
                        else if (replyData != null && (
                            (replyData.Length == 0) ||
                            replyData.Length > 0 && (PELVOVANUpdate.SelfUpdateStatus)replyData[0].PluginReply == PELVOVANUpdate.SelfUpdateStatus.Unknown ))
                        {
                            if (this.Plugin != null)
                            {
                                MetricsController.LogItem("LiveTile", "Message", "Click", null, new string[] { });
                                bResult = true;
                            }
                        }
                    });
            }

            return bResult;
        }

        /// <summary>
        /// Dialog properties are set on the UI dispatcher with a blocking Invoke; the dialog is
        /// then shown and disposed on the calling thread, and its result is returned.
        /// </summary>
        private TaskDialogResult ShowTaskDialog(string caption,
            string content,
            string instruction,
            int buttonSet,
            TaskDialogStandardIcon icon)
        {
            TaskDialog vcDialog = new TaskDialog();

            AppCore.UIDispatcher.Invoke(new Action(() =>
            {
                // Only the Ok, Cancel, Yes, No, Close and Retry flags in buttonSet are carried
                // over; Yes|No gives a dialog with exactly those two buttons, and any other bits
                // are dropped.
                TaskDialogStandardButtons buttons = TaskDialogStandardButtons.None;

                if ((buttonSet & (int)TaskDialogStandardButtons.Ok) == (int)TaskDialogStandardButtons.Ok)
                {
                    buttons = buttons | TaskDialogStandardButtons.Ok;
                }

                if ((buttonSet & (int)TaskDialogStandardButtons.Cancel) == (int)TaskDialogStandardButtons.Cancel)
                {
                    buttons = buttons | TaskDialogStandardButtons.Cancel;
                }

                if ((buttonSet & (int)TaskDialogStandardButtons.Yes) == (int)TaskDialogStandardButtons.Yes)
                {
                    buttons = buttons | TaskDialogStandardButtons.Yes;
                }

                if ((buttonSet & (int)TaskDialogStandardButtons.No) == (int)TaskDialogStandardButtons.No)
                {
                    buttons = buttons | TaskDialogStandardButtons.No;
                }

                if ((buttonSet & (int)TaskDialogStandardButtons.Close) == (int)TaskDialogStandardButtons.Close)
                {
                    buttons = buttons | TaskDialogStandardButtons.Close;
                }

                if ((buttonSet & (int)TaskDialogStandardButtons.Retry) == (int)TaskDialogStandardButtons.Retry)
                {
                    buttons = buttons | TaskDialogStandardButtons.Retry;
                }

                // The main window becomes the owner, so the dialog opens centred over it.
                WindowInteropHelper helper = new WindowInteropHelper(Application.Current.MainWindow);

                vcDialog.OwnerWindowHandle = helper.Handle;

                vcDialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;

                vcDialog.Icon = icon;

                vcDialog.StandardButtons = buttons;

                vcDialog.InstructionText = instruction;

                vcDialog.Caption = caption;

                vcDialog.Text = content;

            }), System.Windows.Threading.DispatcherPriority.DataBind);

            TaskDialogResult result = vcDialog.Show();
            vcDialog.Dispose();
            return result;
        }
        #endregion
    }
}
