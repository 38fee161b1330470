using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class ExceptionExtensions
	{
		public static bool IsExceptionOfType(this Exception exception, Type type)
		{
			if (exception == null || type == null)
			{
				return false;
			}

			if (type.IsInstanceOfType(exception))
			{
				return true;
			}

			if (exception is AggregateException aggregate)
			{
				foreach (var inner in aggregate.InnerExceptions)
				{
					if (inner.IsExceptionOfType(type))
					{
						return true;
					}
				}

				return false;
			}

			return exception.InnerException.IsExceptionOfType(type);
		}
	}
}
