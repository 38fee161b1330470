// Stand-in for the host side of the sandboxed FreeRDP helper (rdm.rdp): FreeRDPClientWrapper, the Objective-C wrapper
// of the helper's XPC service proxy, with the drive and view controller classes it names. The helper and XPC are not
// here: every call answers the exception the wrapper gives when the helper does not answer, which the program's
// controller turns into an RdpIpcException.
using AppKit;
using Foundation;

namespace Daldevel.FreeRDP
{
	public class FreeRDPClientWrapper : NSObject
	{
		readonly NSObject remoteProxy;

		public FreeRDPClientWrapper (NSObject remoteProxy)
		{
			this.remoteProxy = remoteProxy;
		}

		NSException Unavailable ()
		{
			return new NSException ("NSInvalidReceiverException", remoteProxy == null
				? "The remote desktop helper is not running."
				: "The remote desktop helper did not answer.", null);
		}

		public void AddServerDrive (ServerDrive drive, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void ApplicationResignActive (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void Configure (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void FlagsChanged (NSEvent theEvent, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void ForwardMouseEvent (NSArray data, out NSException exception)
		{
			exception = Unavailable ();
		}

		public NSEventModifierMask GetAlternateKeyMask (out NSException exception)
		{
			exception = Unavailable ();
			return default (NSEventModifierMask);
		}

		public bool GetBooleanSetting (int id, out NSException exception)
		{
			exception = Unavailable ();
			return default (bool);
		}

		public NSEventModifierMask GetCommandKeyMask (out NSException exception)
		{
			exception = Unavailable ();
			return default (NSEventModifierMask);
		}

		public NSEventModifierMask GetControlKeyMask (out NSException exception)
		{
			exception = Unavailable ();
			return default (NSEventModifierMask);
		}

		public string GetErrorInfo (int code, out NSException exception)
		{
			exception = Unavailable ();
			return default (string);
		}

		public uint GetInt32Setting (int id, out NSException exception)
		{
			exception = Unavailable ();
			return default (uint);
		}

		public int GetIntegerSetting (int id, out NSException exception)
		{
			exception = Unavailable ();
			return default (int);
		}

		public bool GetInvertHungarianCharacter (out NSException exception)
		{
			exception = Unavailable ();
			return default (bool);
		}

		public bool GetIsConnected (out NSException exception)
		{
			exception = Unavailable ();
			return default (bool);
		}

		public NSDictionary[] GetMappedShortcuts (out NSException exception)
		{
			exception = Unavailable ();
			return default (NSDictionary[]);
		}

		public NSEventModifierMask GetShiftKeyMask (out NSException exception)
		{
			exception = Unavailable ();
			return default (NSEventModifierMask);
		}

		public string GetStringSetting (int id, out NSException exception)
		{
			exception = Unavailable ();
			return default (string);
		}

		public void InitLogging (string appName, string rdpDir, string errorLogLevel, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void KeyDown (NSEvent theEvent, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void KeyUp (NSEvent theEvent, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendAppSwitch (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendCtrlAltDelete (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendKey (ushort key, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendKey (ushort scanCode, ushort flags, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendKeystrokes (string keystrokes, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SendStart (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetAlternateKeyMask (NSEventModifierMask value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public int SetBooleanSetting (int id, bool value, out NSException exception)
		{
			exception = Unavailable ();
			return default (int);
		}

		public void SetCommandKeyMask (NSEventModifierMask value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetControlKeyMask (NSEventModifierMask value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public int SetInt32Setting (int id, uint value, out NSException exception)
		{
			exception = Unavailable ();
			return default (int);
		}

		public int SetIntegerSetting (int id, int value, out NSException exception)
		{
			exception = Unavailable ();
			return default (int);
		}

		public void SetInvertHungarianCharacter (bool value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetIsReadOnly (bool value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetLoadBalanceInfo (string value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetMappedShortcuts (NSDictionary[] value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public void SetShiftKeyMask (NSEventModifierMask value, out NSException exception)
		{
			exception = Unavailable ();
		}

		public int SetStringSetting (int id, string value, out NSException exception)
		{
			exception = Unavailable ();
			return default (int);
		}

		public void Start (out NSException exception)
		{
			exception = Unavailable ();
		}

		public void Stop (out NSException exception)
		{
			exception = Unavailable ();
		}
	}

	/// <summary>A local folder the helper gives the server as a drive.</summary>
	public class ServerDrive : NSObject
	{
		public ServerDrive (string path, string name)
		{
			Path = path;
			Name = name;
		}

		[Export ("path")]
		public string Path { get; set; }

		[Export ("name")]
		public string Name { get; set; }
	}

	/// <summary>The view controller class of the FreeRDP Mac client that the helper runs its session in.</summary>
	[Register ("MRDPViewController")]
	public class MRDPViewController : NSObject
	{
	}
}
