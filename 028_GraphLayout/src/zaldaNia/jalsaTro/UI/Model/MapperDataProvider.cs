using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// An implementation of the zaldaNia.jalsaTro.Algorithms.IDataProvider interface that looks up data from a zaldaNia.Canvas.Model.DataMap
    /// </summary>
    /// <typeparam name="K">The type of key used for lookup in the zaldaNia.Canvas.Model.DataMap</typeparam>
    /// <typeparam name="V">The type of the associated value</typeparam>
    public class MapperDataProvider<K, V> : IDataProvider where K : class
    {
        internal readonly IRemovableMap<K, V> mapper;

        /// <summary>
        /// Creates a new instance that looks up data from the provided zaldaNia.Canvas.Model.DataMap
        /// </summary>
        public MapperDataProvider(IRemovableMap<K, V> mapper)
        {
            this.mapper = mapper;
        }

        /// <summary>
        /// Returns the value associated with the given key  in the zaldaNia.Canvas.Model.DataMap.
        /// If the data holder provided as parameter is not compatible with instances of K null
        /// will be returned.
        /// </summary>
        /// <param name="dataHolder">An instance of K used as lookup key</param>
        /// <returns>null if no value for the given key exists or if the lookup wasn't successful</returns>
        public object Get(object dataHolder)
        {
            // Keys of another type, including null, return null instead of throwing, so one
            // provider can serve graph elements of mixed types.
            if (dataHolder is K)
            {
                var key = (K) dataHolder;
                // Whatever the DataMap indexer returns for a missing key is passed through
                // unchanged.
                return mapper[key];
            }
            return null;
        }

        /// <summary>
        /// Returns the value stored for the given key in the wrapped data mapper, converted to int.
        /// If the value found in the mapper is not convertible to int (i.e. not an instance of System.IConvertible)
        /// 0 will be returned.
        /// </summary>
        /// <param name="dataHolder"></param>
        /// <returns>0 if the conditions stated above are valid or if the lookup wasn't successful</returns>
        public int GetInt(object dataHolder)
        {  
            // A missing key, an incompatible key and a non-IConvertible value all give 0.
            var o = Get(dataHolder);
            // Convert.ToInt32 rounds to the nearest even number and can throw. For example, 2.5
            // gives 2 and 3.5 gives 4; a value outside the int range throws OverflowException, and
            // a string that is not a number throws FormatException.
            return o is System.IConvertible ? System.Convert.ToInt32(o) : 0;
        }

        /// <summary>
        /// Returns the value stored for the given key in the wrapped data mapper, converted to double.
        /// If the value found in the mapper is not convertible to double (i.e. not an instance of System.IConvertible)
        /// 0d will be returned.
        /// </summary>
        /// <param name="dataHolder"></param>
        /// <returns>0d if the conditions stated above are valid or if the lookup wasn't successful</returns>
        public double GetDouble(object dataHolder)
        {
            var o = Get(dataHolder);
            // A null or non-IConvertible value gives 0d. A string value is parsed by Convert with
            // the current culture, so "1.5" can fail or read differently under a culture that uses
            // a decimal comma.
            return o is System.IConvertible ? System.Convert.ToDouble(o) : 0d;

        }

        /// <summary>
        /// Returns the value stored for the given key in the wrapped data mapper, converted to boolean.
        /// If the value found in the mapper is not convertible to boolean (i.e. not an instance of System.IConvertible)
        /// false will be returned.
        /// </summary>
        /// <param name="dataHolder"></param>
        /// <returns>false if the conditions stated above are valid or if the lookup wasn't successful</returns>
        public bool GetBool(object dataHolder)
        {
            var o = Get(dataHolder);
            // Numbers convert as non-zero to true, so 0.0 gives false and 2 gives true. Strings
            // must be "True" or "False", ignoring case; any other text throws FormatException.
            return o is System.IConvertible ? System.Convert.ToBoolean(o) : false;
        }
    }

    /// <summary>
    /// The settable version of MapperDataProvider
    /// </summary>
    /// <typeparam name="K">The key type of the wrapped data mapper</typeparam>
    /// <typeparam name="V">The value type of the wrapped data mapper</typeparam>
    public class MapperDataMap<K, V> : MapperDataProvider<K, V>, DoubleDataProvider where K : class
    {
        /// <summary>
        /// Creates a new settable MapperDataProvider
        /// </summary>
        /// <param name="mapper"></param>
        public MapperDataMap(IRemovableMap<K, V> mapper) : base(mapper)
        {
            
        }

        /// <summary>
        /// Stores the value at the wrapped mapper with the given dataHolder as key
        /// </summary>
        /// <param name="dataHolder">The key used to store the value in the wrapped data mapper</param>
        /// <param name="value">The value to store in the wrapped data mapper. The type needs to be compatible with Dictionary[dataHolder]</param>
        public void Set(object dataHolder, object value)
        {
            // Both checks must pass, otherwise the call does nothing. A value of the wrong type is
            // dropped without any error, and the existing entry keeps its old value.
            if (dataHolder is K && value is V)
            {
                var key = (K) dataHolder;
                var val = (V) value;
                mapper[key] = val;
            }
        }

        /// <summary>
        /// Stores the boxed value of the int at the wrapped mapper with the given dataHolder as key
        /// </summary>
        /// <param name="dataHolder">The key used to store the value in the wrapped data mapper</param>
        /// <param name="value">The value to store in the wrapped data mapper. The type needs to be compatible with Dictionary[dataHolder]</param>
        public void SetInt(object dataHolder, int value)
        {
            // The int is boxed and only stored when V accepts it, such as int or object. With V as
            // double, SetInt(x, 3) stores nothing, because a boxed int is not a double.
            Set(dataHolder, value);
        }

        /// <summary>
        /// Stores the boxed value of the double at the wrapped mapper with the given dataHolder as key
        /// </summary>
        /// <param name="dataHolder">The key used to store the value in the wrapped data mapper</param>
        /// <param name="value">The value to store in the wrapped data mapper. The type needs to be compatible with Dictionary[dataHolder]</param>
        public void SetDouble(object dataHolder, double value)
        {
            // The same rule applies here: with V as int, no value is stored, since boxed values
            // are not converted.
            Set(dataHolder, value);
        }

        /// <summary>
        /// Stores the boxed value of the bool at the wrapped mapper with the given dataHolder as key
        /// </summary>
        /// <param name="dataHolder">The key used to store the value in the wrapped data mapper</param>
        /// <param name="value">The value to store in the wrapped data mapper. The type needs to be compatible with Dictionary[dataHolder]</param>
        public void SetBool(object dataHolder, bool value)
        {
            // This stores only when V is bool or a type a boxed bool matches, such as object.
            Set(dataHolder, value);
        }
    }
}
