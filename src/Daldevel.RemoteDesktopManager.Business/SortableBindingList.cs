namespace Daldevel.RemoteDesktopManager.Business
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	[Serializable]
	public class SortableBindingList<T> : BindingList<T>
	{
		private bool isSorted;
		private ListSortDirection sortDirection;
		private PropertyDescriptor sortProperty;

		public SortableBindingList()
		{
		}

		public SortableBindingList(IList<T> list)
			: base(list)
		{
		}

		public void AddRange(IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				this.Add(item);
			}
		}

		protected override bool IsSortedCore
		{
			get { return this.isSorted; }
		}

		protected override ListSortDirection SortDirectionCore
		{
			get { return this.sortDirection; }
		}

		protected override PropertyDescriptor SortPropertyCore
		{
			get { return this.sortProperty; }
		}

		protected override bool SupportsSortingCore
		{
			get { return true; }
		}

		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			var items = this.Items as List<T>;
			if (items == null)
			{
				return;
			}

			Comparison<T> comparison = (a, b) =>
			{
				var x = prop.GetValue(a);
				var y = prop.GetValue(b);
				int result;
				if (x == null)
				{
					result = y == null ? 0 : -1;
				}
				else if (y == null)
				{
					result = 1;
				}
				else if (x is IComparable)
				{
					result = ((IComparable)x).CompareTo(y);
				}
				else
				{
					result = string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
				}

				return direction == ListSortDirection.Descending ? -result : result;
			};
			items.Sort(comparison);
			this.sortProperty = prop;
			this.sortDirection = direction;
			this.isSorted = true;
			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
			this.isSorted = false;
			this.sortProperty = null;
		}
	}
}
