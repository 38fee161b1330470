using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataEntryConnectionTypeManager
	{
		private static readonly Dictionary<Guid, IDataEntryAddOn> addOns = new Dictionary<Guid, IDataEntryAddOn>();

		public static DataEntryConnectionTypeDescriptor[] Descriptors
		{
			get { return Kernel.DataEntryConnectionTypeService.Descriptors; }
		}

		public static DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType connectionType, string connectionSubType)
		{
			return Kernel.DataEntryConnectionTypeService.Find(connectionType, connectionSubType);
		}

		/// <summary>
		/// A data entry has no action of its own on open: the program's default (show the entry) applies.
		/// </summary>
		public static OpenConnectionMode GetDefaultAction(Connection connection)
		{
			return OpenConnectionMode.Default;
		}

		public static void RegisterAddOn(IDataEntryAddOn dataEntryAddOn, bool isAddOn)
		{
			if (dataEntryAddOn != null)
			{
				addOns[dataEntryAddOn.AddOnID] = dataEntryAddOn;
			}
		}

		/// <summary>
		/// Logs that the password of the entry was copied.
		/// </summary>
		public static void TouchCopyPassword(Connection connection, OpenSessionComment comment, string password)
		{
			Kernel.DataEntryConnectionTypeService.TouchCopyPassword(connection, comment, password);
		}
	}
}
