using System.Collections.Generic;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class BlockingQueue<T>
	{
		private readonly Queue<T> _items = new Queue<T>();
		private readonly object _lock = new object();
		private bool _stopped;

		public bool IsStopped
		{
			get
			{
				lock (_lock)
				{
					return _stopped;
				}
			}
		}

		/// <summary>Adds the item for a reader; false once the queue is stopped.</summary>
		public bool Enqueue(T item)
		{
			lock (_lock)
			{
				if (_stopped)
				{
					return false;
				}

				_items.Enqueue(item);
				Monitor.Pulse(_lock);
				return true;
			}
		}

		/// <summary>Takes the next item, waiting for one; the default value when the queue is stopped.</summary>
		public T Dequeue()
		{
			lock (_lock)
			{
				while (_items.Count == 0 && !_stopped)
				{
					Monitor.Wait(_lock);
				}

				return _items.Count > 0 && !_stopped ? _items.Dequeue() : default(T);
			}
		}

		/// <summary>Stops the queue: the items left are dropped and the waiting readers wake.</summary>
		public void Stop()
		{
			lock (_lock)
			{
				_stopped = true;
				_items.Clear();
				Monitor.PulseAll(_lock);
			}
		}
	}
}
