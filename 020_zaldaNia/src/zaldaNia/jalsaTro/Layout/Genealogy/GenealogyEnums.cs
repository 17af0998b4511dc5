/*
 * Genealogy layout options: a vertical alignment from -1 to 1 and a sex ordering with five values.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
  public enum VerticalAlignment : int
  {
    Top = -1,
    Center = 0,
    Bottom = 1
  }

  public enum SexOrdering : int
  {
    DoNotSortBySex = 0,
    FemaleFirst = 1,
    FemaleAlwaysFirst = 2,
    MaleFirst = 3,
    MaleAlwaysFirst = 4
  }
}
