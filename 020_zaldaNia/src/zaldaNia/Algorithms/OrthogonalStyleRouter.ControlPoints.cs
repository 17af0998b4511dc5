using System.Collections.Generic;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This implementations add only those control points that are needed to keep the
	/// style of the edge paths.
	/// </summary>
	internal class ControlPoints : AbstractOrthogonalRouter
	{
		#region Public methods
		/// <summary>
		/// Converts the given path to an absolute path without its first and last point
		/// and removes collinear points.
		/// </summary>
		/// <returns>The reduced path, or an empty list if the path has less than three points.</returns>
		public override IList<object> CalculatePath(IList<object> path, EdgePort[] ports)
		{
			if (path.Count < 3)
			{
				return Lists.EmptyList;
			}

			OrthogonalPath normalized = ToAbsolutePath(path, ports);

			if (normalized.Count < 3)
			{
				return Lists.EmptyList;
			}

			OrthogonalPath newPath = new OrthogonalPath();

			ICursor it = normalized.Cursor();
			it.Next();

			int j = 0;
			while (j < normalized.Count - 2)
			{
				QuadTree.Tuple current = (QuadTree.Tuple) it.Next();
				newPath.Add(QuadTree.Tuple.Create(current.X, current.Y));
				j++;
			}
			RemoveCollinearPoints(newPath);
			return newPath;
		}
		#endregion
	}
}
