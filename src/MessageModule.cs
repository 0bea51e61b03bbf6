/*
 * Registers the message module with MEF as a shared IModuleInit. Initialize subscribes to two
 * cross-module events: command-line parameters, handled on the application dispatcher, and refresh
 * requests, handled on the UI dispatcher. A "ViewMessages" parameter navigates to the MessageView
 * page. A refresh aimed at "RefreshMessagePage" makes the MessageViewModel resolved from
 * ApplicationService look for new messages.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;

using PELVOVANCareToolkit.App.AppCore;
using PELVOVANCareToolkit.Plugins;
using PELVOVANCareToolkit;
using PELVOVANCareToolkit.PubSub;

using MessagePL.ViewModel;
using MessagePL.View;


using PELVOVANCareToolkit.APIs;
using PELVOVANCareToolkit.App;


namespace MessagePL
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(IModuleInit))]
	public class MessageModule : IModuleInit
	{
		int nNull;

		public MessageModule()
		{
			nNull = 0;
		}

		#region IModuleInit Members

		public void Initialize()
		{
			IsInitialized = true;

			CrossModuleCommunication<CommandLineParametersXME>.Subscribe(ParseCommandLine, DispatchThread.ApplicationDispatcher);

            CrossModuleCommunication<RefreshMessageXME>.Subscribe(RefreshPage, DispatchThread.UIDispatcher);
		}


		public void ConfigureLocalization()
		{
		}

		#endregion

		public bool IsInitialized { get; set; }

		private static void ParseCommandLine(CommandLineParametersXME xme)
		{
			// Each parameter is checked in turn, so a repeated "ViewMessages" navigates once per
			// occurrence, and unknown parameters are ignored.
			foreach (var para in xme.CommandLineParameters)
			{
				switch(para)
				{
					case "ViewMessages":
						ShowPage<MessageView>();
						break;
					default:
						break;
				}
			}
		}


		/// <summary>
		/// Resolves the plugin instance through ApplicationService and asks it to navigate to its
		/// own view.
		/// </summary>
		public static void ShowPage<T>() where T : IPlugin
		{
			ApplicationService.GetInstanceOf<T>().NavigateToView();
		}

        private void RefreshPage(object o)
        {
            var xme = o as RefreshMessageXME;

            // Events of another type and refreshes with any other target are ignored by this
            // module.
            if (xme != null && xme.EventTarget.Equals("RefreshMessagePage"))
            {
                var vm = ApplicationService.GetInstanceOf<MessageViewModel>();
                vm.FindNewMessage();
            }
            
        }
	}
}
