using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
	public static class ServiceContainer
	{
		private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
		private static readonly object sync = new object();

		public static void Register(Type serviceType, object service)
		{
			if (serviceType == null)
				throw new ArgumentNullException(nameof(serviceType));

			if (service != null && !serviceType.IsInstanceOfType(service))
				throw new ArgumentException(string.Format("{0} does not implement {1}", service.GetType().FullName, serviceType.FullName), nameof(service));

			lock (sync)
			{
				services[serviceType] = service;
			}
		}

		public static T Resolve<T>()
		{
			lock (sync)
			{
				object service;
				if (services.TryGetValue(typeof(T), out service))
					return (T)service;

				foreach (var registered in services.Values)
				{
					if (registered is T)
						return (T)registered;
				}
			}

			return default(T);
		}
	}
}
