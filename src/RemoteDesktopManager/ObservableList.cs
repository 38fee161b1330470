using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RemoteDesktopManager
{
    public class ObservableList<T> : Collection<T>
    {
        private int updateCount;
        private bool changedDuringUpdate;

        public event Action<ObservableList<T>> OnListChanged;

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }

            this.BeginUpdate();
            try
            {
                foreach (T item in items)
                {
                    this.Add(item);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        private void BeginUpdate()
        {
            this.updateCount++;
        }

        private void EndUpdate()
        {
            if (this.updateCount > 0)
            {
                this.updateCount--;
            }

            if (this.updateCount == 0 && this.changedDuringUpdate)
            {
                this.changedDuringUpdate = false;
                this.RaiseListChanged();
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            this.RaiseListChanged();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            this.RaiseListChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.RaiseListChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.RaiseListChanged();
        }

        protected virtual void RaiseListChanged()
        {
            if (this.updateCount > 0)
            {
                this.changedDuringUpdate = true;
                return;
            }

            this.OnListChanged?.Invoke(this);
        }
    }
}
