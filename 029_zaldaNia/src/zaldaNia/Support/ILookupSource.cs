/*
 * Declares a lookup that returns an object of a requested type, possibly null.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  public interface ILookupSource
  {
      [CanBeNull]
      object Lookup([NotNull] Type type);
  }
}
