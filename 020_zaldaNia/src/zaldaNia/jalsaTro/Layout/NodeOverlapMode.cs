/*
 * Flags for handling node overlap: None = 1 and Semi = 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum NodeOverlapMode : sbyte
  {
    None = 1,
    Semi = 2,
  }
}
