using Foundation;

namespace Client
{
	public static class StringHelper
	{
		/// <summary>An empty NSString (a native setting left blank).</summary>
		public static NSString NSStringEmpty
		{
			get { return new NSString(string.Empty); }
		}
	}
}
