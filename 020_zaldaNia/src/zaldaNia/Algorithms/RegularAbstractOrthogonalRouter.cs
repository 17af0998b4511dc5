using System.Collections.Generic;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This class deals with the styling of the orthogonal edges, including calculation of their internal paths.
	/// </summary>
	internal abstract class RegularAbstractOrthogonalRouter : AbstractOrthogonalRouter
	{
		#region Template methods
		/// <summary>
		/// Calculates the orthogonal figure between <code>start</code> and <code>end</code> and adds it to <code>line</code>.
		/// </summary>
		protected abstract void AddOrthogonalFigure(OrthogonalPath line, QuadTree.Tuple start, QuadTree.Tuple end, bool startRtoL, bool endRtoL);

		/// <summary>
		/// Calculates a style preserving polyline.
		///
		/// For each pair of consecutive points of the absolute path the figure between them is added.
		///
		/// This methods will remove collinear points afterwards.
		/// </summary>
		public override IList<object> CalculatePath(IList<object> path, EdgePort[] ports)
		{
			OrthogonalPath normalized = ToAbsolutePath(path, ports);

			OrthogonalPath newPath = new OrthogonalPath();
			QuadTree.Tuple last = null, current = null;

			for (ListCell node = normalized.First; node != null; node = node.Next())
			{
				QuadTree.Tuple next = (QuadTree.Tuple) node.Info;
				if (current != null)
				{
					bool startRtoL = last == null || last.X < current.X;
					bool endRtoL = current.X < next.X;
					bool nextTurn = false;
					if (node.Next() != null)
					{
						QuadTree.Tuple afterNext = (QuadTree.Tuple) node.Next().Info;
						nextTurn = endRtoL != (next.X < afterNext.X);
					}

					if (!KeepHandover || (current.X != 0 && next.X != 0))
					{
						if (last != null)
						{
							newPath.Add(QuadTree.Tuple.Create(current.X, current.Y));
						}
						AddOrthogonalFigure(newPath, current, next, startRtoL != endRtoL, nextTurn);
					}
				}
				last = current;
				current = next;
			}

			RemoveCollinearPoints(newPath);
			return newPath;
		}
		#endregion
	}
}
