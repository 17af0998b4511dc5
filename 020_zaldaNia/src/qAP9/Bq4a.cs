/*
 * Declares a flags enumeration stored in a signed byte whose only member, None, is zero.
 */
using System;

namespace qAP9
{
  [Flags]
  public enum Bq4a : sbyte
  {
    None = 0,
  }
}
