// Stands in for Daldevel.Utils.EnumHelper (the maker's enum helpers): the values of an enum, in declaration order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils
{
	public class EnumHelper
	{
		public List<T> GetValues<T>() where T : struct
		{
			if (!typeof(T).IsEnum)
				throw new ArgumentException(typeof(T).Name + " is not an enum.");

			return Enum.GetValues(typeof(T)).Cast<T>().ToList();
		}
	}
}
