namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class DataEntryAlarmValueModel : ObservableModel
	{
		public DataEntryAlarmValueModel(DataEntryAlarmValue alarmValue)
		{
			this.AlarmValue = alarmValue ?? new DataEntryAlarmValue();
		}

		public DataEntryAlarmValue AlarmValue { get; private set; }

		[Export("AlarmCode")]
		public string AlarmCode
		{
			get { return this.AlarmValue.AlarmCode; }
			set { this.Change("AlarmCode", () => this.AlarmValue.AlarmCode = value); }
		}

		[Export("Employee")]
		public string Employee
		{
			get { return this.AlarmValue.Employee; }
			set { this.Change("Employee", () => this.AlarmValue.Employee = value); }
		}

		[Export("EmployeeCode")]
		public string EmployeeCode
		{
			get { return this.AlarmValue.EmployeeCode; }
			set { this.Change("EmployeeCode", () => this.AlarmValue.EmployeeCode = value); }
		}

		[Export("IsProtected")]
		public bool IsProtected
		{
			get { return this.AlarmValue.IsProtected; }
			set { this.Change("IsProtected", () => this.AlarmValue.IsProtected = value); }
		}
	}
}
