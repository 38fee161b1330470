namespace Client.Scaffolds
{
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class CustomSecurityModel : ObservableModel
	{
		private NSArray _availableOfflineModes;

		public CustomSecurityModel(CustomSecurity customSecurity)
		{
			this.CustomSecurity = customSecurity ?? new CustomSecurity();
		}

		public CustomSecurity CustomSecurity { get; private set; }

		[Export("AllowDragAndDrop")]
		public bool AllowDragAndDrop
		{
			get { return this.CustomSecurity.AllowDragAndDrop; }
			set { this.Change("AllowDragAndDrop", () => this.CustomSecurity.AllowDragAndDrop = value); }
		}

		[Export("CanExport")]
		public bool CanExport
		{
			get { return this.CustomSecurity.CanExport; }
			set { this.Change("CanExport", () => this.CustomSecurity.CanExport = value); }
		}

		[Export("CanImport")]
		public bool CanImport
		{
			get { return this.CustomSecurity.CanImport; }
			set { this.Change("CanImport", () => this.CustomSecurity.CanImport = value); }
		}

		[Export("CanViewDetails")]
		public bool CanViewDetails
		{
			get { return this.CustomSecurity.CanViewDetails; }
			set { this.Change("CanViewDetails", () => this.CustomSecurity.CanViewDetails = value); }
		}

		[Export("CanViewGlobalLogs")]
		public bool CanViewGlobalLogs
		{
			get { return this.CustomSecurity.CanViewGlobalLogs; }
			set { this.Change("CanViewGlobalLogs", () => this.CustomSecurity.CanViewGlobalLogs = value); }
		}

		[Export("CanViewInformations")]
		public bool CanViewInformations
		{
			get { return this.CustomSecurity.CanViewInformations; }
			set { this.Change("CanViewInformations", () => this.CustomSecurity.CanViewInformations = value); }
		}

		/// <summary>The offline modes the user may be given, for the pop-up button.</summary>
		[Export("AvailableOfflineModes")]
		public NSArray AvailableOfflineModes
		{
			get { return _availableOfflineModes ?? (_availableOfflineModes = UIHelper.GetEnumValues<OfflineMode>()); }
		}

		[Export("OfflineModeValue")]
		public EnumValueModel OfflineModeValue
		{
			get { return this.AvailableOfflineModes.ToManagedArray<EnumValueModel>().FirstOrDefault(m => m.Value == (int)this.CustomSecurity.OfflineMode); }
			set
			{
				this.Change("OfflineModeValue", () =>
				{
					if (value != null)
					{
						this.CustomSecurity.OfflineMode = (OfflineMode)value.Value;
					}
				});
			}
		}

		public string[] CustomRoles
		{
			get { return this.CustomSecurity.CustomRoles ?? new string[0]; }
			set { this.CustomSecurity.CustomRoles = value ?? new string[0]; }
		}

		public string[] DenyAdd
		{
			get { return this.CustomSecurity.DenyAdd ?? new string[0]; }
			set { this.CustomSecurity.DenyAdd = value ?? new string[0]; }
		}

		public string[] DenyEdit
		{
			get { return this.CustomSecurity.DenyEdit ?? new string[0]; }
			set { this.CustomSecurity.DenyEdit = value ?? new string[0]; }
		}

		public string[] DenyDelete
		{
			get { return this.CustomSecurity.DenyDelete ?? new string[0]; }
			set { this.CustomSecurity.DenyDelete = value ?? new string[0]; }
		}

		/// <summary>The custom security as XML (the form UserSecurityEntity.CustomSecurity keeps and reads back).</summary>
		public string ToXml()
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(typeof(CustomSecurity)).Serialize(writer, this.CustomSecurity);
				return writer.ToString();
			}
		}
	}
}
