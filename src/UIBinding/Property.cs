namespace UIBinding
{
    /// <summary>
    /// A bound value behind a page's plain property; the host reads it through that property, and
    /// its views listen for the values set.
    /// </summary>
    public class Property<T>
    {
        private T value;

        /// <summary>
        /// Told each value set with notify, as a view bound to the property is.
        /// </summary>
        public event System.Action<T> OnValueChanged;

        public Property(T value = default)
        {
            this.value = value;
        }

        public T GetValue()
        {
            return value;
        }

        /// <summary>
        /// Always stores the value; with notify it also tells the change listeners.
        /// </summary>
        public void SetValue(T value, bool notify = true)
        {
            this.value = value;
            if (notify) OnValueChanged?.Invoke(value);
        }
    }
}
