using System;

namespace zaldaNia.Support {

  /// <summary>
  /// Looks up an implementation of a type for a subject.
  /// </summary>
  public delegate object ItemLookupHandler(object subject, Type type);
}
