using Foundation;

namespace Client
{
	public static class NSDictionaryBindings
	{
		/// <summary>
		/// The bound value is updated as the user types, not only when the field ends editing.
		/// </summary>
		public static NSDictionary ContinuouslyUpdatesValueBindingOption()
		{
			return NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption);
		}
	}
}
