using System.ComponentModel.Composition;
using PELVOVANCareToolkit.APIs;

namespace MessagePL
{
    /// <summary>
    /// Keeps the message notification settings in the host's settings, under the Message plug-in.
    /// </summary>
    [Export(typeof(IMessageConfigSettingManager))]
    public class MessageConfigSettingManager : IMessageConfigSettingManager
    {
        private readonly IConfigManager _configMgr;

        [ImportingConstructor]
        public MessageConfigSettingManager(IConfigManager configMgr)
        {
            _configMgr = configMgr;
        }

        /// <summary>
        /// The saved settings; a setting that was never saved keeps its default.
        /// </summary>
        public MessageConfigSettings GetConfigSetting()
        {
            var defaults = new MessageConfigSettings();
            return new MessageConfigSettings
            {
                NotifyNewInfoAtRegularIntervals = Read("NotifyNewInfoAtRegularIntervals", defaults.NotifyNewInfoAtRegularIntervals),
                OnlyNotifyCritical = Read("OnlyNotifyCritical", defaults.OnlyNotifyCritical),
                NotifyConnectPayAsYouGo = Read("NotifyConnectPayAsYouGo", defaults.NotifyConnectPayAsYouGo)
            };
        }

        public void SaveConfigSetting(MessageConfigSettings settings)
        {
            Write("NotifyNewInfoAtRegularIntervals", settings.NotifyNewInfoAtRegularIntervals);
            Write("OnlyNotifyCritical", settings.OnlyNotifyCritical);
            Write("NotifyConnectPayAsYouGo", settings.NotifyConnectPayAsYouGo);
        }

        /// <summary>
        /// The defaults; they are saved only by a later SaveConfigSetting.
        /// </summary>
        public MessageConfigSettings RestoreConfigSetting()
        {
            return new MessageConfigSettings();
        }

        /// <summary>
        /// The last saved settings, in place of the unsaved edits.
        /// </summary>
        public MessageConfigSettings Cancel()
        {
            return GetConfigSetting();
        }

        private bool Read(string key, bool defaultValue)
        {
            return bool.Parse(_configMgr.GetConfig(Constant.PLUGIN_MESSAGE, key, defaultValue.ToString()));
        }

        private void Write(string key, bool value)
        {
            _configMgr.SetConfig(Constant.PLUGIN_MESSAGE, key, value.ToString());
        }
    }
}
