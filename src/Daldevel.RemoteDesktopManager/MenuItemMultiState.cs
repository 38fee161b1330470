using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
	public class MenuItemMultiState<T> : MenuItemEx
	{
		private T state;
		private Func<T> subscription;

		/// <summary>The state of the item; read from the subscribed value when there is one. A true bool shows checked.</summary>
		public T State
		{
			get
			{
				if (subscription != null)
				{
					SetState(subscription());
				}

				return state;
			}
			set { SetState(value); }
		}

		/// <summary>Run when the item stops following its value.</summary>
		public Action Unsubscriber { get; set; }

		/// <summary>Makes the state follow the value the function gives.</summary>
		public void Subscribe(Func<T> getState)
		{
			subscription = getState;
			if (getState != null)
			{
				SetState(getState());
			}
		}

		private void SetState(T value)
		{
			state = value;
			MultiState = !EqualityComparer<T>.Default.Equals(value, default(T));
		}
	}
}
