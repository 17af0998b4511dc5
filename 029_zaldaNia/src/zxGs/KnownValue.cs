/*
 * Empty type whose string values become shared objects through KnownValueConverter.
 */
using System.ComponentModel;

namespace zxGs
{
    [TypeConverter(typeof(KnownValueConverter))]
    internal class KnownValue
    {
        public KnownValue()
        {
        }
    }
}
