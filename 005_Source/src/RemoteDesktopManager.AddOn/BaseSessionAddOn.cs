// Base of the session add-ons: what an add-on does not override keeps the plain default
// (no credentials, no embedded view, settings passed back unchanged).
using System;
using System.Diagnostics;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
	public abstract class BaseSessionAddOn3 : ISessionAddOn3
	{
		public abstract Guid AddOnID { get; }

		public abstract string Name { get; }

		public virtual string AddOnDescription
		{
			get { return Name; }
		}

		public virtual string AddOnVersion
		{
			get { return GetType().Assembly.GetName().Version.ToString(); }
		}

		public virtual IImage SmallImage
		{
			get { return null; }
		}

		public virtual IImage LargeImage
		{
			get { return null; }
		}

		public virtual SessionAddOnConnectionCategory ConnectionCategory
		{
			get { return SessionAddOnConnectionCategory.Other; }
		}

		public virtual string[] Keywords
		{
			get { return new string[0]; }
		}

		public virtual bool SupportEmbedded
		{
			get { return false; }
		}

		public virtual bool SupportExternal
		{
			get { return true; }
		}

		public virtual bool SupportCredentials
		{
			get { return false; }
		}

		public virtual bool SupportCredentialRepository
		{
			get { return false; }
		}

		public virtual bool SupportPreConnect
		{
			get { return false; }
		}

		/// <summary>
		/// An add-on that opens nothing by itself starts no process.
		/// </summary>
		public virtual Process ConnectExternal(string parameters)
		{
			return null;
		}

		public virtual ExternalConnectionAddOnResult ConnectExternal(string parameters, Connection connection)
		{
			var process = ConnectExternal(parameters);
			return process == null ? null : new ExternalConnectionAddOnResult(process);
		}

		public abstract ISessionEditorUserControl CreateEditor();

		public virtual Process[] GetOpenedConnections()
		{
			return new Process[0];
		}

		public virtual string GetHost(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetDomain(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetUserName(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetPassword(string parameters)
		{
			return string.Empty;
		}

		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// The later add-on base; it adds nothing the Mac client calls.
	/// </summary>
	public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
	{
	}
}
