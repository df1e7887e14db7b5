using System;
using System.Collections.Generic;

namespace UIBinding
{
    /// <summary>
    /// A row of a bound list. Click tells OnItemClick, then selects the row in its collection.
    /// </summary>
    public class ItemContext
    {
        internal Action Select;

        public Action<ItemContext> OnItemClick;

        /// <summary>
        /// Where the row's view sits in the list, as its owner numbers it.
        /// </summary>
        public int PositionIndex { get; set; }

        public virtual void Click()
        {
            OnItemClick?.Invoke(this);
            Select?.Invoke();
        }
    }

    /// <summary>
    /// Bound list of rows with one selected row. Selecting a row (other than the current one)
    /// raises OnItemSelect; setting SelectedItem to null only clears it.
    /// </summary>
    public class Collection<T> where T : ItemContext
    {
        private readonly List<T> items = new List<T>();
        private T selected;

        public event Action<T> OnItemSelect;

        public IReadOnlyList<T> Items => items;

        public int Count => items.Count;

        public T SelectedItem
        {
            get => selected;
            set
            {
                if (selected == value) return;
                selected = value;
                if (value != null) OnItemSelect?.Invoke(value);
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            item.Select = () => SelectedItem = item;
        }

        public void Clear()
        {
            items.Clear();
            selected = null;
        }

        /// <summary>
        /// The row at index, or null past the end.
        /// </summary>
        public T GetItem(int index)
        {
            return index >= 0 && index < items.Count ? items[index] : null;
        }
    }
}
