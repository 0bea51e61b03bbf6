/*
 * Tests that the message settings view model, composed through MEF, loads settings from a per-test
 * temporary XML config file, persists a change, restores other values and cancels back to the
 * saved ones. The constructor points ConfigManager.FilePath at a fresh file before any
 * composition, and Dispose deletes it.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using MessagePL.ViewModel;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.Localization;
using Xunit;

namespace MessagePL.Tests
{
    public class MessageConfigViewModelTests : IDisposable
    {
        /// <summary>
        /// A GUID file name keeps each test instance from sharing a config file with another.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public MessageConfigViewModelTests()
        {
            // The static path is set before the first ConfigManager is composed.
            ConfigManager.FilePath = _file;
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        private static MessageConfigViewModel Compose()
        {
            // The container can satisfy imports only from these four types.
            var catalog = new TypeCatalog(typeof(MessageConfigViewModel), typeof(MessageConfigSettingManager),
                typeof(ConfigManager), typeof(LocalizationService));
            return new CompositionContainer(catalog).GetExportedValue<MessageConfigViewModel>();
        }

        [Fact]
        public void SettingsLoadSaveRestoreAndCancel()
        {
            // Only OnlyNotifyCritical is written; NotifyNewInfoAtRegularIntervals is absent, yet
            // the next line expects true.
            new ConfigManager().SetConfig("Message", "OnlyNotifyCritical", "True");

            var viewModel = Compose();
            Assert.True(viewModel.ConfigSettings.NotifyNewInfoAtRegularIntervals);
            Assert.True(viewModel.ConfigSettings.OnlyNotifyCritical);
            Assert.False(viewModel.ConfigSettings.NotifyConnectPayAsYouGo);

            viewModel.ConfigSettings.NotifyNewInfoAtRegularIntervals = false;
            viewModel._configSettingMgr.SaveConfigSetting(viewModel.ConfigSettings);

            // A fresh composition proves the saved false value came from the file.
            viewModel = Compose();
            Assert.False(viewModel.ConfigSettings.NotifyNewInfoAtRegularIntervals);
            Assert.True(viewModel.ConfigSettings.OnlyNotifyCritical);

            // Restore flips the saved false/true pair to true/false.
            viewModel.ConfigSettings = viewModel._configSettingMgr.RestoreConfigSetting();
            Assert.True(viewModel.ConfigSettings.NotifyNewInfoAtRegularIntervals);
            Assert.False(viewModel.ConfigSettings.OnlyNotifyCritical);

            // Cancel returns the last saved pair, so the restore was never persisted.
            viewModel.ConfigSettings = viewModel._configSettingMgr.Cancel();
            Assert.False(viewModel.ConfigSettings.NotifyNewInfoAtRegularIntervals);
            Assert.True(viewModel.ConfigSettings.OnlyNotifyCritical);
        }
    }
}
