// Stand-in for the host program's application core: the service locator over the host's MEF
// container, the UI dispatcher, navigation between pages, and the messages that modules send
// one another.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Threading;
using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.Plugins;

namespace PELVOVANCareToolkit.APIs
{
    public static class AppCore
    {
        /// <summary>
        /// The dispatcher of the host's UI thread, given by the host.
        /// </summary>
        public static Dispatcher UIDispatcher { get; set; }

        /// <summary>
        /// Resolves parts from the MEF container that the host gives.
        /// </summary>
        public class ApplicationService
        {
            public static CompositionContainer Container { get; set; }

            public static T GetInstanceOf<T>()
            {
                return Container.GetExportedValue<T>();
            }
        }
    }
}

namespace PELVOVANCareToolkit.App.AppCore
{
    /// <summary>
    /// The same service locator as AppCore.ApplicationService, under the name that modules use.
    /// </summary>
    public class ApplicationService : PELVOVANCareToolkit.APIs.AppCore.ApplicationService
    {
    }
}

namespace PELVOVANCareToolkit.App
{
    public enum ShellState
    {
        NoMenu,
        Medium
    }

    public class NavItem
    {
        public string ViewTitle { get; set; }
        public NavItem Parent { get; set; }
        public Lazy<IPlugin, IPluginMetadata> ParentPlugin { get; set; }
    }

    public class PlugInFilter
    {
    }

    public interface INavigationManager
    {
        void NavigateTo(IPlugin plugin);
    }

    /// <summary>
    /// Shows each page that it is given in a window of its own. A page with no title gets an empty
    /// one, since a window takes no null title.
    /// </summary>
    [Export(typeof(INavigationManager))]
    public class NavigationManager : INavigationManager
    {
        public void NavigateTo(IPlugin plugin)
        {
            new Window { Title = plugin.GetTitle() ?? string.Empty, Content = plugin.GetUIView(), Width = 640, Height = 480 }.Show();
        }
    }
}

namespace PELVOVANCareToolkit.PubSub
{
    public enum DispatchThread
    {
        ApplicationDispatcher,
        UIDispatcher
    }

    public class CommandLineParametersXME
    {
        public string[] CommandLineParameters { get; set; }
    }

    public class RefreshMessageXME
    {
        public string EventTarget { get; set; }
    }

    public class QueryPELVOVANCareSelfUpdateXME
    {
        public string EventTarget { get; set; }
    }

    /// <summary>
    /// One module's answer to a query.
    /// </summary>
    public class ModuleReply
    {
        public object PluginReply { get; set; }
    }

    /// <summary>
    /// Hands each message of type T to the modules that subscribed to it.
    /// </summary>
    public static class CrossModuleCommunication<T>
    {
        private static readonly List<KeyValuePair<Action<T>, DispatchThread>> Subscribers = new List<KeyValuePair<Action<T>, DispatchThread>>();

        public static void Subscribe(Action<T> handler, DispatchThread thread)
        {
            lock (Subscribers)
            {
                Subscribers.Add(new KeyValuePair<Action<T>, DispatchThread>(handler, thread));
            }
        }

        /// <summary>
        /// Calls every subscriber: those that asked for the UI dispatcher on it, the others on the
        /// publisher's own thread, which is the application's.
        /// </summary>
        public static void Publish(T message)
        {
            KeyValuePair<Action<T>, DispatchThread>[] subscribers;
            lock (Subscribers)
            {
                subscribers = Subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                if (subscriber.Value == DispatchThread.UIDispatcher)
                {
                    AppCore.UIDispatcher.Invoke(() => subscriber.Key(message));
                }
                else
                {
                    subscriber.Key(message);
                }
            }
        }

        /// <summary>
        /// Hands the callback the replies of the modules that answer the query, before it returns.
        /// No module of this program answers one, so the replies are none.
        /// </summary>
        public static void Ask(T query, Action<ModuleReply[]> callback)
        {
            callback(new ModuleReply[0]);
        }
    }
}

namespace PELVOVANUpdate
{
    /// <summary>
    /// The update plug-in's answer to whether a newer version of the host is available.
    /// </summary>
    public enum SelfUpdateStatus
    {
        Unknown,
        UpdateExist
    }
}
