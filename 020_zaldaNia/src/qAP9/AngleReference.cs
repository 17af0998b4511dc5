/*
 * Flags enum stored in an sbyte whose only defined member is Absolute, with value 1.
 */
using System;

namespace qAP9
{
  [Flags]
  public enum AngleReference : sbyte
  {
    Absolute = 1,
  }
}
