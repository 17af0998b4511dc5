/*
 * Defines a rectangle whose anchor and size can be written and whose up direction can be set.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IAnchoredRectangle : IAnchoredBoundsReader, IResizable
	{
		new double AnchorX { get; set; }

		new double AnchorY { get; set; }

	    void SetUpDirection(double upx, double upy);
    }
}
