using System;
using Foundation;

namespace Client
{
	public static class AppkitConstants
	{
		#region Bindings

		public static readonly NSString NSValueBinding = new NSString("value");
		public static readonly NSString NSEnabledBinding = new NSString("enabled");
		public static readonly NSString NSEnabled2 = new NSString("enabled2");
		public static readonly NSString NSHiddenBinding = new NSString("hidden");

		#endregion

		#region Binding options

		public static readonly NSString NSContinuouslyUpdatesValueBindingOption = new NSString("NSContinuouslyUpdatesValue");
		public static readonly NSString NSValueTransformerBindingOption = new NSString("NSValueTransformer");
		public static readonly NSString NSValueTransformerNameBindingOption = new NSString("NSValueTransformerName");
		public static readonly NSString NSAllowsEditingMultipleValuesSelectionBindingOption = new NSString("NSAllowsEditingMultipleValuesSelection");

		/// <summary>Options that make a text field write its value on each key stroke.</summary>
		public static NSDictionary ContinuouslyUpdatesValueBindingOptions
		{
			get
			{
				return ContinuousValueBinding();
			}
		}

		public static NSDictionary ContinuousValueBinding()
		{
			return NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), NSContinuouslyUpdatesValueBindingOption);
		}

		#endregion

		#region Value transformer names

		public static readonly NSString NSNegateBooleanTransformerName = new NSString("NSNegateBoolean");
		public static readonly NSString NSIsNotNilTransformerName = new NSString("NSIsNotNil");

		#endregion

		#region Key-value observing

		public static readonly NSString NSKeyValueChangeNewKey = new NSString("new");

		#endregion

		#region Attributed strings and URL keys

		public static readonly NSString NSFontAttributeName = new NSString("NSFont");
		public static readonly NSString NSForegroundColorAttributeName = new NSString("NSColor");
		public static readonly NSString NSURLVolumeNameKey = new NSString("NSURLVolumeNameKey");

		#endregion

		#region Image names

		public static readonly NSString NSImageNameComputer = new NSString("NSComputer");
		public static readonly NSString NSImageNameNetwork = new NSString("NSNetwork");
		public static readonly NSString NSImageNamePreferencesGeneral = new NSString("NSPreferencesGeneral");
		public static readonly NSString NSImageNameAddTemplate = new NSString("NSAddTemplate");
		public static readonly NSString NSImageNameRemoveTemplate = new NSString("NSRemoveTemplate");

		#endregion

		#region Nib names

		public const string TemplateGroupSettingsViewControllerId = "TemplateGroupSettingsView";
		public const string SelectPasswordListEntryViewControllerId = "SelectPasswordListEntryView";
		public const string RDMSChangePasswordViewControllerId = "RDMSChangePasswordView";
		public const string PasswordListItemViewControllerId = "PasswordListItemView";

		#endregion
	}
}
