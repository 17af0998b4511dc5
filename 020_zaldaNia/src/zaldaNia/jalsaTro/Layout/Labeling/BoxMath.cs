using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// Measures between label boxes. Written from its caller, ConflictGraphLabeler2, which weighs the edge of the
	/// conflict graph between two overlapping candidates by their overlap.
	/// </summary>
	public static class BoxMath
	{
		/// <summary>
		/// How much two boxes overlap: the area common to their bounding boxes as a share of the smaller one,
		/// from 0 (apart or touching) to 1 (one covers the other).
		/// </summary>
		public static double OverlapCost(OrientedRectangle box1, OrientedRectangle box2)
		{
			RectangleD r1 = box1.BoundingBox;
			RectangleD r2 = box2.BoundingBox;
			double width = System.Math.Min(r1.X + r1.WidthValue, r2.X + r2.WidthValue) - System.Math.Max(r1.X, r2.X);
			double height = System.Math.Min(r1.Y + r1.HeightValue, r2.Y + r2.HeightValue) - System.Math.Max(r1.Y, r2.Y);
			if (width <= 0 || height <= 0)
			{
				return 0;
			}
			double smaller = System.Math.Min(r1.WidthValue * r1.HeightValue, r2.WidthValue * r2.HeightValue);
			return smaller > 0 ? System.Math.Min(1, width * height / smaller) : 1;
		}
	}
}
