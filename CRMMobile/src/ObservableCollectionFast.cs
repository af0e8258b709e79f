/*
 * Observable collection that adds or replaces many items with one Reset notification instead of
 * one event per item. It also carries paging state for callers in NextPage and HasNext.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CRMMobile
{
    public class ObservableCollectionFast<T> : ObservableCollection<T>
    {
        public int NextPage { get; set; } = 1;

        public bool HasNext { get; set; } = true;

        public ObservableCollectionFast() : base()
        {
        }

        public ObservableCollectionFast(IEnumerable<T> collection) : base(collection)
        {
        }

        public ObservableCollectionFast(List<T> list) : base(list)
        {
        }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (T item in range)
            {
                // Writing to Items directly raises no per-item events; RefreshList announces the
                // whole change once.
                this.Items.Add(item);
            }

            RefreshList();
        }

        public void RemoveItem(T item)
        {
            this.Items.Remove(item);

            // The Reset is raised even when the item was not in the list.
            RefreshList();
        }

        public void RefreshList()
        {
            this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        public void Reset(IEnumerable<T> range)
        {
            // Clearing Items raises nothing, so Reset ends with the single notification from
            // AddRange.
            Items.Clear();
            AddRange(range);
        }

    }
}
