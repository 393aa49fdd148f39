using System.Collections.Generic;
using System.IO;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    /// <summary>
    /// A list item for a list control.
    /// </summary>
    public class ListItem<TKey, TValue>
    {
        /// <summary>
        /// Underlying key/value pair
        /// </summary>
        private KeyValuePair<TKey, TValue> Pair { get; }

        /// <summary>
        /// Initializes an empty list item.
        /// </summary>
        public ListItem()
        {
            Pair = new KeyValuePair<TKey, TValue>(Pair.Key, Pair.Value);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ListItem{TKey, TValue}"/> with the <paramref name="value"/> provided.
        /// </summary>
        /// <param name="key">The value of the list item.</param>
        /// <param name="value">The displayed value of the list item.</param>
        public ListItem(TKey key, TValue value)
        {
            Pair = new KeyValuePair<TKey, TValue>(key, value);
        }

        /// <summary>
        /// The value of the list item.
        /// </summary>
        public TKey Key { get { return Pair.Key; } }

        /// <summary>
        /// The displayed value of the list item.
        /// </summary>
        public TValue Value { get { return Pair.Value; } }

        /// <summary>
        /// Returns a value indicating whether this is equal to a specified object.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            if (obj is null || this.GetType() != obj.GetType()) return false;

            var other = (ListItem<TKey, TValue>)obj;
            return (Key.Equals(other.Key)) ? Value.Equals(other.Value) : false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return System.Tuple.Create(Key, Value).GetHashCode();
        }

        public override string ToString()
        {
            if (Key?.GetType() == typeof(FileInfo))
                return ((FileInfo)(object)Key).Name;
            else if (Key?.GetType() == typeof(Report))
                return ((Report)(object)Key).Name;
            else
                return Value?.ToString() ?? string.Empty;
        }
    }
}
