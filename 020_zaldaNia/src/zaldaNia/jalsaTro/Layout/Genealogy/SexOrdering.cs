/*
 * Sorting options by sex. Zero disables sorting, and the other values prefer one sex, with an
 * "Always" variant for each.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
  public enum SexOrdering
  {
    DoNotSortBySex = 0,
    FemaleFirst = 1,
    FemaleAlwaysFirst = 2,
    MaleFirst = 3,
    MaleAlwaysFirst = 4,
  }
}
