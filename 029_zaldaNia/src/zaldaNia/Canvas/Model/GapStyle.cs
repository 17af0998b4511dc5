/*
 * Gap shape options returned by IEdgeGapStyle.GetGapStyle, several of them with a scaled variant.
 */
namespace zaldaNia.Canvas.Model
{
    public enum GapStyle
    {
        Gap,
        Rectangle,
        RectangleScaled,
        TwoSides,
        TwoSidesScaled,
        Arc,
        ArcScaled,
        Custom
    }
}
