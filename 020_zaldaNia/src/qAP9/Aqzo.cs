using System;

namespace qAP9
{
  [Flags]
  public enum Aqzo : sbyte
  {
    Absolute = 1,
  }
}
