/*
 * Edge style for groups. The values jump from 0 straight to 3 and 4.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
  public enum GroupEdgeStyle : sbyte
  {
    Adopt = 0,
    Orthogonal = 3,
    Straightline = 4,
  }
}
