/*
 * Extends cAUo with one method that must return a non-null comparer over objects.
 */
using System.Collections.Generic;

namespace qAP9
{
  public interface ClPA : qAP9.cAUo
  {
    [NotNull]
    IComparer<object> ijiO();
  }
}
