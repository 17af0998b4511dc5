/*
 * Lists the shapes a crossing can take, and a painter that, per drawing context, picks the shape,
 * direction, gap width and bridge height and draws the gap into a path.
 */
namespace zaldaNia.Canvas.Model{using zaldaNia.Canvas.Geometry;using zaldaNia.Canvas.Geometry.Collections;using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.Canvas.Drawing;
 /// <summary>
 /// AppendGap returns nothing, so its output goes into the path passed in.
 /// </summary>
 public enum CrossingShape{Gap,Rectangle,RectangleScaled,TwoSides,TwoSidesScaled,Arc,ArcScaled,Custom}public interface ICrossingPainter{CrossingShape GetShape(zaldaNia.Canvas.Drawing.haitimtbepmras context);PortDirection GetDirection(zaldaNia.Canvas.Drawing.haitimtbepmras context);double GetGapWidth(zaldaNia.Canvas.Drawing.haitimtbepmras context);double GetBridgeHeight(zaldaNia.Canvas.Drawing.haitimtbepmras context);void AppendGap(zaldaNia.Canvas.Drawing.haitimtbepmras context,zaldaNia.Canvas.Drawing.PathShape path,zaldaNia.Canvas.Geometry.Structs.PointD startPoint,zaldaNia.Canvas.Geometry.Structs.PointD endPoint,double gapLength);}}
