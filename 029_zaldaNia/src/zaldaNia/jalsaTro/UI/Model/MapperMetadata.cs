/*
 * Records the key and value types of a mapper so they can be queried without knowing its generic
 * arguments.
 */
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public class MapperMetadata : IKeyValueTypes
    {
        /// <summary>
        /// Only the generic type arguments are used and the mapper instance is never read, so a
        /// null mapper still yields its types.
        /// </summary>
        public static MapperMetadata Create<TKey, TValue>(zaldaNia.Canvas.Model.IRemovableMap<TKey, TValue> mapper)
        {
            return new MapperMetadata(typeof(TKey), typeof(TValue));
        }

        readonly System.Type keyType;
        readonly System.Type valueType;

        /// <summary>
        /// Copies both types from another metadata source; the source must not be null since its
        /// properties are read directly.
        /// </summary>
        protected MapperMetadata(IKeyValueTypes metadata) : this (metadata.KeyType, metadata.ValueType)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MapperMetadata"/> class.
        /// </summary>
        public MapperMetadata(Type keyType, Type valueType)
        {
            this.keyType = keyType;
            this.valueType = valueType;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public System.Type KeyType
        {
            get { return keyType; }
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public System.Type ValueType
        {
            get { return valueType; }
        }
    }
}
