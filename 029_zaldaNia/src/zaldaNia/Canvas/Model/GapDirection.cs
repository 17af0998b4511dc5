/*
 * Eight direction options, returned by IEdgeGapStyle.GetGapDirection.
 */
namespace zaldaNia.Canvas.Model
{
    public enum GapDirection
    {
        FlowRight,
        FlowLeft,
        Positive,
        Negative,
        Left,
        Right,
        Up,
        Down
    }
}
