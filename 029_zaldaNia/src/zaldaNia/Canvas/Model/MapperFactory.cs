/*
 * Builds IRemovableMap instances whose reads are computed rather than stored: one returns a fixed
 * value, the other forwards each key to a delegate. In both, the indexer setter and RemoveValue do
 * nothing, so writes through these maps are discarded without error and reads never change.
 */
namespace zaldaNia.Canvas.Model
{
    public static class MapperFactory
    {
        public static IRemovableMap<K,V> CreateDelegateMapper<K,V>(KeyValueMapper<K,V> mapperDelegate)
        {
            return new DelegateMapper<K,V>(mapperDelegate);
        }

        public static IRemovableMap<K,V> CreateConstantMapper<K,V>(V constant)
        {
            return new ConstantMapper<K,V>(constant);
        }

        /// <summary>
        /// Returns the value given at construction for every key, including keys never set; for
        /// example, a map built with 5 yields 5 for any key.
        /// </summary>
        private class ConstantMapper<TKey,TValue> : IRemovableMap<TKey, TValue>
        {
            private readonly TValue constant;

            #region ImmutableMapper Members

            public ConstantMapper(TValue constant)
            {
                this.constant = constant;
            }

            public TValue this[TKey key]
            {
                get { return constant; }
                set { }
            }


            public void RemoveValue(TKey key)
            {
            }

            #endregion
        }
        #region Nested type: DelegateMapper

        private class DelegateMapper<TKey, TValue> : IRemovableMap<TKey, TValue>
        {
            private readonly KeyValueMapper<TKey, TValue> mapperDelegate;
            
            #region ImmutableMapper Members

            public DelegateMapper(KeyValueMapper<TKey, TValue> mapperDelegate)
            {
                this.mapperDelegate = mapperDelegate;
            }

            public void RemoveValue(TKey key)
            {
            }

            /// <summary>
            /// Calls the delegate on every read without caching, so results follow any change in
            /// whatever the delegate reads.
            /// </summary>
            public TValue this[TKey key]
            {
                get { return mapperDelegate(key); }
                set { }
            }

            #endregion
        }

        #endregion

    }
}
