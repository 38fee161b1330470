namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryAlarmConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryAlarmConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Alarm, "Alarm", "DataEntry" + DataEntryConnectionType.Alarm)
		{
		}

		/// <summary>
		/// The alarm codes that the alarm type of a data entry keeps; null when it has none.
		/// </summary>
		public static DataEntryAlarmValue[] GetDataEntryAlarmValues(DataEntryConnectionTypeInfo connectionTypeInfo)
		{
			if (connectionTypeInfo == null || connectionTypeInfo.DataEntryConnectionType != DataEntryConnectionType.Alarm)
			{
				return null;
			}

			return connectionTypeInfo.AlarmValues;
		}
	}
}
