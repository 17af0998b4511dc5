/*
 * Three choices for how single clicks are reported alongside a double click.
 */
namespace zaldaNia.Canvas.Input
{
    public enum DoubleClickMode
    {
        DoubleClickOnly,
        InitialSingleAndDoubleClick,
        BothSingleClicksAndDoubleClick
    }
}
