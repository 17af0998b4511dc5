/*
 * Offers up to nine fixed label positions on an edge, chosen by a bit mask of the single-bit
 * values 1 to 256. Each position is turned into a box by an inner EdgeLabelModel. Each bit pairs
 * an anchor on the edge path (its start, the middle of its longest segment or its end) with one of
 * three seg codes passed to that model. CreatePlacements builds one candidate for each set bit,
 * and GetParameter picks one of those candidates for given bounds. CalculateLabelBox turns a
 * stored int parameter back into geometry.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;

	using System.Collections.Generic;
	using IEnumerable = System.Collections.IEnumerable;
	using IDictionary = System.Collections.IDictionary;
	using IEnumerator = System.Collections.IEnumerator;
	using IDictionaryEnumerator = System.Collections.IDictionaryEnumerator;

	public class CandidateLabelModel2 : IEdgeLabelModel
	{
		private const double Zero = 0.0;
		private const double One = 1.0;
		private const double Half = 0.5;

		/// <summary>
		/// Created once by the constructor; every candidate box gets both its offset and its final
		/// box from this model.
		/// </summary>
		private EdgeLabelModel edgeLabelModel;

		public CandidateLabelModel2() : this(PortPlacement.SixPos)
		{
		}

		/// <summary>
		/// Only the exact values Center and ThreeCenter select PlacementSide.Center, because the
		/// enum is compared with ==. Any other mask gets PlacementSide.Side, including a
		/// combination that contains one of those bits.
		/// </summary>
		public CandidateLabelModel2(PortPlacement candidateMask)
		{
			this.candidateMask = (int) candidateMask;
			if (candidateMask == PortPlacement.Center || candidateMask == PortPlacement.ThreeCenter)
			{
				edgeLabelModel = new EdgeLabelModel(PlacementSide.Center);
			}
			else
			{
				edgeLabelModel = new EdgeLabelModel(PlacementSide.Side);
			}
		}

		public virtual PortPlacement CandidateMask
		{
			get
			{
				return (PortPlacement) candidateMask;
			}
		}

		public virtual double ScaleFactor
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}

		}

		/// <summary>
		/// Middle is preferred over source, and center over side, because the bits are tested in
		/// the order 128, 64, 16, 8. So a mask of 8|16 yields 16. If none of the four bits is set,
		/// 128 is returned even though the mask does not contain it.
		/// </summary>
		public virtual object DefaultParameter
		{
			get
			{
				if ((candidateMask & 128) != 0)
				{
					return CenterAtMiddle;
				}
				if ((candidateMask & 64) != 0)
				{
					return CenterAtSource;
				}
				if ((candidateMask & 16) != 0)
				{
					return SideAtMiddle;
				}
				if ((candidateMask & 8) != 0)
				{
					return SideAtSource;
				}
				return CenterAtMiddle;
			}
		}

		/// <summary>
		/// Rejects bounds that tfbdsorste.a flags, then builds every allowed candidate for the size
		/// of those bounds. It returns the UserData (the boxed position int) of the candidate that
		/// CandidateSelector.a yields for the bounds' center. An empty mask falls back to
		/// DefaultParameter.
		/// </summary>
		public virtual object GetParameter(OrientedRectangle labelBounds, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
		{
			if (tfbdsorste.a(labelBounds))
			{
				throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
			}
                  
			PlacementLabel label = new PlacementLabel();
			label.OrientedBox = labelBounds;
			DoublyLinkedList candidates = CreatePlacements(label, edgeLayout, sourceNode, targetNode);

			if (candidates.Empty)
			{
				return DefaultParameter;
			}

			return CandidateSelector.a(candidates, labelBounds.Center).UserData;
		}

		/// <summary>
		/// Accepts only the nine single-bit values and returns the same int boxed. Anything else
		/// throws, including 0 and combined bits such as 3.
		/// </summary>
		public static object ValidatePosition(int position)
		{
			switch (position)
			{
				case 1:
				case 2:
				case 4:
				case 8:
				case 16:
				case 32:
				case 64:
				case 128:
				case 256:
					return position;
				default:
					break;
			}

			throw new System.ArgumentException("Invalid position: " + position);
		}

		/// <summary>
		/// Only boxed ints can match. The test is any overlap of bits, so a combined value such as
		/// 3 matches a mask that contains bit 1 or bit 2.
		/// </summary>
		public virtual bool MatchesParameter(object parameter)
		{
			if (parameter is int?)
			{
				int candidate = (int) parameter;
				return (candidateMask & candidate) != 0;
			}
			return false;
		}

		/// <summary>
		/// A null parameter means DefaultParameter. The value goes through MathUtils.b and is
		/// handed to the protected overload as a PortPlacement.
		/// </summary>
		public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, object para)
		{
			int position = MathUtils.b((System.IConvertible) ((para != null) ? para : DefaultParameter));
			return CalculateLabelBox(labelSize, edgeLayout, sourceNode, targetNode, (PortPlacement) position);
		}

		/// <summary>
		/// The nine position bits in ascending order; this order fixes the order of candidates in
		/// CreatePlacements.
		/// </summary>
		internal static readonly int?[] MaskValues = new int?[] {1, 2, 4, 8, 16, 32, 64, 128, 256};
		private readonly int candidateMask;
		/// <summary>
		/// Multiplier applied to the offset from the inner model; the default is 2.0.
		/// </summary>
		private double scale = 2.0;

		private static readonly object CenterAtMiddle = 128;
		private static readonly object CenterAtSource = 64;
		private static readonly object SideAtMiddle = 16;
		private static readonly object SideAtSource = 8;

		public virtual DoublyLinkedList CreatePlacements(ILabelLayout label, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
		{
			DoublyLinkedList candidates = new DoublyLinkedList();

			Dimension2D size = label.OrientedBox.Size;

			for (int i = 0; i < MaskValues.Length; i++)
			{
				int candidate = (int) MaskValues[i];
				if ((this.candidateMask & candidate) != 0)
				{
					{
						OrientedRectangle posBox = CalculateLabelBox(size, edgeLayout, sourceNode, targetNode, (PortPlacement) candidate);
						// The stored parameter is the boxed bit from MaskValues, which
						// MatchesParameter and CalculateLabelBox read back. The flag is true only
						// for bits 64, 128 and 256.
						candidates.Add(new PlacedLabelWithOwner(posBox, MaskValues[i], label, (candidate == 128) || (candidate == 64) || (candidate == 256) ? true : false));
					}
				}
			}

			return candidates;
		}

		protected virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, PortPlacement pos)
		{
			PointPath path = tfbdsorste.cdrerckjfblctibgor(edgeLayout, sourceNode, targetNode, 0.0);
                  
			int index = 0;
			double maxLength = 0.0;
			int maxIndex = -1;
                  
			// Walks the segments once. index ends at the first longest segment, because only a
			// strictly longer length replaces it, and maxIndex ends at the last segment's index.
			// Example: lengths 3, 5, 5 give index 1 and maxIndex 2. With no segments, maxIndex
			// stays -1 and index stays 0.
			ILineSegmentCursor cursor = path.GetLineSegments();
			while (cursor.Ok)
			{
				maxIndex++;
                  
				LineSegment segment = cursor.LineSegment;

				// calculate the length of this edge's segment
				double length = segment.Length();

				if (length <= maxLength)
				{
					cursor.Next();
					continue;
				}

				// get the maximum length of segment
				maxLength = length;
                  
				index = maxIndex;
				cursor.Next();
			}
                  
			// Each position maps to a segment (first, longest or last), a ratio along it (0, 0.5
			// or 1) and a seg code: 2 for bits 1 to 4, 1 for bits 8 to 32, and 0 for bits 64 to
			// 256. An unknown pos keeps seg 3 at the start of the first segment.
			sbyte seg = 3;
			int anchor1 = 0;
			double anchor0 = Zero;

			switch ((int) pos)
			{
				case 1:
				{
					seg = 2;
					anchor1 = 0;
					anchor0 = Zero;
					break;
				}
				case 2:
				{
					seg = 2;
					anchor1 = index;
					anchor0 = Half;
					break;
				}
				case 4:
				{
					seg = 2;
					anchor1 = maxIndex;
					anchor0 = One;
					break;
				}
				case 8:
				{
					seg = 1;
					anchor1 = 0;
					anchor0 = Zero;
					break;
				}
				case 16:
				{
					seg = 1;
					anchor1 = index;
					anchor0 = Half;
					break;
				}
				case 32:
				{
					seg = 1;
					anchor1 = maxIndex;
					anchor0 = One;
					break;
				}
				case 64:
				{
					seg = 0;
					anchor1 = 0;
					anchor0 = Zero;
					break;
				}
				case 128:
				{
					seg = 0;
					anchor1 = index;
					anchor0 = Half;
					break;
				}
				case 256:
				{
					seg = 0;
					anchor1 = maxIndex;
					anchor0 = One;
					break;
				}
				default: break;
			}

			LineSegment ls = path.GetLineSegment(anchor1);
			OrientedRectangle labelBox = new OrientedRectangle(new Point2D(0, 0), labelSize);
			RectangleD box = labelBox.BoundingBox;

			// With no segment, the inner model is skipped. The label is centered at the source
			// node's X plus half the label width and its Y minus half the label height.
			if (ls == null)
			{
				labelBox.SetCenter(sourceNode.X + ((Dimension2D) box).WidthValue * 0.5d, sourceNode.Y - ((Dimension2D) box).HeightValue * 0.5d);
				return labelBox;
			}

			Point2D p = ls.FirstEndPoint;
			Point2D q = ls.SecondEndPoint;

			double dx = q.X - p.X;
			double dy = q.Y - p.Y;

			// A zero-length segment gives no direction. Instead the code uses the difference
			// between the two node centers, each shifted by the edge's source or target point.
			if (dx == 0 && dy == 0)
			{
				dx = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.XValue - (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.XValue);
				dy = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.YValue - (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.YValue);

				// When those points coincide as well, a tiny x keeps the direction passed on from
				// being the zero vector.
				if (dx == 0 && dy == 0)
				{
					dx = 1e-6;
				}
			}

			// The inner model's offset is normalized and scaled by ScaleFactor before it becomes
			// part of the candidate parameter.
			mbrlotg obox = this.edgeLabelModel.GetLabelOffset(dx, dy, box.Width, box.Height, (EdgeAnchor) seg);

			// apply offset
			obox.Normalize();
			obox.Scale(this.scale);
                  
			// calculate the label model parameter of this candidate ...
                  
			EdgeLabelModel.EdgeLabelParameter candidate = new EdgeLabelModel.EdgeLabelParameter(anchor1, anchor0, obox, seg, anchor0);

			// ... and query it
			return this.edgeLabelModel.CalculateLabelBox(labelSize, edgeLayout, sourceNode, targetNode, candidate);
		}
	}
}
