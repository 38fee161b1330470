// Stand-in for the AppKit binding option keys that the settings pages name through NSValueTransformerBindingOption.
using Foundation;

namespace AppKit
{
	public static class NSValueTransformerBindingOption
	{
		public static readonly NSString AllowsEditingMultipleValuesSelection = new NSString ("NSAllowsEditingMultipleValuesSelection");
	}
}
