namespace Daldevel.RemoteDesktopManager.Business
{
	public class InventoryBatchStatus
	{
		public RemoteCommandBatchStatus AccountStatus { get; private set; }
		public RemoteCommandBatchStatus BiosStatus { get; private set; }
		public RemoteCommandBatchStatus CDRomStatus { get; private set; }
		public RemoteCommandBatchStatus ComputerStatus { get; private set; }
		public RemoteCommandBatchStatus DeviceStatus { get; private set; }
		public RemoteCommandBatchStatus HotFixStatus { get; private set; }
		public RemoteCommandBatchStatus LogicalDiskStatus { get; private set; }
		public RemoteCommandBatchStatus MemoryStatus { get; private set; }
		public RemoteCommandBatchStatus MonitorStatus { get; private set; }
		public RemoteCommandBatchStatus MotherboardStatus { get; private set; }
		public RemoteCommandBatchStatus NetworkStatus { get; private set; }
		public RemoteCommandBatchStatus OperatingSystemStatus { get; private set; }
		public RemoteCommandBatchStatus PrinterStatus { get; private set; }
		public RemoteCommandBatchStatus ProcessorStatus { get; private set; }
		public RemoteCommandBatchStatus ProgramStatus { get; private set; }
		public RemoteCommandBatchStatus ShareStatus { get; private set; }
		public RemoteCommandBatchStatus SoundStatus { get; private set; }
		/// <summary>The start-up commands: the inventory model keeps no such part, so none is asked for.</summary>
		public RemoteCommandBatchStatus StartUpStatus { get; private set; }
		public RemoteCommandBatchStatus TimeZoneStatus { get; private set; }
		public RemoteCommandBatchStatus VideoStatus { get; private set; }

		/// <summary>Adds to the batch the command of each part the parameters ask for.</summary>
		public void AddRemoteCommands(RemoteCommandBatchContext context, InventoryBatchParameters parameters)
		{
			if (context == null || parameters == null)
			{
				return;
			}

			BiosStatus = Add(context, parameters.IncludeBios, "Bios", Query("Win32_BIOS", "Name,Manufacturer,SerialNumber,Version"));
			OperatingSystemStatus = Add(context, parameters.IncludeOperatingSystem, "OperatingSystem", Query("Win32_OperatingSystem", "@{n='Name';e={$_.Caption}},CSName,Manufacturer,Version,FreePhysicalMemory,FreeVirtualMemory,SizeStoredInPagingFiles,TotalVirtualMemorySize,TotalVisibleMemorySize"));
			TimeZoneStatus = Add(context, parameters.IncludeOperatingSystem, "TimeZone", Query("Win32_TimeZone", "Description"));
			ComputerStatus = Add(context, parameters.IncludeComputer, "Computer", Query("Win32_ComputerSystem", "Domain,Manufacturer,Model,SystemType,NumberOfProcessors"));
			MotherboardStatus = Add(context, parameters.IncludeMotherBoard, "Motherboard", Query("Win32_BaseBoard", "@{n='Name';e={$_.Product}}"));
			MonitorStatus = Add(context, parameters.IncludeMonitor, "Monitor", Query("Win32_DesktopMonitor", "Name"));
			CDRomStatus = Add(context, parameters.IncludeCDRom, "CDRom", Query("Win32_CDROMDrive", "Name"));
			MemoryStatus = Add(context, parameters.IncludeMemory, "Memory", Query("Win32_PhysicalMemory", "Name,Capacity,DeviceLocator,Speed,MemoryType"));
			ShareStatus = Add(context, parameters.IncludeShare, "Share", Query("Win32_Share", "Name"));
			ProcessorStatus = Add(context, parameters.IncludeProcessor, "Processor", Query("Win32_Processor", "Name,CurrentClockSpeed,L2CacheSize,L3CacheSize,NumberOfCores,NumberOfLogicalProcessors"));
			NetworkStatus = Add(context, parameters.IncludeNetwork, "Network", Query("Win32_NetworkAdapterConfiguration -Filter 'IPEnabled=True'", "Description,IPAddress,MACAddress"));
			VideoStatus = Add(context, parameters.IncludeVideo, "Video", Query("Win32_VideoController", "Name,@{n='AdapterRam';e={[string]$_.AdapterRAM}}"));
			ProgramStatus = Add(context, parameters.IncludeProgram, "Program", Query("Win32_Product", "Name,Vendor,Version,@{n='InstallDate';e={if ($_.InstallDate) { [datetime]::ParseExact($_.InstallDate, 'yyyyMMdd', $null) }}},HelpLink,HelpTelephone,InstallLocation,LocalPackage,RegCompany,RegOwner,SKUNumber,URLInfoAbout,URLUpdateInfo"));
			LogicalDiskStatus = Add(context, parameters.IncludeLogicalDisk, "LogicalDisk", Query("Win32_LogicalDisk", "Name,@{n='DriveType';e={[string]$_.DriveType}},FileSystem,FreeSpace,Size"));
			AccountStatus = Add(context, parameters.IncludeAccount, "Account", Query("Win32_UserAccount -Filter 'LocalAccount=True'", "Name"));
			HotFixStatus = Add(context, parameters.IncludeHotFixes, "HotFix", Query("Win32_QuickFixEngineering", "HotFixID,Name,Caption,Description,FixComments,FixStatus,ServicePackInEffect,InstalledOn"));
			DeviceStatus = Add(context, parameters.IncludeDevice, "Device", "ConvertTo-Json -Compress -Depth 3 -InputObject @{Keyboards=@(Get-CimInstance -ClassName Win32_Keyboard | Select-Object Name); PointingDevices=@(Get-CimInstance -ClassName Win32_PointingDevice | Select-Object Name)}");
			SoundStatus = Add(context, parameters.IncludeSound, "Sound", Query("Win32_SoundDevice", "Name"));
			PrinterStatus = Add(context, parameters.IncludePrinters, "Printer", Query("Win32_Printer", "Name"));
		}

		/// <summary>The script that lists the instances of a CIM class (with a filter after its name, if any) with these properties, as a JSON array.</summary>
		private static string Query(string className, string properties)
		{
			return "ConvertTo-Json -Compress -Depth 3 -InputObject @(Get-CimInstance -ClassName " + className + " | Select-Object " + properties + ")";
		}

		private static RemoteCommandBatchStatus Add(RemoteCommandBatchContext context, bool include, string name, string script)
		{
			if (!include)
			{
				return null;
			}

			var status = new RemoteCommandBatchStatus();
			context.Commands.Add(new RemoteCommand(name, script, status));
			return status;
		}
	}
}
