/*
 * Key-value pair with read-only Key and Value, plus a SetValue that returns an object.
 */
using System;namespace zaldaNia.jalsaTro.Util {
    public interface IMapEntry{ Object Key { get; } Object Value { get; } Object SetValue (Object value); }
}
