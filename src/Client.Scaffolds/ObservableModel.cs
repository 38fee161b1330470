namespace Client.Scaffolds
{
	using System;
	using Foundation;

	public abstract class ObservableModel : NSObject
	{
		protected void Change(string key, Action set)
		{
			string other = char.ToLowerInvariant(key[0]) + key.Substring(1);
			this.WillChangeValue(key);
			if (other != key)
				this.WillChangeValue(other);
			try
			{
				set();
			}
			finally
			{
				if (other != key)
					this.DidChangeValue(other);
				this.DidChangeValue(key);
			}
		}
	}
}
