/*
 * Four bridge options, each named by which orientation bridges which.
 */
namespace zaldaNia.Canvas.Model
{
    public enum BridgeStrategy
    {
        HorizontalBridgesVertical,
        VerticalBridgesHorizontal,
        MoreHorizontalBridgesLessHorizontal,
        MoreVerticalBridgesLessVertical
    }
}
