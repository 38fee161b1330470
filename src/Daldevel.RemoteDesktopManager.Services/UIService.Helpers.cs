using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Client;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Security;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService
	{
		private readonly AgentProcessService hubManagerService = new AgentProcessService();

		private AgentProcessService agentSupervisor
		{
			get { return hubManagerService; }
		}

		#region Properties

		/// <summary>The main window (App.FrmMain), as the pieces name it.</summary>
		private static Forms.MainForm MainForm
		{
			get { return App.FrmMain; }
		}

		/// <summary>Set when the user cancelled the credential prompt of a session.</summary>
		public bool UserCancelTreatment { get; set; }

		#endregion

		#region Methods

		public bool ShowFeatureNotSupported(string message, bool direct)
		{
			MessageHelper.ShowMessage(message);
			return false;
		}

		/// <summary>Asks whether to trust a certificate the system could not verify.</summary>
		public bool PromptForCertificate(X509Certificate certificate)
		{
			var prompt = new CertificateTrustPrompt
			{
				Trust = new SecTrust(certificate, SecPolicy.CreateSslPolicy(true, null)),
				HostName = certificate?.Subject,
			};

			prompt.Show();
			return prompt.Trusted;
		}

		public void UpdateWaitProgress(string message, int progress, string detail)
		{
			WaitProgressWindowController.UpdateWaitProgress(message, progress, detail);
		}

		/// <summary>Shows the tab of the embedded session whose log is asked for; false when no such session is open.</summary>
		private bool SelectLoadedProtocolLogger(string connectionId)
		{
			return EmbeddedViewManager.FocusEmbeddedView(view => view?.Connection != null && string.Equals(view.Connection.ID.ToString(), connectionId, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The child of <paramref name="treeNode"/> for the folder <paramref name="groupName"/> (full path) named <paramref name="part"/>.</summary>
		private ITreeListNode FindSubNode(ITreeListNode treeNode, string groupName, string part)
		{
			if (treeNode == null)
			{
				return null;
			}

			foreach (ITreeListNode child in treeNode.Nodes)
			{
				if (child.Tag is Connection connection && connection.ConnectionType == ConnectionType.Group)
				{
					var path = string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group;
					if (string.Equals(path?.TrimEnd('\\'), groupName, StringComparison.OrdinalIgnoreCase))
					{
						return child;
					}
				}
				else if (child.Tag is string key && string.Equals(key, groupName, StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
				else if (string.Equals(child.GetValue(0)?.ToString(), part, StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
			}

			return null;
		}

		#endregion

		#region Nested types

		/// <summary>The agent process that runs beside the application (found and stopped by its process name).</summary>
		private sealed class AgentProcessService
		{
			private const string AgentProcessName = "RemoteDesktopManagerAgent";

			public bool IsAgentAlive
			{
				get { return Process.GetProcessesByName(AgentProcessName).Any(p => !p.HasExited); }
			}

			public void TryKillAgentProcess()
			{
				foreach (var process in Process.GetProcessesByName(AgentProcessName))
				{
					try
					{
						process.Kill();
						process.WaitForExit(5000);
					}
					catch (Exception ex)
					{
						Kernel.LogService?.LogError(ex);
					}
				}
			}
		}

		/// <summary>A credential picker run on the main thread for ShowSelectCredentialsFromList.</summary>
		private sealed class CredentialsSelectionContext
		{
			public string GroupName;

			public bool IsPrivateVaultSearch;

			public bool PromptFromPrivateVault;

			public Connection[] Connections;

			public Connection SelectedConnection;

			public bool Canceled;

			internal void Show()
			{
				var form = new SelectCredentialViewController(Connections ?? new Connection[0], null, false, PromptFromPrivateVault);

				if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
				{
					SelectedConnection = form.SelectedConnection;
				}
				else
				{
					Canceled = true;
				}
			}
		}

		/// <summary>The export mode dialog and what to do with the file chosen after it.</summary>
		private sealed class ExportModeContext
		{
			private readonly Action<IExportModeResult> processResult;

			public ExportModeContext(Action<IExportModeResult> processResult, SelectExportModeViewController controller)
			{
				this.processResult = processResult;
				Controller = controller;
			}

			public SelectExportModeViewController Controller { get; private set; }

			public void ProcessResult(IExportModeResult result)
			{
				processResult?.Invoke(result);
			}

			public void OnFileSelected(string fileName)
			{
				ProcessResult(new ExportModeResult
				{
					Canceled = false,
					FileName = fileName,
					IncludeCredentials = Controller.IncludeCredentials,
					MasterKey = Controller.MasterKey,
				});
			}
		}

		/// <summary>An account of Sticky Password.</summary>
		public class Account
		{
			public string Id { get; set; }

			public string Name { get; set; }

			public string Username { get; set; }
		}

		private class ConnectionEditorResult : IConnectionEditorResult
		{
			public bool Edited { get; set; }
		}

		private class ShutDownAgentProcessResult : IShutDownAgentProcessResult
		{
			public bool ProcessShutDown { get; set; }
		}

		private class OpenVpnAutocloseConnectionResult : IOpenVpnAutocloseConnectionResult
		{
			public bool Cancel { get; set; }
		}

		private class WaitingForVPNResult : IWaitingForVPNResult
		{
			public bool Cancel { get; set; }
		}

		private partial class OpenTrueKeyResult
		{
			public string Username { get; set; }

			public string Password { get; set; }
		}

		private partial class MySQLLoginResult
		{
			public string Database { get; set; }
		}

		private partial class SQLServerLoginResult
		{
			public bool IntegratedSecurity { get; set; }

			public string Database { get; set; }
		}

		private partial class SelectTrueKeyEntryResult
		{
			public string PasswordName { get; set; }

			public bool Cancel
			{
				get { return Canceled; }
				set { Canceled = value; }
			}
		}

		#endregion
	}
}
