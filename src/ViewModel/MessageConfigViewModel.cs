/*
 * A MEF-exported view model that exposes the message configuration settings loaded from
 * IMessageConfigSettingManager, together with a command for the regular-interval notification
 * option. ConfigSettings raises PropertyChanged when it is replaced. When the command runs while
 * the option is false, it asks for confirmation in a Windows Forms Yes/No box. If the user answers
 * No, it turns the option back on.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using PELVOVANCareToolkit;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.Localization;
using PELVOVANCareToolkit.BaseClasses;
using System.Windows;

namespace MessagePL.ViewModel
{
    [Export]
    public class MessageConfigViewModel : INotifyPropertyChanged
    {
        [Import]
        public IMessageConfigSettingManager _configSettingMgr;

        private ILocalizationService _localizationService;

        private MessageConfigSettings _configSettings;


        public MessageConfigSettings ConfigSettings
        {
            get
            {
                return _configSettings;
            }
            set
            {
                _configSettings = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ConfigSettings"));
                }
            }
        }

		private string GetL10nResource(string pluginname, string key)
		{
			// A missing resource yields the key in square brackets, so key "01.5.7_Message_1"
			// gives "[01.5.7_Message_1]" and the dialog still shows some text.
			object result = _localizationService.GetLocalizedResource(pluginname, key)
							?? string.Format("[{0}]", key);

			return result.ToString();
		}

        public DelegateCommand NotifyNewInfoAtRegularIntervalsCheckCommand { get; set; }

        [ImportingConstructor]
        public MessageConfigViewModel(IMessageConfigSettingManager manager, ILocalizationService service)
        {
            _configSettingMgr = manager;

            // Setting the property raises PropertyChanged, which has no subscribers yet during
            // construction.
            ConfigSettings = _configSettingMgr.GetConfigSetting();

            _localizationService = service;

            NotifyNewInfoAtRegularIntervalsCheckCommand = new DelegateCommand(NotifyNewInfoAtRegularIntervalsChecked);
        }

        private void NotifyNewInfoAtRegularIntervalsChecked()
        {
            if (ConfigSettings.NotifyNewInfoAtRegularIntervals == false)
            {
                var result = System.Windows.Forms.MessageBox.Show(GetL10nResource("Message", "01.5.7_Message_1"), GetL10nResource(string.Empty, "01.3.3_Heading_2"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);

                if (result == System.Windows.Forms.DialogResult.No)
                {
                    // Answering No restores the option on the existing settings object;
                    // ConfigSettings is not replaced, so no ConfigSettings change notification is
                    // raised here.
                    ConfigSettings.NotifyNewInfoAtRegularIntervals = true;
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
