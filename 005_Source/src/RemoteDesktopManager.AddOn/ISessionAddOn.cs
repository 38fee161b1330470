// The add-on contract: an add-on (IAddOn) and a session add-on that opens entries of its own kind (ISessionAddOn, ISessionAddOn3).
using System;
using System.Diagnostics;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
	public interface IAddOn
	{
		Guid AddOnID { get; }

		string Name { get; }

		string AddOnDescription { get; }

		string AddOnVersion { get; }

		IImage SmallImage { get; }

		IImage LargeImage { get; }
	}

	public enum SessionAddOnConnectionCategory
	{
		Other,
		Remote,
		Document,
		Code,
		Virtualization,
		ThirdParty
	}

	/// <summary>
	/// The editor an add-on offers for its settings (the Mac client has none: CreateEditor throws).
	/// </summary>
	public interface ISessionEditorUserControl
	{
		string Properties { get; set; }
	}

	public interface ISessionAddOn : IAddOn
	{
		SessionAddOnConnectionCategory ConnectionCategory { get; }

		string[] Keywords { get; }

		bool SupportEmbedded { get; }

		bool SupportExternal { get; }

		bool SupportCredentials { get; }

		bool SupportCredentialRepository { get; }

		bool SupportPreConnect { get; }

		/// <summary>
		/// Starts the add-on's program for the entry whose add-on settings are <paramref name="parameters"/>.
		/// </summary>
		Process ConnectExternal(string parameters);

		ISessionEditorUserControl CreateEditor();

		Process[] GetOpenedConnections();

		string GetHost(string parameters);

		string GetDomain(string parameters);

		string GetUserName(string parameters);

		string GetPassword(string parameters);

		string SetHost(string parameters, string host);

		string SetDomain(string parameters, string domain);

		string SetUserName(string parameters, string userName);

		string SetPassword(string parameters, string password);
	}

	/// <summary>
	/// The result of starting an add-on's program: the process and the ID the opened session is known by.
	/// </summary>
	public class ExternalConnectionAddOnResult
	{
		public ExternalConnectionAddOnResult(Process process)
			: this(Guid.NewGuid(), process)
		{
		}

		public ExternalConnectionAddOnResult(Guid resultID, Process process)
		{
			ResultID = resultID;
			Process = process;
		}

		public Guid ResultID { get; private set; }

		public Process Process { get; private set; }
	}

	/// <summary>
	/// A session add-on that is given the whole entry when it opens it.
	/// </summary>
	public interface ISessionAddOn3 : ISessionAddOn
	{
		ExternalConnectionAddOnResult ConnectExternal(string parameters, Connection connection);
	}
}
