/*
 * Lists four orientation rules that decide how bridges are placed where lines cross.
 */
namespace zaldaNia.Canvas.Model{using zaldaNia.Canvas.Drawing;
 public enum BridgeOrientation{HorizontalBridgesVertical,VerticalBridgesHorizontal,MoreHorizontalBridgesLessHorizontal,MoreVerticalBridgesLessVertical}}
