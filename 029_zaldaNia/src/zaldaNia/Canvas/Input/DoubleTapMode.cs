/*
 * Three choices for how single taps are reported alongside a double tap.
 */
namespace zaldaNia.Canvas.Input
{
    public enum DoubleTapMode
    {
        DoubleTapOnly,
        InitialSingleAndDoubleTap,
        BothSingleTapsAndDoubleTap
    }
}
