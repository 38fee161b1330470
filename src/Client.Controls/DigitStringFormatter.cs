using System.Linq;
using Foundation;

namespace Client.Controls
{
	public class DigitStringFormatter : NSFormatter
	{
		public DigitStringFormatter()
		{
		}

		public override string StringFor(NSObject value)
		{
			return value == null ? string.Empty : value.ToString();
		}

		public override bool GetObjectValue(out NSObject obj, string str, out NSString error)
		{
			obj = new NSString(str ?? string.Empty);
			error = null;
			return true;
		}

		public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;

			return string.IsNullOrEmpty(partialString) || partialString.All(char.IsDigit);
		}
	}
}
