/*
 * Builds a WPF host around the message plug-in and runs it. If no message file exists yet, it
 * first encrypts SampleMessages.xml into one. It then composes a MEF container from the plug-in's
 * assembly and the toolkit's, and publishes the container and the UI dispatcher as statics. It
 * runs each module's Initialize before it fetches the live tiles and settings pages. It stacks
 * those tiles and pages in one window, and once that window has loaded it publishes the
 * command-line arguments to subscribers.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using PELVOVANCare.Utilities;
using PELVOVANCareToolkit;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.App.AppCore;
using PELVOVANCareToolkit.Configuration;
using PELVOVANCareToolkit.Encryption;
using PELVOVANCareToolkit.Plugins;
using PELVOVANCareToolkit.PubSub;

namespace MessagePL.Example
{
    /// <summary>
    /// Does the host's part: composes the plug-in, starts its modules, shows its tiles and settings
    /// pages, and hands it the command line (ViewMessages opens the Messages page).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var app = new Application();

            // The sample is written only when no message file exists, so an existing file and the
            // read marks saved in it survive a restart.
            if (!File.Exists(VCPathManager.VCMessageXmlFilePath))
            {
                string cipherText;
                // The sample is encrypted with the same KeyUtilities.Aes that MessageBusiness
                // decrypts with, so it reads back as plain XML.
                KeyUtilities.Aes.EncryptString(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleMessages.xml")), out cipherText);
                File.WriteAllText(VCPathManager.VCMessageXmlFilePath, cipherText);
            }

            var container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(MessageModule).Assembly),
                new AssemblyCatalog(typeof(IModuleInit).Assembly)));
            // Both statics are set before any export is created. Publish invokes UI-dispatcher
            // subscribers through AppCore.UIDispatcher, so it must be set before the first
            // Publish.
            ApplicationService.Container = container;
            AppCore.UIDispatcher = app.Dispatcher;

            foreach (var module in container.GetExportedValues<IModuleInit>())
            {
                module.Initialize();
            }

            var panel = new StackPanel { Margin = new Thickness(8) };
            foreach (var livePlugin in container.GetExportedValues<ILivePlugin>())
            {
                panel.Children.Add(livePlugin.LiveTile);
            }

            var window = new Window { Title = "MessagePL example host", Content = panel, Width = 480, Height = 360 };
            foreach (var config in container.GetExportedValues<IConfig>())
            {
                // The parent window is handed over before the view is built and before any of the
                // three buttons can fire.
                config.ParentWindow = window;
                var buttons = new StackPanel { Orientation = Orientation.Horizontal };
                // Save goes through a lambda because SaveConfigView takes the window; Restore and
                // Cancel match Action as method groups.
                buttons.Children.Add(Button("Save", () => config.SaveConfigView(window)));
                buttons.Children.Add(Button("Restore defaults", config.RestoreConfigView));
                buttons.Children.Add(Button("Cancel", config.Cancel));
                panel.Children.Add(config.GetConfigView());
                panel.Children.Add(buttons);
            }

            // The arguments are published on Loaded rather than here, so the window exists and
            // app.Run has started the UI loop when subscribers react.
            window.Loaded += (sender, e) => CrossModuleCommunication<CommandLineParametersXME>.Publish(
                new CommandLineParametersXME { CommandLineParameters = args });
            app.Run(window);
        }

        /// <summary>
        /// Wraps a parameterless action as a button's Click handler; the margin spaces the buttons
        /// in their row and from the page above.
        /// </summary>
        private static Button Button(string text, Action click)
        {
            var button = new Button { Content = text, Margin = new Thickness(0, 8, 8, 0) };
            button.Click += (sender, e) => click();
            return button;
        }
    }
}
