using Foundation;

namespace Daldevel.RemoteDesktopManager {
	[global::Foundation.Register ("DiagnosticWindowController")]
	public partial class DiagnosticWindowController : global::Client.BaseWindowController {
		bool _allowMultipleInstances;

		bool _applicationCommunicatorIsRunning;

		string _ardRenderingEngine;

		bool _dataSourceInfoEnabled;

		string _dataSourceInfo;

		string _debugLevel;

		bool _isAdministrator;

		bool _isDatabaseAdministrator;

		bool _isInternetConnected;

		bool _isSupportedOS;

		bool _isSystemAdministrator;

		string _osInfo;

		string _rdpRenderingEngine;

		string _runningSince;

		bool _sandboxingEnabled;

		int _selectedTab;

		bool _supportsAutomaticGraphicsSwitching;

		string _vncRenderingEngine;

		string _workspaceSize;

		[Export ("allowMultipleInstances")]
		public bool AllowMultipleInstances {
			get { return _allowMultipleInstances; }
			set {
				WillChangeValue ("allowMultipleInstances");
				_allowMultipleInstances = value;
				DidChangeValue ("allowMultipleInstances");
			}
		}

		[Export ("applicationCommunicatorIsRunning")]
		public bool ApplicationCommunicatorIsRunning {
			get { return _applicationCommunicatorIsRunning; }
			set {
				WillChangeValue ("applicationCommunicatorIsRunning");
				_applicationCommunicatorIsRunning = value;
				DidChangeValue ("applicationCommunicatorIsRunning");
			}
		}

		[Export ("ardRenderingEngine")]
		public string ARDRenderingEngine {
			get { return _ardRenderingEngine; }
			set {
				WillChangeValue ("ardRenderingEngine");
				_ardRenderingEngine = value;
				DidChangeValue ("ardRenderingEngine");
			}
		}

		[Export ("dataSourceInfoEnabled")]
		bool dataSourceInfoEnabled {
			get { return _dataSourceInfoEnabled; }
			set {
				WillChangeValue ("dataSourceInfoEnabled");
				_dataSourceInfoEnabled = value;
				DidChangeValue ("dataSourceInfoEnabled");
			}
		}

		[Export ("dataSourceInfo")]
		public string DataSourceInfo {
			get { return _dataSourceInfo; }
			set {
				dataSourceInfoEnabled = true;
				WillChangeValue ("dataSourceInfo");
				_dataSourceInfo = value;
				DidChangeValue ("dataSourceInfo");
				dataSourceInfoEnabled = false;
			}
		}

		[Export ("debugLevel")]
		public string DebugLevel {
			get { return _debugLevel; }
			set {
				WillChangeValue ("debugLevel");
				_debugLevel = value;
				DidChangeValue ("debugLevel");
			}
		}

		[Export ("isAdministrator")]
		public bool IsAdministrator {
			get { return _isAdministrator; }
			set {
				WillChangeValue ("isAdministrator");
				_isAdministrator = value;
				DidChangeValue ("isAdministrator");
			}
		}

		[Export ("isDatabaseAdministrator")]
		public bool IsDatabaseAdministrator {
			get { return _isDatabaseAdministrator; }
			set {
				WillChangeValue ("isDatabaseAdministrator");
				_isDatabaseAdministrator = value;
				DidChangeValue ("isDatabaseAdministrator");
			}
		}

		[Export ("isInternetConnected")]
		public bool IsInternetConnected {
			get { return _isInternetConnected; }
			set {
				WillChangeValue ("isInternetConnected");
				_isInternetConnected = value;
				DidChangeValue ("isInternetConnected");
			}
		}

		[Export ("isSupportedOS")]
		public bool IsSupportedOS {
			get { return _isSupportedOS; }
			set {
				WillChangeValue ("isSupportedOS");
				_isSupportedOS = value;
				DidChangeValue ("isSupportedOS");
			}
		}

		[Export ("isSystemAdministrator")]
		public bool IsSystemAdministrator {
			get { return _isSystemAdministrator; }
			set {
				WillChangeValue ("isSystemAdministrator");
				_isSystemAdministrator = value;
				DidChangeValue ("isSystemAdministrator");
			}
		}

		[Export ("osInfo")]
		public string OSInfo {
			get { return _osInfo; }
			set {
				WillChangeValue ("osInfo");
				_osInfo = value;
				DidChangeValue ("osInfo");
			}
		}

		[Export ("rdpRenderingEngine")]
		public string RDPRenderingEngine {
			get { return _rdpRenderingEngine; }
			set {
				WillChangeValue ("rdpRenderingEngine");
				_rdpRenderingEngine = value;
				DidChangeValue ("rdpRenderingEngine");
			}
		}

		[Export ("runningSince")]
		public string RunningSince {
			get { return _runningSince; }
			set {
				WillChangeValue ("runningSince");
				_runningSince = value;
				DidChangeValue ("runningSince");
			}
		}

		[Export ("sandboxingEnabled")]
		public bool SandboxingEnabled {
			get { return _sandboxingEnabled; }
			set {
				WillChangeValue ("sandboxingEnabled");
				_sandboxingEnabled = value;
				DidChangeValue ("sandboxingEnabled");
			}
		}

		[Export ("selectedTab")]
		public int SelectedTab {
			get { return _selectedTab; }
			set {
				WillChangeValue ("selectedTab");
				_selectedTab = value;
				DidChangeValue ("selectedTab");

				if (_selectedTab == 2) {
					UpdateDBInfo ();
				}
			}
		}

		[Export ("supportsAutomaticGraphicsSwitching")]
		public bool SupportsAutomaticGraphicsSwitching {
			get { return _supportsAutomaticGraphicsSwitching; }
			set {
				WillChangeValue ("supportsAutomaticGraphicsSwitching");
				_supportsAutomaticGraphicsSwitching = value;
				DidChangeValue ("supportsAutomaticGraphicsSwitching");
			}
		}

		[Export ("vncRenderingEngine")]
		public string VNCRenderingEngine {
			get { return _vncRenderingEngine; }
			set {
				WillChangeValue ("vncRenderingEngine");
				_vncRenderingEngine = value;
				DidChangeValue ("vncRenderingEngine");
			}
		}

		public new DiagnosticWindow Window {
			get { return (DiagnosticWindow) base.Window; }
		}

		[Export ("workspaceSize")]
		public string WorkspaceSize {
			get { return _workspaceSize; }
			set {
				WillChangeValue ("workspaceSize");
				_workspaceSize = value;
				DidChangeValue ("workspaceSize");
			}
		}
	}
}
