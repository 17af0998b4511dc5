/*
 * Stores node layouts, edge layouts and arrays of label layouts, each keyed by any object, with a
 * later set for the same key replacing the earlier value. It also computes an integer rectangle
 * that encloses every stored node rectangle and edge point. The label arrays play no part in that
 * rectangle.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using System.Collections.Generic;
	using IEnumerable = System.Collections.IEnumerable;
	using IDictionary = System.Collections.IDictionary;
	using IEnumerator = System.Collections.IEnumerator;
	using IDictionaryEnumerator = System.Collections.IDictionaryEnumerator;

	public class LabelLayoutTable : ILayoutDataProvider
	{
		internal zaldaNia.jalsaTro.Util.DataMap NodeLabelLayouts = new HashMapping();
		internal zaldaNia.jalsaTro.Util.DataMap EdgeLabelLayouts = new HashMapping();
		/// <summary>
		/// Node and edge label arrays share this single map. Storing one kind for an object
		/// replaces whatever was stored under that same object before.
		/// </summary>
		internal zaldaNia.jalsaTro.Util.DataMap LabelLayoutArrays = new HashMapping();

		public virtual void SetNodeLayout(object node, INodeLayout layout)
		{
			NodeLabelLayouts.Put(node, layout);
		}

		public virtual void SetEdgeLayout(object edge, dlnsbikeset layout)
		{
			EdgeLabelLayouts.Put(edge, layout);
		}

		public virtual dlnsbikeset GetEdgeLayout(object edge)
		{
			return (dlnsbikeset) EdgeLabelLayouts.Get(edge);
		}

		public virtual INodeLayout GetNodeLayout(object node)
		{
			return (INodeLayout) NodeLabelLayouts.Get(node);
		}

		public virtual void SetNodeLayouts(object node, INodeWithLabels[] layout)
		{
			LabelLayoutArrays.Put(node, layout);
		}

		public virtual INodeWithLabels[] GetNodeLayouts(object node)
		{
			return (INodeWithLabels[]) LabelLayoutArrays.Get(node);
		}

		public virtual void SetEdgeLayouts(object edge, ILabelLayout[] layout)
		{
			LabelLayoutArrays.Put(edge, layout);
		}

		public virtual ILabelLayout[] GetEdgeLayouts(object edge)
		{
			return (ILabelLayout[]) LabelLayoutArrays.Get(edge);
		}

		/// <summary>
		/// Tracks the minimum and maximum over every node rectangle (top-left corner plus size) and
		/// every edge point, then rounds outward to whole numbers. Example: a node at x 0.4 with
		/// width 9.8 and an edge point at x 12.3 give x 0 and width 13.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Util.Geom.Rectangle GetLabelBounds()
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;

			zaldaNia.jalsaTro.Util.IIterator iterator = NodeLabelLayouts.Values().GetIterator();
			while (iterator.HasNext)
			{
				INodeLayout nodeLayout = (INodeLayout) iterator.Next();
				double x = nodeLayout.X;
				double y = nodeLayout.Y;
				double width = nodeLayout.Width;
				double height = nodeLayout.Height;

				minX = System.Math.Min(x, minX);
				minY = System.Math.Min(y, minY);
				maxX = System.Math.Max(x + width, maxX);
				maxY = System.Math.Max(y + height, maxY);
			}

			iterator = EdgeLabelLayouts.Values().GetIterator();
			while (iterator.HasNext)
			{
				dlnsbikeset edgeLayout = (dlnsbikeset) iterator.Next();
				for (int index = 0; index < edgeLayout.GetPointCount(); ++index)
				{
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = edgeLayout.GetPoint(index);

					minX = System.Math.Min(point.X, minX);
					minY = System.Math.Min(point.Y, minY);
					maxX = System.Math.Max(point.X, maxX);
					maxY = System.Math.Max(point.Y, maxY);
				}
			}

			// Nothing contributed, either because no layouts were stored or because there were
			// only edges without points. In that case the marker rectangle (0, 0, -1, -1) is
			// returned.
			if (minX == double.MaxValue && minY == double.MaxValue)
			{
				return new zaldaNia.jalsaTro.Util.Geom.Rectangle(0, 0, - 1, - 1);
			}

			minX = System.Math.Floor(minX);
			minY = System.Math.Floor(minY);
			maxX = System.Math.Ceiling(maxX);
			maxY = System.Math.Ceiling(maxY);

			// Width and height are taken from the already rounded values before MathUtils.a is
			// applied.
			return new zaldaNia.jalsaTro.Util.Geom.Rectangle(MathUtils.a(minX), MathUtils.a(minY), MathUtils.a(maxX - minX), MathUtils.a(maxY - minY));
		}
	}

}
