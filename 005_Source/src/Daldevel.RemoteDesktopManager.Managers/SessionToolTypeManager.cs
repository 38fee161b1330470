// SessionToolTypeManager: the session tool entry types (macro, script, ...), one descriptor per type.
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolTypeManager
	{
		private static readonly SessionToolConnectionTypeDescriptor[] descriptors = Enum.GetValues(typeof(SessionToolConnectionType))
			.Cast<SessionToolConnectionType>()
			.Select(t => new SessionToolConnectionTypeDescriptor(t, TypeNames.Of(t), "SessionTool" + t))
			.ToArray();

		public static SessionToolConnectionTypeDescriptor[] Descriptors
		{
			get { return descriptors; }
		}

		public static SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolType, string toolSubType)
		{
			return TypeNames.Find(descriptors, sessionToolType, toolSubType);
		}

		public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
		{
			return "SESSIONTOOL_" + connectionType + (connectionSubType ?? string.Empty);
		}
	}
}
