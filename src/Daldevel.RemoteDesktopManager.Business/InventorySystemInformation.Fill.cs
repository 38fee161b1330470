using System;
using System.Linq;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class InventorySystemInformation
	{
		public void Fill(InventoryBatchStatus batchStatus)
		{
			if (batchStatus == null)
			{
				return;
			}

			Bios = Read<RemoteBios>(batchStatus.BiosStatus).FirstOrDefault() ?? Bios;
			OperatingSystem = Read<RemoteOperatingSystem>(batchStatus.OperatingSystemStatus).FirstOrDefault() ?? OperatingSystem;
			TimeZone = Read<RemoteTimeZone>(batchStatus.TimeZoneStatus).FirstOrDefault() ?? TimeZone;
			System = Read<RemoteComputerSystem>(batchStatus.ComputerStatus).FirstOrDefault() ?? System;
			Motherboards = ReadArray<RemoteMotherboard>(batchStatus.MotherboardStatus) ?? Motherboards;
			Monitors = ReadArray<RemoteMonitor>(batchStatus.MonitorStatus) ?? Monitors;
			CDRoms = ReadArray<RemoteCDRom>(batchStatus.CDRomStatus) ?? CDRoms;
			Memory = ReadArray<RemoteMemory>(batchStatus.MemoryStatus) ?? Memory;
			Shares = ReadArray<RemoteShare>(batchStatus.ShareStatus) ?? Shares;
			Processors = ReadArray<RemoteProcessor>(batchStatus.ProcessorStatus) ?? Processors;
			NetworkAdapters = ReadArray<RemoteNetworkAdapter>(batchStatus.NetworkStatus) ?? NetworkAdapters;
			Videos = ReadArray<RemoteVideo>(batchStatus.VideoStatus) ?? Videos;
			Products = ReadArray<RemoteProgram>(batchStatus.ProgramStatus) ?? Products;
			LogicalDrives = ReadArray<RemoteLogicalDisk>(batchStatus.LogicalDiskStatus) ?? LogicalDrives;
			LocalAccounts = ReadArray<RemoteUserAccount>(batchStatus.AccountStatus) ?? LocalAccounts;
			QuickFixEngineerings = ReadArray<RemoteQuickFixEngineering>(batchStatus.HotFixStatus) ?? QuickFixEngineerings;
			SoundDevice = ReadArray<RemoteDevice.RemoteSimpleDevice>(batchStatus.SoundStatus) ?? SoundDevice;
			Printers = ReadArray<RemotePrinter>(batchStatus.PrinterStatus) ?? Printers;

			var devices = ReadObject<RemoteDevice>(batchStatus.DeviceStatus);
			if (devices != null)
			{
				Devices = devices;
			}

			if (OperatingSystem != null)
			{
				ComputerName = OperatingSystem.CSName;
				OSName = OperatingSystem.Name;
				TotalPhysicalMemory = OperatingSystem.TotalVisibleMemorySize;
			}

			if (Bios != null)
			{
				SerialNumber = Bios.SerialNumber;
			}

			var adapter = (NetworkAdapters ?? new RemoteNetworkAdapter[0]).FirstOrDefault(a => !string.IsNullOrEmpty(a.MACAddress));
			if (adapter != null)
			{
				MACAddress = adapter.MACAddress;
			}
		}

		private static T[] Read<T>(RemoteCommandBatchStatus status)
		{
			return ReadArray<T>(status) ?? new T[0];
		}

		private static T[] ReadArray<T>(RemoteCommandBatchStatus status)
		{
			return ReadObject<T[]>(status);
		}

		private static T ReadObject<T>(RemoteCommandBatchStatus status) where T : class
		{
			if (status == null || !status.Executed || status.Exception != null || string.IsNullOrWhiteSpace(status.Output))
			{
				return null;
			}

			var settings = new JsonSerializerSettings
			{
				Error = (sender, args) => args.ErrorContext.Handled = true,
			};

			return JsonConvert.DeserializeObject<T>(status.Output.Trim(), settings);
		}
	}
}
