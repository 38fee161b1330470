using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager
{
	public interface ILocalizationService : IService
	{
		CultureInfo InitialCultureInfo { get; }
		CultureInfo CreateCultureInfo(string cultureName);
		string GetEnumText<T>(T value) where T : struct;
	}
}
