/*
 * Declares int enums for vertical alignment, where Center is 0 between Top at -1 and Bottom at 1,
 * and for ordering by sex.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy {
    public enum VerticalAlignment : int {
        Top = -1,
        Center = 0,
        Bottom = 1
    }

    public enum SexSortingMode : int {
        DoNotSortBySex = 0,
        FemaleFirst = 1,
        FemaleAlwaysFirst = 2,
        MaleFirst = 3,
        MaleAlwaysFirst = 4
    }
}
