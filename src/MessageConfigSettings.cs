/*
 * Holds the three notification flags as a bindable view model and declares the contract that
 * loads, saves, resets and reverts them. Each setter raises PropertyChanged with its property's
 * name on every assignment, even when the value is unchanged, so bound views refresh.
 */
using PELVOVANCareToolkit.BaseClasses;

namespace MessagePL
{
    /// <summary>
    /// The message notification settings, with their defaults.
    /// </summary>
    public class MessageConfigSettings : BaseViewModel
    {
        /// <summary>
        /// This flag is the only one that defaults to true. A fresh instance therefore carries
        /// exactly the defaults that the manager's reads fall back to and that RestoreConfigSetting
        /// returns.
        /// </summary>
        private bool _notifyNewInfoAtRegularIntervals = true;
        private bool _onlyNotifyCritical;
        private bool _notifyConnectPayAsYouGo;

        public bool NotifyNewInfoAtRegularIntervals
        {
            get { return _notifyNewInfoAtRegularIntervals; }
            set
            {
                _notifyNewInfoAtRegularIntervals = value;
                OnPropertyChanged("NotifyNewInfoAtRegularIntervals");
            }
        }

        public bool OnlyNotifyCritical
        {
            get { return _onlyNotifyCritical; }
            set
            {
                _onlyNotifyCritical = value;
                OnPropertyChanged("OnlyNotifyCritical");
            }
        }

        public bool NotifyConnectPayAsYouGo
        {
            get { return _notifyConnectPayAsYouGo; }
            set
            {
                _notifyConnectPayAsYouGo = value;
                OnPropertyChanged("NotifyConnectPayAsYouGo");
            }
        }
    }

    public interface IMessageConfigSettingManager
    {
        MessageConfigSettings GetConfigSetting();
        void SaveConfigSetting(MessageConfigSettings settings);
        MessageConfigSettings RestoreConfigSetting();
        MessageConfigSettings Cancel();
    }
}
