using Foundation;

namespace Client
{
	public static class NSMutableArrayExtensions
	{
		/// <summary>Adds the value at the end of the array that <paramref name="owner"/> exposes as <paramref name="key"/>.</summary>
		public static void InsertObject(this NSMutableArray array, string key, NSObject owner, NSObject value)
		{
			owner?.WillChangeValue(key);
			try
			{
				array.Add(value);
			}
			finally
			{
				owner?.DidChangeValue(key);
			}
		}
	}
}
