// UI helpers shared by the settings pages: enum values for pop-up buttons.
using System;
using System.Linq;
using Client.Scaffolds;
using Foundation;

namespace Client
{
	public static class UIHelper
	{
		/// <summary>The values of the enum <typeparamref name="T"/> as an array of EnumValueModel, optionally filtered.</summary>
		public static NSArray GetEnumValues<T>(Func<EnumValueModel, bool> filter = null)
			where T : struct
		{
			var models = Enum.GetValues(typeof(T))
				.Cast<object>()
				.Select(v => new EnumValueModel(v))
				.Where(m => filter == null || filter(m))
				.ToArray();

			return NSArray.FromNSObjects(models);
		}
	}
}
