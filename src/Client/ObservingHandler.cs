using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Client
{
	public class ObservingHandler : IDisposable
	{
		#region Types

		public delegate void ObserveValueHandler(string keyPath, NSObject ofObject, NSDictionary change);

		private sealed class Observer : NSObject
		{
			private readonly ObserveValueHandler _handler;

			public Observer(NSObject target, string keyPath, ObserveValueHandler handler)
			{
				Target = target;
				KeyPath = keyPath;
				_handler = handler;
			}

			public NSObject Target { get; private set; }

			public string KeyPath { get; private set; }

			public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
			{
				_handler?.Invoke(keyPath?.ToString(), ofObject, change);
			}
		}

		#endregion

		#region Fields

		private readonly List<Observer> _observers = new List<Observer>();

		#endregion

		#region Methods

		/// <summary>Calls <paramref name="handler"/> each time <paramref name="keyPath"/> of <paramref name="target"/> changes.</summary>
		public void StartObserving(NSObject target, string keyPath, NSKeyValueObservingOptions options, ObserveValueHandler handler)
		{
			if (target == null || string.IsNullOrEmpty(keyPath))
			{
				return;
			}

			var observer = new Observer(target, keyPath, handler);
			_observers.Add(observer);
			target.AddObserver(observer, (NSString)keyPath, options, IntPtr.Zero);
		}

		/// <summary>Stops every observation of <paramref name="keyPath"/> on <paramref name="target"/>.</summary>
		public void StopObserving(NSObject target, string keyPath)
		{
			foreach (var observer in _observers.Where(o => o.Target == target && o.KeyPath == keyPath).ToList())
			{
				Remove(observer);
			}
		}

		/// <summary>Stops all observations.</summary>
		public void Clear()
		{
			foreach (var observer in _observers.ToList())
			{
				Remove(observer);
			}
		}

		public void Dispose()
		{
			Clear();
		}

		private void Remove(Observer observer)
		{
			_observers.Remove(observer);
			observer.Target.RemoveObserver(observer, (NSString)observer.KeyPath);
			observer.Dispose();
		}

		#endregion
	}
}
