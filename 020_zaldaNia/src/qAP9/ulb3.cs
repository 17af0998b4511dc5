namespace qAP9
{
	using System;
	using System.Text;
	using zaldaNia.Algorithms;
	
	
	/// <summary>	
	/// Describes one labelled segment of an edge. Such a segment is bounded by a source and a target point,
	/// and may be split into several internal segments around the label.
	/// </summary>
	public class ulb3
	{
		
		/// <summary>	
		/// Same source and target segment, the points coincide. </summary>
		private const sbyte SameSegmentSingular = 0;

		/// <summary>	
		/// Same source and target segment, broken at both ends. </summary>
		private const sbyte SameSegmentBreakBoth = 1;

		/// <summary>	
		/// Different, non-adjacent source and target segments. </summary>
		private const sbyte NonAdjacentSegments = 2;

		/// <summary>	
		/// Adjacent source and target segments. </summary>
		private const sbyte AdjacentSegments = 3;

		/// <summary>	
		/// Source or target segment is missing. </summary>
		private const sbyte MissingSegment = 4;

		/// <summary>	
		/// The item this label belongs to; an edge in this case. </summary>
		private readonly System.Object owner;
		
		/// <summary>	
		/// The edge info of this label </summary>
		private readonly zaldaNia.Algorithms.wlMu edgeInfo;
		
		/// <summary>	
		/// The source point </summary>
		private zaldaNia.Algorithms.QlMh sourcePoint;
		
		/// <summary>	
		/// The target point </summary>
		private zaldaNia.Algorithms.QlMh targetPoint;
		
		/// <summary>	
		/// Get the source edge segment, may be null. </summary>
		private readonly zaldaNia.Algorithms.hqSe sourceSegment;
		
		/// <summary>	
		/// Get the target edge segment, may be null. </summary>
		private readonly zaldaNia.Algorithms.hqSe targetSegment;
		
		
		/// <summary>	
		/// Specifies the segment to use for the anchor of this label </summary>
		private int anchorSegmentNumber = 0;
		
		/// <summary>	
		/// Specifies the segment to use for this label </summary>
		private int labelSegmentNumber = 0;
		
		/// <summary>	
		/// The edge segments covered by this label. </summary>
		private zaldaNia.Algorithms.hqSe[] segments;
		
		/// <summary>	
		/// The number of additional cuts at the source and target segment of the edge. </summary>
		private int additionalCuts = 0;
		
		/// <summary>	
		/// The type of this segment label. </summary>
		private sbyte placementType = 0;
		
		/// <summary>	
		/// Cached local representation of this label. </summary>
		private EAJm localLabel;
		
		/// <summary>	
		/// The list of internal label segments represented by this label. </summary>
		private zaldaNia.Algorithms.sl2H[] internalSegments;

		/// <summary>	
		/// The source anchor. </summary>
		private Ul7q sourceAnchor;

		/// <summary>	
		/// The target anchor. </summary>
		private Ul7q targetAnchor;

		/// <summary>	
		/// The bounds spanned by the source and target anchors </summary>
		private EASO anchorBounds;
		
		internal bool xlbi = false;

		internal lqaY olbM;

		/// <summary>	
		/// Instantiates a new EdgeSegmentLabel object with all the required values. </summary>
		/// <param name="item"> This label's segmented edge </param>
		/// <param name="info"> The edge-related model info </param>
		/// <param name="start"> The starting point of the edge though the label </param>
		/// <param name="end"> The end point of the edge through the label </param>
		/// <param name="source"> The source edge segment, may be null </param>
		/// <param name="target"> The target edge segment, may be null </param>
		/// <param name="segmentNumber"> the segment number. </param>
		public ulb3(System.Object item, zaldaNia.Algorithms.wlMu info, zaldaNia.Algorithms.QlMh start, zaldaNia.Algorithms.QlMh end, zaldaNia.Algorithms.hqSe source, zaldaNia.Algorithms.hqSe target, int segmentNumber)
		{
			owner = item;
			edgeInfo = info;
			sourcePoint = start;
			targetPoint = end;
			sourceSegment = source;
			targetSegment = target;
			labelSegmentNumber = segmentNumber;
			DeterminePlacementType();
			anchorSegmentNumber = segmentNumber + NYqv();
		}
		
		/// <summary>	
		/// Returns the cached local representation of this label, creating it on first use. </summary>
		internal virtual EAJm JYq0()
		{
			if (localLabel == null)
			{
				localLabel = new EAJm(this);
			}
			return localLabel;
		}

		/// <summary>	
		/// Gets the segment offset value </summary>
		/// <returns> int </returns>
		public virtual int NYqv()
		{
			return additionalCuts;
		}
		
		/// <summary>	
		/// Updates the source and target points of this label from the given edge info. </summary>
		/// <param name="info"> </param>
		internal virtual void NYqB(ElbN info)
		{
			if (info.SjnK == owner)
			{
				if (sourcePoint != null)
				{
					double location = info.VYq8(labelSegmentNumber).NjDB;
					sourcePoint = new zaldaNia.Algorithms.QlMh(location, location, sourcePoint.NjDB, sourcePoint.CYV2);
				}
				if (targetPoint != null)
				{
					double location = info.VYq8(anchorSegmentNumber).NjDB;
					targetPoint = new zaldaNia.Algorithms.QlMh(location, location, targetPoint.NjDB, targetPoint.CYV2);
				}
			}
			else if (info.pYqn() == owner)
			{
				if (sourcePoint != null)
				{
					double location = info.VYq8(labelSegmentNumber).NjDB;
					sourcePoint = new zaldaNia.Algorithms.QlMh(location, location, sourcePoint.NjDB, sourcePoint.CYV2);
				}

				if (targetPoint != null)
				{
					double location = info.VYq8(anchorSegmentNumber).NjDB;
					targetPoint = new zaldaNia.Algorithms.QlMh(location, location, targetPoint.NjDB, targetPoint.CYV2);
				}
			}
			else
			{
				throw new Exception("edgeInfo does not match item!");
			}

			localLabel = new EAJm(this);
		}
		
		/// <summary>	
		/// Updates the source offset for this label, you should never need to use this </summary>
		/// <param name="offset"> </param>
		internal virtual void GYqE(vliw offset)
		{
			if (sourcePoint == null)
			{
				return;
			}
			sourcePoint = new zaldaNia.Algorithms.QlMh(offset, sourcePoint.NjDB, sourcePoint.CYV2);
			localLabel = new EAJm(this);
		}

		/// <summary>	
		/// Updates the target offset for this label, you should never need to use this </summary>
		/// <param name="offset"> </param>
		internal virtual void tYqe(vliw offset)
		{
			if (targetPoint == null)
			{
				return;
			}
			targetPoint = new zaldaNia.Algorithms.QlMh(offset, targetPoint.NjDB, targetPoint.CYV2);
			localLabel = new EAJm(this);

		}

		/// <summary>
		/// Creates and returns an array that contains the source edge segment, the center segment if any, and the
		/// target edge segment.
		/// </summary>
		private zaldaNia.Algorithms.hqSe[] ComputeSegments()
		{
			if (sourceSegment != null)
			{
				if (targetSegment != null)
				{
					if (sourceSegment == targetSegment)
					{
						if (additionalCuts == 0)
						{
							return new zaldaNia.Algorithms.hqSe[] {sourceSegment};
						}
						hqSe center = a(sourcePoint, targetPoint, sourceSegment);
						return new zaldaNia.Algorithms.hqSe[] {sourceSegment, center, targetSegment};
					}
					else // if source != target
					{
						if (sourceSegment.HqSk == targetSegment)
						{
							hqSe middle = a(sourcePoint, targetPoint, sourceSegment);
							return new zaldaNia.Algorithms.hqSe[] {sourceSegment, middle, targetSegment};
						}
						return new zaldaNia.Algorithms.hqSe[] {sourceSegment, targetSegment};
					}
				}
				else // target == null
				{
					return new zaldaNia.Algorithms.hqSe[] {sourceSegment};
				}
			}
			else
			{
				if (targetSegment != null)
				{
					return new zaldaNia.Algorithms.hqSe[] {targetSegment};
				}
				return new zaldaNia.Algorithms.hqSe[] {sourceSegment};
			}
		}

		/// <summary>	
		/// Determines the type of cut we will perform to insert this label into the edge. </summary>
		private void DeterminePlacementType()
		{
			// determine the type of label we should use.
			if (sourceSegment != null)
			{
				if (targetSegment != null)
				{
					if (sourceSegment == targetSegment)
					{
						if (targetPoint.wYlE.jYl9(sourcePoint.wYlE, 0d))
						{
							additionalCuts = 0;
							placementType = SameSegmentSingular;
						} // we'll use the singular case
						else
						{
							additionalCuts = 2;
							placementType = SameSegmentBreakBoth; // break at both segments
						}
					}
					else if (sourceSegment.HqSk == targetSegment)
					{
						additionalCuts = 2;
						placementType = AdjacentSegments;
					} // need to split the adjacent segment by two
					else
					{
						additionalCuts = 1;
						placementType = NonAdjacentSegments;
					} // if we are only left with one non-adjacent edge, we split that
				}
				else
				{
					additionalCuts = 0;
					placementType = MissingSegment;
				}
			}
			else
			{
				additionalCuts = 0;
				placementType = MissingSegment;
			}
		}
		
		/// <summary>	
		/// Returns the segments of this label concatenated into a string. </summary>
		public override string ToString()
		{
			if (segments == null)
			{
				segments = ComputeSegments();
			}
			var buf = new StringBuilder();
			for (int i = 0; i < segments.Length; i++)
			{
				buf.Append(segments[i]);
			}
			return buf.ToString();
		}

		/// <summary>	
		/// Returns the segments of this label, computing them on first use. </summary>
		internal virtual hqSe[] sYq2()
		{
			if (segments == null)
			{
				segments = ComputeSegments();
			}
			return segments;
		}

		/// <summary>	
		/// Gets the label placement type used by this instance. </summary>
		public virtual Olie Wjg7
		{
			get
			{
				return (Olie) placementType;
			}
		}

		/// <summary>	
		/// Gets the segment number of where we want to put the label. </summary>
		/// <value> Segment number starting at zero. </value>
		public virtual int KYqi()
		{
			return labelSegmentNumber;
		}


		/// <summary>	
		/// Sets the segment number of where we want to put the label.
		/// </summary>
		/// <param name="segmentNumber"> the segment number to use for the label. </param>
		/// <exception cref="System.ArgumentException"> if the segment number is negative. </exception>
		public virtual void RYqM(int segmentNumber)
		{
			if (segmentNumber < 0)
			{
				throw new System.ArgumentException("Segment number should be non-negative: " + segmentNumber);
			}
			
			this.labelSegmentNumber = segmentNumber;
		}
		

		/// <summary>	
		/// Gets the segment number of where we want to put the anchor of the label. </summary>
		/// <value> Segment number starting at zero. </value>
		public virtual int LYq7()
		{
			return anchorSegmentNumber;
		}

		/// <summary>	
		/// Sets the segment number of where we want to put the anchor of this label.
		/// </summary>
		/// <param name="anchorSegment"> the segment number of the anchor </param>
		/// <exception cref="System.ArgumentException"> if the segment number is negative. </exception>
		public virtual void RYqk(int anchorSegment)
		{
			if (anchorSegment < 0)
			{
				throw new System.ArgumentException("Segment number should be non-negative: " + anchorSegment);
			}

			this.anchorSegmentNumber = anchorSegment;
		}

		/// <summary>	
		/// Gets the source anchor.
		/// </summary>
		public virtual Ul7q IYqd()
		{
			return sourceAnchor;
		}

		/// <summary>	
		/// Sets the source anchor, you should never need to use this. </summary>
		/// <param name="anchor"> the point to set the source anchor </param>
		public virtual void dYqx(Ul7q anchor)
		{
			sourceAnchor = anchor;
			sourcePoint = new zaldaNia.Algorithms.QlMh(anchor.hYhw(), sourcePoint.NjDB, sourcePoint.CYV2);
			anchorBounds = null;
		}

		/// <summary>	
		/// Gets the target anchor.
		/// </summary>
		public virtual Ul7q yYq5()
		{
			return targetAnchor;
		}

		/// <summary>	
		/// Sets the target anchor, note that you should never need to use this. </summary>
		/// <param name="anchor"> the point to set the target anchor </param>
		public virtual void JYqo(Ul7q anchor)
		{
			targetAnchor = anchor;
			targetPoint = new zaldaNia.Algorithms.QlMh(anchor.hYhw(), targetPoint.NjDB, targetPoint.CYV2);
			anchorBounds = null;
		}

		/// <summary>	
		/// Calculates a bounds from the source and target anchors we currently know about. </summary>
		internal virtual EASO vYqW()
		{
			if (anchorBounds == null)
			{
				if (sourceAnchor != null || targetAnchor != null)
				{
					anchorBounds = new EASO(sourceAnchor, targetAnchor);
				}
			}
			return anchorBounds;
		}

		/// <summary>	
		/// Gets the item for which this label has been constructed. </summary>
		public virtual object Item
		{
			get
			{
				return owner;
			}
		}
		

		/// <summary>	
		/// Returns an back reference to the edge info, this does not make a copy. </summary>
		public virtual zaldaNia.Algorithms.wlMu HYAt
		{
			get
			{
				return edgeInfo;
			}
		}

		/// <summary>	
		/// Gets the actual source point. </summary>
		public virtual zaldaNia.Algorithms.QlMh PYA8()
		{
			return sourcePoint;
		}

		/// <summary>	
		/// Gets the actual target point. </summary>
		public virtual zaldaNia.Algorithms.QlMh vYqJ()
		{
			return targetPoint;
		}

		/// <summary>	
		/// Returns the source segment. Note that this may be null. </summary>
		public virtual zaldaNia.Algorithms.hqSe VYAw()
		{
			return sourceSegment;
		}

		/// <summary>	
		/// Returns the target segment. Note that this may be null. </summary>
		public virtual zaldaNia.Algorithms.hqSe WYqC()
		{
			return targetSegment;
		}
		
		/// <summary>	
		/// Returns the internal edge segments around which the label would be placed. </summary>
		public virtual   sl2H[] OYqt()
		{
			if (internalSegments == null)
			{
				internalSegments = this.ComputeInternalSegments();
			}
			return internalSegments;
		}

		/// <summary>	
		/// Computes the internal split points for this label. </summary>
		private   sl2H[] ComputeInternalSegments()
		{
			int segmentCounter = labelSegmentNumber;
			if (placementType == MissingSegment)
			{
				RYqk(segmentCounter);
				return new sl2H[0];
			}

			sl2H[] segs;
			if (sourcePoint.CYV2 != targetPoint.CYV2)
			{
				segs = new sl2H[2];
				var offset = vliw.LliS(targetPoint.wYlE, sourcePoint.NjDB);
				var location = new vliw(sourcePoint.NjDB, targetPoint.wYlE.CYlU(sourcePoint.NjDB));
				var segment1 = new sl2H(owner, segmentCounter, sourceSegment, sourcePoint.wYlE, location, offset, edgeInfo);
				segs[0] = segment1;
				segmentCounter++;

				offset = vliw.LliS(sourcePoint.wYlE, targetPoint.NjDB);
				location = new vliw(targetPoint.NjDB, sourcePoint.wYlE.CYlU(targetPoint.NjDB));
				sl2H segment2 = new sl2H(owner, segmentCounter, targetSegment, targetPoint.wYlE, location, offset, edgeInfo);
				segs[1] = segment2;
			}
			else
			{
				var width = vliw.xliy(sourcePoint.wYlE, targetPoint.wYlE);
				var loc = (sourceSegment.Vertical) ? new vliw(edgeInfo.ojsB(), edgeInfo.sjsb()) : new vliw(edgeInfo.Ajs6(), edgeInfo.rjse());

				var labelLocation = loc;
				var invLabelLocation = vliw.Dli4(sourcePoint.wYlE, targetPoint.wYlE);
				if (placementType == AdjacentSegments || placementType == SameSegmentBreakBoth)
				{
					segs = new sl2H[3];
					var segment1 = new sl2H(owner, segmentCounter, sourceSegment, sourcePoint.wYlE, new vliw(sourcePoint.NjDB, sourcePoint.NjDB),
						labelLocation, edgeInfo);
					segs[0] = segment1;
					segmentCounter++;

					var center = a(sourcePoint, targetPoint, sourceSegment);
					var segment2 = new sl2H(owner, segmentCounter, center, labelLocation, invLabelLocation, width, edgeInfo);
					segs[1] = segment2;
					segmentCounter++;

					var segment3 = new sl2H(owner, segmentCounter, targetSegment, targetPoint.wYlE, new vliw(targetPoint.NjDB, targetPoint.NjDB),
						labelLocation, edgeInfo);
					segs[2] = segment3;
				}
				else
				{
					segs = new sl2H[] {new sl2H(owner, segmentCounter, sourceSegment, targetPoint.wYlE, labelLocation, labelLocation, edgeInfo)};
				}
			}

			RYqk(segmentCounter);
			return segs;
		}

		internal static hqSe a(zaldaNia.Algorithms.QlMh source, zaldaNia.Algorithms.QlMh target, zaldaNia.Algorithms.hqSe segment)
		{
			if (!SourceBeforeTarget(source, segment, target))
			{
				return segment.UqSi;
			}

			return segment.iqSN;
		}

		private static bool SourceBeforeTarget(zaldaNia.Algorithms.QlMh source, zaldaNia.Algorithms.hqSe segment, zaldaNia.Algorithms.QlMh target)
		{
			var x1 = source.wYlE.NYl1;
			var x2 = target.wYlE.NYl1;
			if (hqSe.nqSg == segment)
			{
				return x1 <= x2;
			}

			if (hqSe.Left == segment)
			{
				return x1 <= x2;
			}

			return x1 > x2;
		}
	}
}
