namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This implementation guarantees control point placement independent from the style
	/// of the original path.
	/// </summary>
	internal class ControlPoints2 : RegularAbstractOrthogonalRouter
	{
		/// <summary>
		/// Inserts evenly spaced bends between <code>start</code> and <code>end</code>, their
		/// number depending on the length of the turn and <see cref="AbstractOrthogonalRouter.MinimalDistance"/>.
		/// </summary>
		protected override void AddOrthogonalFigure(OrthogonalPath line, QuadTree.Tuple start, QuadTree.Tuple end, bool startRtoL, bool endRtoL)
		{
		  bool rightTurn = start.IsLeft(end);
		  double distancex = end.X - start.X;
		  double distancey = QuadTree.Tuple.distanceY(start.Y, end.Y, rightTurn);

		  if (System.Math.Abs(distancey) < 1.0E-4)
		  {
			// no turn required to transform start into end
			return;
		  }

		  double totalBendCount = System.Math.Abs(distancex) + (start.X + distancex/2)*System.Math.Abs(distancey);
		  int insertedBendCount = System.Math.Max(1, MathUtil.ToInt(System.Math.Floor(totalBendCount / MinimalDistance)));
		  double partn = distancex / (insertedBendCount + 1);
		  double partr = distancey / (insertedBendCount + 1);
		  double xp = start.X;
		  double yr = start.Y;
		  for (int j = 0; j < insertedBendCount; j++)
		  {
			xp = xp + partn;
			yr = yr + partr;
			line.Add(QuadTree.Tuple.Create(xp, yr));
		  }
		}
	}
}
