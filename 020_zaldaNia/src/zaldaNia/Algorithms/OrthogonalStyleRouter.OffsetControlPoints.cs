using System.Collections.Generic;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This implementation leaves the first port in the middle between two ports, steps towards
	/// the height of the last section and then approaches the last port.
	/// </summary>
	internal class OffsetControlPoints : OrthogonalRouter
	{
		#region Public methods
		/// <summary>
		/// This methods creates a path from the given sections and ports.
		/// </summary>
		/// <param name="path">The edge sections of the path.</param>
		/// <param name="ports">The ports the sections are assigned to.</param>
		/// <returns>The calculated absolute path, or an empty path if the sections had to be reversed.</returns>
		public virtual IList<object> CalculatePath(IList<object> path, EdgePort[] ports)
		{
			OrthogonalPath tempPath = new OrthogonalPath();
			EdgeSection first = (EdgeSection) path[0];
			EdgeSection second = (EdgeSection) path[1];
			EdgeSection end = (EdgeSection) path[path.Count - 1];
			double firstOffset = ports[first.sourcePort].Offset;
			double endOffset = ports[end.sourcePort].Offset;
			bool reversed = false;

			if (end.sourcePort < first.sourcePort)
			{
				ListUtil.Reverse(path);
				first = (EdgeSection) path[0];
				second = (EdgeSection) path[1];
				end = (EdgeSection) path[path.Count - 1];
				firstOffset = ports[first.sourcePort].Offset;
				endOffset = ports[end.sourcePort].Offset;
				reversed = true;
			}

			if (first.sourcePort > 0)
			{
				double startY = first.Y;
				double endY = end.Y;
				if (System.Math.Abs(startY - endY) > 1E-6)
				{
					double nextOffset;
					if (first.sourcePort != second.sourcePort)
					{
						nextOffset = ports[second.sourcePort].Offset;
					}
					else
					{
						int index = ports[first.sourcePort].Index;
						double distance = firstOffset - ports[index - 1].Offset;
						nextOffset = firstOffset + distance;
					}

					double midX = (firstOffset + nextOffset) * 0.5;
					tempPath.Add(QuadTree.Tuple.Create(midX, startY));

					double currentY = startY;
					double height = System.Math.Abs(startY - endY);
					int steps = MathUtil.ToInt(System.Math.Ceiling(height * midX / 70));
					steps -= steps % 3 + 2;
					for (int j = 1; j < steps; j++)
					{
						if (startY < endY)
						{
							currentY += height / steps;
						}
						else
						{
							currentY -= height / steps;
						}
						tempPath.Add(QuadTree.Tuple.Create(midX, currentY));
					}

					tempPath.Add(QuadTree.Tuple.Create(midX, endY));
					if (!second.Equals(end))
					{
						double approachX = System.Math.Min(nextOffset, endOffset - end.Width * 0.5);
						tempPath.Add(QuadTree.Tuple.Create(approachX, endY));
						tempPath.Add(QuadTree.Tuple.Create(endOffset - (endOffset - approachX) * 0.7, endY));
						tempPath.Add(QuadTree.Tuple.Create(endOffset - (endOffset - approachX) * 0.3, endY));
					}
				}
			}

			if (reversed)
			{
				tempPath.Clear();
			}
			return tempPath;
		}
		#endregion
	}
}
