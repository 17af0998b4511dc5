// Stand-in for the product's kinds of occurrences that a search looks for, combined as flags.
using System;

namespace JetBrains.MelbeTra.Psi.Search
{
  [Flags]
  public enum SearchPattern
  {
    NONE = 0,
    FIND_USAGES = 1,
    INHERITORS = 8,
    FIND_REFERENCES = 32,
    FIND_TEXT_OCCURRENCES = 64,
    FIND_LATE_BOUND_USAGES = 128,
    FIND_RELATED_ELEMENTS = 256
  }
}
