/*
 * Defines a vertical alignment whose values -1, 0 and 1 run from top to bottom, and the sibling
 * sort orders.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
    public enum VerticalAlignment : int
    {
        Top = -1,
        Center = 0,
        Bottom = 1,
    }

    public enum SiblingSortOrder : int
    {
        DoNotSortBySex = 0,
        FemaleFirst = 1,
        FemaleAlwaysFirst = 2,
        MaleFirst = 3,
        MaleAlwaysFirst = 4,
    }
}
