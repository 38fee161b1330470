using System;
using Foundation;

namespace Client
{
	/// <summary>Base of the transformers that turn a value into a boolean NSNumber.</summary>
	public abstract class BooleanValueTransformer : NSValueTransformer
	{
		public override NSObject TransformedValue(NSObject value)
		{
			return NSNumber.FromBoolean(Transform(value));
		}

		protected abstract bool Transform(NSObject value);

		protected static string AsString(NSObject value)
		{
			if (value == null || value is NSNull)
			{
				return null;
			}

			return value is NSString text ? (string)text : value.ToString();
		}
	}

	/// <summary>True when there is a selection: a count above zero, a true value, a non-empty array or any object.</summary>
	public class HasSelectionTransformer : BooleanValueTransformer
	{
		protected override bool Transform(NSObject value)
		{
			if (value == null || value is NSNull)
			{
				return false;
			}

			if (value is NSNumber number)
			{
				return number.Int64Value > 0;
			}

			if (value is NSArray array)
			{
				return array.Count > 0;
			}

			return true;
		}
	}

	/// <summary>True when the string is neither null nor empty.</summary>
	public class IsNotNullNorEmptyTransformer : BooleanValueTransformer
	{
		protected override bool Transform(NSObject value)
		{
			return !string.IsNullOrEmpty(AsString(value));
		}
	}

	/// <summary>True when the string is neither null nor empty (the same test under the name the login pages use).</summary>
	public class StringNotNullOrEmptyValueTransformer : IsNotNullNorEmptyTransformer
	{
	}

	/// <summary>True when the string has something besides white space.</summary>
	public class IsNotNullNorEmptyNorWhitespacesTransformer : BooleanValueTransformer
	{
		protected override bool Transform(NSObject value)
		{
			return !string.IsNullOrWhiteSpace(AsString(value));
		}
	}

	/// <summary>True when the number is the one given (a choice among several).</summary>
	public class IsEqualToTransformer : BooleanValueTransformer
	{
		private readonly int _value;

		public IsEqualToTransformer(int value)
		{
			_value = value;
		}

		protected override bool Transform(NSObject value)
		{
			return value is NSNumber number && number.Int32Value == _value;
		}
	}

	/// <summary>True when the string is null or empty.</summary>
	public class IsNullOrEmptyTransformer : BooleanValueTransformer
	{
		protected override bool Transform(NSObject value)
		{
			return string.IsNullOrEmpty(AsString(value));
		}
	}
}
