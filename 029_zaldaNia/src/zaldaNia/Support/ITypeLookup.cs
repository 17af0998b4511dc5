/*
 * Declares a lookup of an object of a requested type for an item, possibly null.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  public interface ITypeLookup
  {
      [CanBeNull]
      object Lookup(object item, [NotNull] Type type);
  }
}
