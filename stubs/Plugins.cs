// Stand-in for the host program's plug-in contracts: the pages, the live tiles, the settings
// pages and the start of a module, with the MEF export attributes that the host finds them by.
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace PELVOVANCareToolkit
{
    public interface IModuleInit
    {
        void Initialize();
        void ConfigureLocalization();
    }
}

namespace PELVOVANCareToolkit.Plugins
{
    public enum PluginType
    {
        Page,
        DetailPage
    }

    public interface IPlugin
    {
        UIElement GetUIView();
        string GetTitle();
        PELVOVANCareToolkit.App.NavItem GetParent();
        void SetParent(Lazy<IPlugin, IPluginMetadata> plugin);
        void SetData(object data);
        void NavigateToView();
        PELVOVANCareToolkit.App.ShellState RequestedSize { get; }
        string HubKey { get; }
        string HelpFilePath { get; }
        int HelpFileIndex { get; }
        bool SwitchPluginOnCreateBreadcrumb { get; }
    }

    /// <summary>
    /// The host's navigation reads a page's export metadata; nothing in this program reads any.
    /// </summary>
    public interface IPluginMetadata
    {
    }

    /// <summary>
    /// Exports a page as IPlugin under its name, with its title key, type and order as metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class PluginExportAttribute : ExportAttribute
    {
        public PluginExportAttribute(string name, string titleKey, string parentName, PluginType pluginType,
            string pluginName, int order, string hubName, string iconPath = "", string description = "")
            : base(name, typeof(IPlugin))
        {
            TitleKey = titleKey;
            PluginType = pluginType;
            Order = order;
        }

        public string TitleKey { get; private set; }
        public PluginType PluginType { get; private set; }
        public int Order { get; private set; }
    }

    public interface ILivePluginViewModel
    {
    }

    public interface ILivePlugin
    {
        ILivePluginViewModel ViewModel { get; }
        UIElement LiveTile { get; }
        void Refresh();
        Lazy<IPlugin, IPluginMetadata> Plugin { get; }
    }

    /// <summary>
    /// Exports a live tile as ILivePlugin, with its plug-in's name and its order on the start screen.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class LivePluginExportAttribute : ExportAttribute
    {
        public LivePluginExportAttribute(string pluginName, int order)
            : base(typeof(ILivePlugin))
        {
            PluginName = pluginName;
            Order = order;
        }

        public string PluginName { get; private set; }
        public int Order { get; private set; }
    }
}

namespace PELVOVANCareToolkit.Configuration
{
    public interface IConfig
    {
        UIElement GetConfigView();
        void SaveConfigView(Window configurationWindow);
        void RestoreConfigView();
        void Cancel();
        string HelpFilePath { get; }
        int HelpFileIndex { get; }
        bool RequiresAdminPrivileges { get; }
        Window ParentWindow { get; set; }
    }

    /// <summary>
    /// Exports a settings page as IConfig. The host shows the page only while the condition setting
    /// ("plug-in.key") holds the condition value.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ConfigExportAttribute : ExportAttribute
    {
        public ConfigExportAttribute(string titleKey, string name, string pluginName, int order,
            string conditionSetting, string conditionValue)
            : base(typeof(IConfig))
        {
            TitleKey = titleKey;
            Order = order;
            ConditionSetting = conditionSetting;
            ConditionValue = conditionValue;
        }

        public string TitleKey { get; private set; }
        public int Order { get; private set; }
        public string ConditionSetting { get; private set; }
        public string ConditionValue { get; private set; }
    }
}
