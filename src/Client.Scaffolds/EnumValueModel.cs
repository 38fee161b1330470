using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Foundation;

namespace Client.Scaffolds
{
	public class EnumValueModel : NSObject
	{
		#region Constructors

		public EnumValueModel(object enumValue)
		{
			if (enumValue == null)
			{
				throw new ArgumentNullException(nameof(enumValue));
			}

			EnumValue = (Enum)enumValue;
			Value = Convert.ToInt32(enumValue);
			Text = GetText(EnumValue);
		}

		#endregion

		#region Properties

		/// <summary>The enum value itself.</summary>
		public Enum EnumValue { get; private set; }

		[Export("Value")]
		public int Value { get; private set; }

		[Export("Text")]
		public string Text { get; private set; }

		#endregion

		#region Methods

		/// <summary>The value's [Description] when it has one, else its name in words ("OpenInNewTab" gives "Open in new tab").</summary>
		public static string GetText(Enum value)
		{
			var name = value.ToString();
			var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
			var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();

			if (description != null)
			{
				return description.Description;
			}

			var words = Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ").Replace('_', ' ');
			var parts = words.Split(' ');

			return string.Join(" ", parts.Select((p, i) => i == 0 || p.Length > 1 && p.All(char.IsUpper) ? p : p.ToLowerInvariant()));
		}

		public override string ToString()
		{
			return Text;
		}

		#endregion
	}
}
