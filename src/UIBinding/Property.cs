namespace UIBinding
{
    /// <summary>
    /// A bound value behind a page's plain property; the host reads it through that property.
    /// </summary>
    public class Property<T>
    {
        private T value;

        public Property(T value = default)
        {
            this.value = value;
        }

        public T GetValue()
        {
            return value;
        }

        /// <summary>
        /// Always stores the value; notify would only tell change listeners, and none subscribe.
        /// </summary>
        public void SetValue(T value, bool notify = true)
        {
            this.value = value;
        }
    }
}
