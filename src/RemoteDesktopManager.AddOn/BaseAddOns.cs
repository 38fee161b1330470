namespace RemoteDesktopManager.AddOn
{
	using System;
	using System.Diagnostics;
	using Core.Graphics;

	public abstract class BaseSessionAddOn3 : ISessionAddOn
	{
		public abstract string AddOnDescription { get; }

		public abstract Guid AddOnID { get; }

		public virtual string AddOnVersion
		{
			get { return this.GetType().Assembly.GetName().Version.ToString(); }
		}

		public virtual SessionAddOnConnectionCategory ConnectionCategory
		{
			get { return SessionAddOnConnectionCategory.ThirdParty; }
		}

		public virtual string[] Keywords
		{
			get { return new string[0]; }
		}

		public virtual IImage LargeImage
		{
			get { return null; }
		}

		public abstract string Name { get; }

		public virtual IImage SmallImage
		{
			get { return null; }
		}

		public virtual bool SupportCredentialRepository
		{
			get { return false; }
		}

		public virtual bool SupportCredentials
		{
			get { return false; }
		}

		public virtual bool SupportEmbedded
		{
			get { return false; }
		}

		public virtual bool SupportExternal
		{
			get { return false; }
		}

		public virtual bool SupportPreConnect
		{
			get { return false; }
		}

		public virtual Process ConnectExternal(string parameters)
		{
			return null;
		}

		public virtual ISessionEditorUserControl CreateEditor()
		{
			return null;
		}

		public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
		{
			return null;
		}

		public virtual Process[] GetOpenedConnections()
		{
			return new Process[0];
		}

		public virtual string GetDomain(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetHost(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetPassword(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetUserName(string parameters)
		{
			return string.Empty;
		}

		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}
	}

	/// <summary>A session add-on that runs outside the program by default.</summary>
	public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
	{
		public override bool SupportExternal
		{
			get { return true; }
		}
	}

	public abstract class BaseVPNAddOn3 : IVPNAddOn2
	{
		public abstract string AddOnDescription { get; }

		public abstract Guid AddOnID { get; }

		public virtual string AddOnVersion
		{
			get { return this.GetType().Assembly.GetName().Version.ToString(); }
		}

		public virtual IImage LargeImage
		{
			get { return null; }
		}

		public abstract string Name { get; }

		public virtual IImage SmallImage
		{
			get { return null; }
		}

		public virtual bool SupportCredentials
		{
			get { return false; }
		}

		public virtual bool Close(string vpnName, string parameters)
		{
			return false;
		}

		public virtual ISessionEditorUserControl CreateEditor()
		{
			return null;
		}

		public virtual string GetDomain(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetHost(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetPassword(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetUserName(string parameters)
		{
			return string.Empty;
		}

		public virtual VPNOpenResult Open(string parameters)
		{
			return null;
		}

		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}
	}
}
