namespace RemoteDesktopManager.AddOn
{
	using System;
	using System.Diagnostics;
	using Core.Graphics;

	public enum AddOnType
	{
		Session,
		VPN,
		Import,
		SessionTool,
		ApplicationTool,
		DataSource,
		DataEntry,
	}

	public enum SessionAddOnConnectionCategory
	{
		Remote,
		Document,
		Code,
		Virtualization,
		ThirdParty,
	}

	public interface IAddOn
	{
		string AddOnDescription { get; }

		Guid AddOnID { get; }

		string AddOnVersion { get; }

		IImage LargeImage { get; }

		string Name { get; }

		IImage SmallImage { get; }
	}

	/// <summary>The editor an add-on offers for its settings.</summary>
	public interface ISessionEditorUserControl
	{
	}

	/// <summary>The view an add-on shows for a session opened in a tab.</summary>
	public interface IEmbeddedSessionUserControl
	{
	}

	public interface ISessionAddOn : IAddOn
	{
		SessionAddOnConnectionCategory ConnectionCategory { get; }

		string[] Keywords { get; }

		bool SupportCredentialRepository { get; }

		bool SupportCredentials { get; }

		bool SupportEmbedded { get; }

		bool SupportExternal { get; }

		bool SupportPreConnect { get; }

		Process ConnectExternal(string parameters);

		ISessionEditorUserControl CreateEditor();

		IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters);

		Process[] GetOpenedConnections();

		string GetDomain(string parameters);

		string GetHost(string parameters);

		string GetPassword(string parameters);

		string GetUserName(string parameters);

		string SetDomain(string parameters, string domain);

		string SetHost(string parameters, string host);

		string SetPassword(string parameters, string password);

		string SetUserName(string parameters, string userName);
	}

	/// <summary>What a VPN add-on returns once its VPN is open.</summary>
	public class VPNOpenResult
	{
		public VPNOpenResult()
		{
		}

		public VPNOpenResult(string vpnName)
		{
			this.VPNName = vpnName;
		}

		public Process Process { get; set; }

		public string VPNName { get; set; }
	}

	public interface IVPNAddOn : IAddOn
	{
		bool SupportCredentials { get; }

		bool Close(string vpnName, string parameters);

		ISessionEditorUserControl CreateEditor();

		string GetDomain(string parameters);

		string GetHost(string parameters);

		string GetPassword(string parameters);

		string GetUserName(string parameters);

		VPNOpenResult Open(string parameters);

		string SetDomain(string parameters, string domain);

		string SetHost(string parameters, string host);

		string SetPassword(string parameters, string password);

		string SetUserName(string parameters, string userName);
	}

	public interface IVPNAddOn2 : IVPNAddOn
	{
	}

	public interface ISessionToolAddOn : IAddOn
	{
	}

	public interface IApplicationToolAddOn : IAddOn
	{
	}

	public interface IDataEntryAddOn : IAddOn
	{
	}

	public interface ISessionImportAddOn : IAddOn
	{
	}

	/// <summary>What the program offers to its add-ons.</summary>
	public interface IAddOnServices
	{
		string Decrypt(string encryptedValue, string addOnID);

		string Encrypt(string value, string addOnID);

		void SetClipboardText(string text);

		void ShowMessage(string message);
	}

	/// <summary>The services the program gave the add-ons at start.</summary>
	public static class AddOnServices
	{
		public static IAddOnServices Current { get; private set; }

		public static void Init(IAddOnServices services)
		{
			Current = services;
		}

		public static string Decrypt(string encryptedValue, string addOnID)
		{
			return Current == null ? encryptedValue : Current.Decrypt(encryptedValue, addOnID);
		}

		public static string Encrypt(string value, string addOnID)
		{
			return Current == null ? value : Current.Encrypt(value, addOnID);
		}
	}
}
