namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class DataSourceSettingsModel : ObservableModel
	{
		public DataSourceSettingsModel(DataSourceSettings dataSourceSettings)
		{
			this.DataSourceSettings = dataSourceSettings ?? new DataSourceSettings();
		}

		public DataSourceSettings DataSourceSettings { get; private set; }

		[Export("SystemMessage")]
		public string SystemMessage
		{
			get { return this.DataSourceSettings.SystemMessage; }
			set { this.Change(nameof(this.SystemMessage), () => this.DataSourceSettings.SystemMessage = value); }
		}

		[Export("DefaultTags")]
		public string DefaultTags
		{
			get { return this.DataSourceSettings.DefaultTags; }
			set { this.Change(nameof(this.DefaultTags), () => this.DataSourceSettings.DefaultTags = value); }
		}

		[Export("AutoLockOnIdle")]
		public bool AutoLockOnIdle
		{
			get { return this.DataSourceSettings.AutoLockOnIdle; }
			set { this.Change(nameof(this.AutoLockOnIdle), () => this.DataSourceSettings.AutoLockOnIdle = value); }
		}

		[Export("AutoLockTimeOut")]
		public int AutoLockTimeOut
		{
			get { return this.DataSourceSettings.AutoLockTimeOut; }
			set { this.Change(nameof(this.AutoLockTimeOut), () => this.DataSourceSettings.AutoLockTimeOut = value); }
		}

		[Export("OfflineModeValue")]
		public EnumValueModel OfflineModeValue
		{
			get { return new EnumValueModel(this.DataSourceSettings.OfflineMode); }
			set
			{
				if (value != null)
					this.Change(nameof(this.OfflineModeValue), () => this.DataSourceSettings.OfflineMode = (OfflineMode)value.EnumValue);
			}
		}

		[Export("SelectedTimeBasedUsageDays")]
		public EnumValueModel SelectedTimeBasedUsageDays
		{
			get { return new EnumValueModel(this.DataSourceSettings.TimeBasedUsageDays); }
			set
			{
				if (value != null)
					this.Change(nameof(this.SelectedTimeBasedUsageDays), () => this.DataSourceSettings.TimeBasedUsageDays = (TimeBasedUsageDays)value.EnumValue);
			}
		}

		[Export("SelectedTimeBasedUsageHours")]
		public EnumValueModel SelectedTimeBasedUsageHours
		{
			get { return new EnumValueModel(this.DataSourceSettings.TimeBasedUsageHours); }
			set
			{
				if (value != null)
					this.Change(nameof(this.SelectedTimeBasedUsageHours), () => this.DataSourceSettings.TimeBasedUsageHours = (TimeBasedUsageHours)value.EnumValue);
			}
		}

		[Export("RDMInstallerPath")]
		public string RDMInstallerPath
		{
			get { return this.DataSourceSettings.RDMInstallerPath; }
			set { this.Change(nameof(this.RDMInstallerPath), () => this.DataSourceSettings.RDMInstallerPath = value); }
		}

		[Export("RDMInstallerPathMac")]
		public string RDMInstallerPathMac
		{
			get { return this.DataSourceSettings.RDMInstallerPathMac; }
			set { this.Change(nameof(this.RDMInstallerPathMac), () => this.DataSourceSettings.RDMInstallerPathMac = value); }
		}

		[Export("RDMMaximalVersion")]
		public string RDMMaximalVersion
		{
			get { return this.DataSourceSettings.RDMMaximalVersion; }
			set { this.Change(nameof(this.RDMMaximalVersion), () => this.DataSourceSettings.RDMMaximalVersion = value); }
		}

		[Export("RDMMaximalVersionMac")]
		public string RDMMaximalVersionMac
		{
			get { return this.DataSourceSettings.RDMMaximalVersionMac; }
			set { this.Change(nameof(this.RDMMaximalVersionMac), () => this.DataSourceSettings.RDMMaximalVersionMac = value); }
		}

		[Export("RDMMinimalVersion")]
		public string RDMMinimalVersion
		{
			get { return this.DataSourceSettings.RDMMinimalVersion; }
			set { this.Change(nameof(this.RDMMinimalVersion), () => this.DataSourceSettings.RDMMinimalVersion = value); }
		}

		[Export("RDMMinimalVersionMac")]
		public string RDMMinimalVersionMac
		{
			get { return this.DataSourceSettings.RDMMinimalVersionMac; }
			set { this.Change(nameof(this.RDMMinimalVersionMac), () => this.DataSourceSettings.RDMMinimalVersionMac = value); }
		}

		[Export("PVMInstallerPath")]
		public string PVMInstallerPath
		{
			get { return this.DataSourceSettings.PVMInstallerPath; }
			set { this.Change(nameof(this.PVMInstallerPath), () => this.DataSourceSettings.PVMInstallerPath = value); }
		}

		[Export("PVMInstallerPathMac")]
		public string PVMInstallerPathMac
		{
			get { return this.DataSourceSettings.PVMInstallerPathMac; }
			set { this.Change(nameof(this.PVMInstallerPathMac), () => this.DataSourceSettings.PVMInstallerPathMac = value); }
		}

		[Export("PVMMaximalVersion")]
		public string PVMMaximalVersion
		{
			get { return this.DataSourceSettings.PVMMaximalVersion; }
			set { this.Change(nameof(this.PVMMaximalVersion), () => this.DataSourceSettings.PVMMaximalVersion = value); }
		}

		[Export("PVMMaximalVersionMac")]
		public string PVMMaximalVersionMac
		{
			get { return this.DataSourceSettings.PVMMaximalVersionMac; }
			set { this.Change(nameof(this.PVMMaximalVersionMac), () => this.DataSourceSettings.PVMMaximalVersionMac = value); }
		}

		[Export("PVMMinimalVersion")]
		public string PVMMinimalVersion
		{
			get { return this.DataSourceSettings.PVMMinimalVersion; }
			set { this.Change(nameof(this.PVMMinimalVersion), () => this.DataSourceSettings.PVMMinimalVersion = value); }
		}

		[Export("PVMMinimalVersionMac")]
		public string PVMMinimalVersionMac
		{
			get { return this.DataSourceSettings.PVMMinimalVersionMac; }
			set { this.Change(nameof(this.PVMMinimalVersionMac), () => this.DataSourceSettings.PVMMinimalVersionMac = value); }
		}

		/// <summary>The custom variables of the data source, each in its observable wrapper; setting them puts them back in the settings.</summary>
		public DataSourceVariableModel[] DataSourceVariableModels
		{
			get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.DataSourceSettings.DataSourceVariables ?? new DataSourceVariable[0], v => new DataSourceVariableModel(v))); }
			set { this.DataSourceSettings.DataSourceVariables = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(value ?? new DataSourceVariableModel[0], m => m.DataSourceVariable)); }
		}
	}
}
