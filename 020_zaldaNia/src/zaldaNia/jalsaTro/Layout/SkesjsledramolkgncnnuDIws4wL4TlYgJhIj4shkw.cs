using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// An edge label model that positions edge labels at one of a fixed set of positions,
    /// that is, near the source node, in the middle of the edge or near the target node,
    /// each either on the edge or on one of its sides.
    /// </summary>
    public class DiscreteEdgeLabelModel : IEdgeLabelModel
  {
    private const double NodeMargin = 5d;
    private const sbyte SideAbove = 0;
    private const sbyte SideBelow = 1;
    private const sbyte SideLeft = 2;
    private const sbyte SideRight = 3;
    private const double Epsilon = 0.0001;

    private int candidateMask;
    private double labelDistance = 2d;
    private double positionAngle;
    private bool rotationEnabled = true;
    private bool flippingEnabled;
    private bool relativeSegmentLayoutEnabled;

    /// <summary>
    /// Constructs a new instance of this model.
    /// </summary>
    public DiscreteEdgeLabelModel() : this(PortSpot.SixPos)
    {
    }
    
    /// <summary>
    /// Constructs a new instance of this model.
    /// </summary>
    /// <param name="candidateMask">candidate mask defined by <see cref="PortSpot"/>
    /// value that describes where to put each label</param>
    public DiscreteEdgeLabelModel(PortSpot candidateMask)
    {
      this.candidateMask = (int) candidateMask;
    }
    
    /// <summary>
    /// Gets the candidate mask that describes which candidate positions
    /// are valid for the edge labels.
    /// </summary>
    public virtual PortSpot CandidateMask
    {
      get
      {
        return (PortSpot) candidateMask;
      }
    }

    /// <summary>
    /// Specifies whether the side of a label is chosen relative to the direction of the segment
    /// instead of its absolute orientation.
    /// </summary>
    public virtual bool PositionRelativeToSegment
    {
      get
      {
        return relativeSegmentLayoutEnabled;
      }
      set 
      {
        this.relativeSegmentLayoutEnabled = value;
      }
    }

    /// <summary>
    /// Specifies whether the labels are rotated according to the direction of the
    /// edge segment they are placed at.
    /// </summary>
    public virtual bool AutoRotationEnabled 
    {
      get {return rotationEnabled;}
      set {rotationEnabled = value;}
    }

    /// <summary>
    /// Sets a value indicating whether label shouldn't be upside down.
    /// </summary>
    public virtual bool AutoFlipping 
    {
      get {return flippingEnabled;}
      set {flippingEnabled = value;}
    }

    /// <summary>
    /// Specifies the angle by which the label's box is rotated.
    /// </summary>
    public virtual double PositionAngle
    {
      get
      {
        return positionAngle;
      }
      set
      {
        this.positionAngle = value;
      }
    }

    /// <summary>
    /// Specifies the gap between the label and the edge. By default, this value is set to 2.
    /// Negative values are replaced by their absolute value.
    /// </summary>
    public virtual double Distance 
    {
      get {return labelDistance;}
      set 
      {
        labelDistance = Math.Abs(value);
      }
    }

    /// <summary>
    /// Gets a parameter for <see cref="CalculateLabelBox"/>
    /// to use with an <see cref="ILabelLayout"/>.
    /// </summary>
    /// <value>A valid model parameter.</value>
    public virtual Object DefaultParameter
    {
      get 
      {
        // Preference order is Center, Scenter, Tail, Stail. When the mask contains none of them,
        // Center is still returned, so the default may not be a candidate of this model.
        if ((candidateMask & (int) PortPlacement.Center) != 0)
        {
          return new PositionParameter((int) PortPlacement.Center);
        } 
        if ((candidateMask & (int) PortPlacement.Scenter) != 0) 
        {
          return new PositionParameter((int) PortPlacement.Scenter);
        }
        if ((candidateMask & (int) PortPlacement.Tail) != 0)
        {
          return new PositionParameter((int) PortPlacement.Tail);
        }
        if ((candidateMask & (int) PortPlacement.Stail) != 0) 
        {
          return new PositionParameter((int) PortPlacement.Stail);
        }
        return new PositionParameter((int) PortPlacement.Center);
      }
    }


    /// <summary>
    /// The order here is the order of the placements built by CreatePlacements, and it holds all
    /// nine positions the model supports.
    /// </summary>
    private Object[] Parameters()
    {
      ObjectList pl = new ObjectList();
      pl.Add(new PositionParameter((int) PortPlacement.Shead));
      pl.Add(new PositionParameter((int) PortPlacement.Head));
      pl.Add(new PositionParameter((int) PortPlacement.Thead));
      pl.Add(new PositionParameter((int) PortPlacement.Stail));
      pl.Add(new PositionParameter((int) PortPlacement.Tail));
      pl.Add(new PositionParameter((int) PortPlacement.Ttail));
      pl.Add(new PositionParameter((int) PortPlacement.Scenter));
      pl.Add(new PositionParameter((int) PortPlacement.Center));
      pl.Add(new PositionParameter((int) PortPlacement.Tcenter));
      return pl.ToArray();
    }

      
    /// <summary>
    /// Returns the model parameter whose candidate box lies closest to the given label bounds.
    /// </summary>
    /// <param name="labelBounds">The bounds of the label.</param>
    /// <param name="edgeLayout">The layout of the edge.</param>
    /// <param name="sourceNode">The source node of the edge.</param>
    /// <param name="targetNode">The target node of the edge.</param>
    /// <returns>
    /// A parameter that places the labels at various positions relative to its owner.
    /// </returns>
    /// <exception cref="ArgumentException">The label bounds are invalid.</exception>
    public virtual Object GetParameter(OrientedRectangle labelBounds,
                                               dlnsbikeset edgeLayout,
                                               INodeLayout sourceNode,
                                               INodeLayout targetNode)
    {
      // Bounds rejected by this check cannot be matched against candidates, so they fail with
      // ArgumentException instead of returning a parameter.
      if (tfbdsorste.a(labelBounds))
        throw new ArgumentException("Invalid label bounds: " + labelBounds);
      PlacementLabel label = new PlacementLabel();
      label.OrientedBox = labelBounds;
      DoublyLinkedList candidates = CreatePlacements(label, edgeLayout, sourceNode, targetNode);
      // An empty candidate mask yields no placements; the default parameter keeps the return value
      // usable.
      if (candidates.Empty) return DefaultParameter;
	  // The candidate whose box lies closest to the center of the given bounds wins; its user data
	  // is the model parameter it was built from.
	  return CandidateSelector.a(candidates, labelBounds.Center).UserData;
    }

    /// <summary>
    /// Wraps <c>position</c> into object suitable as parameter of 
    /// <see cref="CalculateLabelBox"/> method.
    /// </summary>
    /// <param name="position">Position of a label on an edge.</param>
    /// <returns>Object that represents passed position and may be used as 
    /// parameter of <see cref="CalculateLabelBox"/> method.</returns>
    /// <exception cref="ArgumentException">Passed position is not valid.</exception>
    public static Object CreateParameter(int position)
    {
      // Only the nine positions of this model are accepted; any other value, including a
      // combination of flags, throws.
      switch (position) 
      {
        case (int) PortPlacement.Shead:
        case (int) PortPlacement.Head:
        case (int) PortPlacement.Thead:
        case (int) PortPlacement.Stail:
        case (int) PortPlacement.Tail:
        case (int) PortPlacement.Ttail:
        case (int) PortPlacement.Scenter:
        case (int) PortPlacement.Center:
        case (int) PortPlacement.Tcenter:
          return new PositionParameter(position);
      }
      throw new ArgumentException("Invalid position: " + position);
    }
    
    /// <summary>
    /// Gets position ID that was encapsulated in given parameter.
    /// </summary>
    /// <param name="parameter">A model parameter, for example, generated by 
    /// <see cref="CreateParameter"/> method.</param>
    /// <returns>
    /// Position ID that was passed to <see cref="CreateParameter"/> method
    /// while creating given <c>parameter</c>.
    /// </returns>
    /// <exception cref="ArgumentException">
    /// Passed <c>parameter</c> was not created by <see cref="CreateParameter"/> method.
    /// </exception>
    public static int GetPosition(Object parameter)
    {
      try
      {
        // A null parameter casts without error and then fails on the call, so only a wrong type is
        // turned into ArgumentException.
        return ((PositionParameter) parameter).GetFlag();
      }
      catch (InvalidCastException)
      {
        throw new ArgumentException("Invalid model parameter type.");
      }
    }
  
    /// <summary>
    /// Calculates whether a given parameter is possible in this model.
    /// </summary>
    /// <param name="parameter">
    /// A parameter that describes the way that the labels are placed.
    /// </param>
    /// <returns><c>true</c> if the parameter is possible; <c>false</c> otherwise.</returns>
    public virtual bool IsCandidate(Object parameter)
    {
      if (parameter is PositionParameter)
      {
        int position = ((PositionParameter) parameter).GetFlag();
        // The position is a single flag, so it is a candidate when its bit is set in the mask.
        return (((int) CandidateMask & position) != 0);
      }
      return false;
    }

    /// <summary>
    /// Calculates the bounds of a label in the current model.
    /// </summary>
    /// <param name="labelSize">The preferred size of the label.</param>
    /// <param name="edgeLayout">The layout of the edge.</param>
    /// <param name="sourceNode">The source node of the edge.</param>
    /// <param name="targetNode">The target node of the edge.</param>
    /// <param name="param">A parameter that describes the way that the labels are placed.</param>
    /// <returns>The calculated box for the label.</returns>
    public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize,
                                                               dlnsbikeset edgeLayout,
                                                               INodeLayout sourceNode,
                                                               INodeLayout targetNode,
                                                               Object param)
    {
      PositionParameter posModelParameter;
      // An unknown or null parameter falls back to the default instead of failing.
      if (param is PositionParameter)
      {
        posModelParameter = (PositionParameter)param;
      }
      else
      {
        posModelParameter = (PositionParameter)DefaultParameter;
      }
      PortPlacement position = (PortPlacement) posModelParameter.Flag;
      return ComputeLabelBox(labelSize, edgeLayout, sourceNode, targetNode, position);
    }

    /// <summary>
    /// Returns layout candidates for specified label using the parameters in this model.
    /// </summary>
    /// <param name="label">The label for which to find candidate layouts.</param>
    /// <param name="edgeLayout">The layout of the edge.</param>
    /// <param name="sourceNode">The source node of the edge.</param>
    /// <param name="targetNode">The target node of the edge.</param>
    /// <returns>Possible positions of label</returns>
    public virtual DoublyLinkedList CreatePlacements(ILabelLayout label, 
      dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
    {
      DoublyLinkedList list = new DoublyLinkedList();
      Object[] modelParameters = Parameters();
      for (int i = 0; i < modelParameters.Length; i++)
      {
        int signedPosition = ((PositionParameter) modelParameters[i]).Flag;
        // Positions whose bit is not in the mask are skipped, so the list can be empty.
        if ((candidateMask & signedPosition) == 0) continue;
        bool isCentered = signedPosition == (int) PortPlacement.Center
                          || signedPosition == (int) PortPlacement.Scenter
                          || signedPosition == (int) PortPlacement.Tcenter;
        Dimension2D size = label.OrientedBox.Size;
        OrientedRectangle layout = 
          ComputeLabelBox(size, edgeLayout, sourceNode, targetNode, (PortPlacement) signedPosition);
        list.Add(new PlacedLabelWithOwner(layout, modelParameters[i], label, isCentered));
      }
      return list;
    }

    /// <summary>
    /// Calculates the box of the label in the current model.
    /// </summary>
    /// <param name="labelSize">The size of the label.</param>
    /// <param name="edgeLayout">The layout of the edge.</param>
    /// <param name="sourceNode">The source node of the edge.</param>
    /// <param name="targetNode">The target node of the edge.</param>
    /// <param name="pos">Position of label relative to edge.</param>
    /// <returns>The calculated box for the label.</returns>
    protected virtual OrientedRectangle ComputeLabelBox(Dimension2D labelSize,
                                                               dlnsbikeset edgeLayout,
                                                               INodeLayout sourceNode,
                                                               INodeLayout targetNode,
                                                               PortPlacement pos)
    {
      OrientedRectangle result = new OrientedRectangle(new Point2D(0, 0), labelSize);
      // The starting angle only holds when rotation is off or when the early returns below are
      // taken; with rotation on it is replaced once a segment is known.
      result.neaif = Math.PI*2 - positionAngle;
      Point2D[] bends = 
        tfbdsorste.cdrerckjfblctibgor(edgeLayout, sourceNode, targetNode, 0).ToArray();
      // With fewer than two points there is no segment. The label is then centered half its
      // bounding size to the right of and above the source node's corner, so its lower left corner
      // touches that point.
      if (bends.Length < 2)
      {
        RectangleD dimensions = result.BoundingBox;
        result.SetCenter(sourceNode.X + dimensions.WidthValue * 0.5, 
                         sourceNode.Y - dimensions.HeightValue * 0.5);
        if(AutoFlipping) 
          tfbdsorste.FlipRectUp(result);
        return result;
      }
      // A path of two nearly equal points is too short to give a direction, so the label is
      // centered on the point.
      if (bends.Length == 2 && Point2D.Distance(bends[0], bends[1]) < Epsilon)
      {
        result.SetCenter(bends[0].XValue, bends[0].YValue);
        if(AutoFlipping) 
          tfbdsorste.FlipRectUp(result);
        return result;
      }

      double totalLength = 0;
      for (int i = 0; i < bends.Length - 1; i++) {
        totalLength += Point2D.Distance(bends[i], bends[i + 1]);
      }
      // This finds the segment holding the middle of the path by length. With lengths 10, 30 and
      // 20 the half is 30, and the sum first exceeds 30 at the second segment, so index 1 is
      // chosen. If rounding keeps every sum at or below the half, the index stays 0.
      double halfTotalLength = totalLength / 2;
      totalLength = 0;
      int middleIndex = 0;
      for (int i = 0; i < bends.Length - 1; i++) {
        totalLength += Point2D.Distance(bends[i], bends[i + 1]);
        if (totalLength > halfTotalLength) {
          middleIndex = i;
          break;
        }
      }

      // Source positions keep index 0, the first segment. Middle positions use the segment holding
      // the path's middle, and target positions use the last segment.
      int segIndex = 0;
      if (pos == PortPlacement.Head || pos == PortPlacement.Center || pos == PortPlacement.Tail)
      {
        segIndex = middleIndex;
      }
      else if (pos == PortPlacement.Thead || pos == PortPlacement.Tcenter || pos == PortPlacement.Ttail)
      {
        segIndex = bends.Length - 2;
      }
      Point2D lineStart = bends[segIndex];
      Point2D lineEnd = bends[segIndex + 1];

      // A zero-length segment has no direction. It is lengthened by Epsilon along the line from
      // the target's center plus port offset to the source's center plus port offset, or along +x
      // when those points coincide, so the angle and the sides below stay defined.
      if (lineStart.Equals(lineEnd))
      {
        double distX = sourceNode.X + sourceNode.Width*0.5 + edgeLayout.SourcePoint.XValue - 
                       (targetNode.X + targetNode.Width*0.5 + edgeLayout.TargetPoint.XValue);
        double distY = sourceNode.Y + sourceNode.Height*0.5 + edgeLayout.SourcePoint.YValue - 
                       (targetNode.Y + targetNode.Height*0.5 + edgeLayout.TargetPoint.YValue);
        if (distX == 0 && distY == 0) 
        {
          lineEnd = new Point2D(lineStart.XValue + Epsilon, lineStart.YValue);
        } 
        else 
        {
          double distDist = Math.Sqrt(distX*distX + distY*distY);
          lineEnd = new Point2D(lineStart.XValue + Epsilon*distX/distDist, lineStart.YValue + Epsilon*distY/distDist);
        }
      }

      if (rotationEnabled) 
      {
        // The label turns with the segment direction, minus the fixed position angle, and
        // NormalizeAngle keeps the result in [0, 2π].
        double angle = mbrlotg.neaif(new mbrlotg(lineEnd, lineStart), new mbrlotg(1, 0)) - positionAngle;
        result.neaif = NormalizeAngle(angle);
      }

      LineSegment segment = new LineSegment(lineStart, lineEnd);
      if (pos == PortPlacement.Shead || pos == PortPlacement.Scenter || pos == PortPlacement.Stail)
      {
        //position on the edge segment connected to the source node
        if (IsNear(sourceNode, lineStart, NodeMargin))
        {
          // The last argument is true only when the first segment is also the middle one. In that
          // case FindAnchor may pull the label back to the segment center.
          PlaceNearSource(result, segment, sourceNode, (int) pos, segIndex == middleIndex);
        }
        else
        {
          PlaceAtAnchor(result, segment, lineStart, (int) pos);
        }
      }
      else if (pos == PortPlacement.Thead || pos == PortPlacement.Tcenter || pos == PortPlacement.Ttail)
      {
        //position on the edge segment connected to the target node
        if (IsNear(targetNode, lineEnd, NodeMargin))
        {
          PlaceNearTarget(result, segment, targetNode, (int) pos, segIndex == middleIndex);
        }
        else
        {
          PlaceAtAnchor(result, segment, lineEnd, (int) pos);
        }
      }
      else
      {
        Point2D segmentCenter = new Point2D((lineStart.XValue + lineEnd.XValue) / 2, (lineStart.YValue + lineEnd.YValue) / 2);
        PlaceAtAnchor(result, segment, segmentCenter, (int) pos);
      }
      // Flipping runs after placement and changes only the box, not where it sits.
      if (AutoFlipping) 
        tfbdsorste.FlipRectUp(result);
      return result;
    }

    private static bool IsNear(INodeLayout node, Point2D point, double distance)
    {
      return ((node.X - distance < point.XValue) &&
                 (node.X + node.Width + distance > point.XValue) && 
                 (node.Y - distance < point.YValue) && 
                 (node.Y + node.Height + distance > point.YValue));
    }

    private static double NormalizeAngle(double angle)
    {
      // This adds 2π only once, so angles below -2π stay negative.
      if (angle < 0) {angle = angle + 2*Math.PI;}
      while (angle > 2*Math.PI) {angle = angle - 2*Math.PI;}
      return angle;
    }

    /// <summary>
    /// Computes to which of the four (above, below, left, right) sides the given
    /// segment leaves its node.
    /// </summary>
    private static sbyte GetSide(LineSegment segment)
    {
      // The angle is measured against the x axis, and π/4 sectors map it to one of four sides.
      // Angles in [π/4, 3π/4) give Above, [3π/4, 5π/4) give Left, [5π/4, 7π/4) give Below, and all
      // others give Right.
      double angle = mbrlotg.neaif(segment.dmadorsqn(), DEFAULT_ORIENTATION_VECTOR);
      if (angle>=Math.PI/4 && angle< 3*Math.PI/4) 
      {
        return SideAbove;
      }
      if (angle>=3*Math.PI/4 && angle<5*Math.PI/4) 
      {
        return SideLeft;
      }
      if (angle>=5*Math.PI/4 && angle<7*Math.PI/4) 
      {
        return SideBelow;
      }
      return SideRight;
    }

    /// <summary>
    /// Computes the side to try if the label placed at the side given by
    /// <see cref="GetSide"/> does not fit.
    /// </summary>
    private static sbyte GetAlternativeSide(LineSegment segment) 
    {
      double angle = mbrlotg.neaif(segment.dmadorsqn(), DEFAULT_ORIENTATION_VECTOR);
      if (angle >= Math.PI / 4 && angle < Math.PI * 3 / 4) 
      {
        return angle <= Math.PI / 2 ? SideRight : SideLeft;
      } 
      if (angle >= Math.PI * 3 / 4 && angle < Math.PI * 5 / 4) 
      {
        return angle <= Math.PI ? SideAbove : SideBelow;
      }
      if (angle >= Math.PI * 5 / 4 && angle < Math.PI * 7 / 4) 
      {
        return angle <= Math.PI * 3 / 2 ? SideLeft : SideRight;
      }
      // The Right sector wraps through 0, so angles above 7π/4 give Below and those below π/4 give
      // Above.
      return angle <= Math.PI ? SideAbove : SideBelow;
    }

    /// <summary>
    /// Places a label at the given anchor of the segment. Labels on the edge are centered
    /// at the anchor, all others are moved to one side of the segment, keeping the
    /// label distance between the label and the segment.
    /// </summary>
    private void PlaceAtAnchor(OrientedRectangle label, LineSegment alongSeg, Point2D anchor, int pos) 
    {
      // Positions on the edge are centered at the anchor with no offset.
      if (pos == (int) PortPlacement.Center || pos == (int) PortPlacement.Scenter || pos == (int) PortPlacement.Tcenter)
      {
        label.SetCenter(anchor.XValue, anchor.YValue);
        return;
      }
      bool isHead = pos == (int) PortPlacement.Shead || pos == (int) PortPlacement.Head || pos == (int) PortPlacement.Thead;
      bool isTail = pos == (int) PortPlacement.Stail || pos == (int) PortPlacement.Tail || pos == (int) PortPlacement.Ttail;
      // The offset is taken perpendicular to the segment. Which way it points depends on head
      // versus tail, and, in absolute mode, on which half-plane the normal faces, so that heads
      // and tails end up on opposite sides.
      mbrlotg alongVec = mbrlotg.Perpendicular(alongSeg.dmadorsqn());
      bool invert;
      if (this.relativeSegmentLayoutEnabled) 
      {
        invert = isTail;
      }
      else 
      {
        double angle = mbrlotg.neaif(DEFAULT_ORIENTATION_VECTOR, alongVec); 
        invert = angle >= Math.PI ? isTail : isHead;
      }
      if (invert)
      {
        alongVec = new mbrlotg(-alongVec.X, -alongVec.Y);
      }
      // The label is first pushed out far enough that no corner can touch the segment; the sum of
      // the width, the height and the gap is more than enough.
      alongVec.Scale(labelDistance + label.Width + label.Height);
      Point2D anchr = mbrlotg.Add(anchor, alongVec);
      label.SetCenter(anchr.XValue, anchr.YValue);
      Point2D[] corners = OrientedRectangle.GetCorners(label);
      double minT = double.MaxValue;
      for (int i = 0; i < corners.Length; i++) 
      {
        minT = Math.Min(minT, DistanceToLine(alongSeg, corners[i]));
      }
      // The label is then pulled back by the nearest corner's distance minus the gap. For a
      // nearest corner 30 away with a gap of 2, it moves 28 toward the line, leaving exactly the
      // gap.
      mbrlotg dVec = new mbrlotg(-alongVec.X, -alongVec.Y);
      dVec.Normalize();
      dVec.Scale(minT - labelDistance);
      anchr = mbrlotg.Add(anchr, dVec);
      label.SetCenter(anchr.XValue, anchr.YValue);
    }


    private void PlaceNearTarget(OrientedRectangle label, LineSegment alongSegIn, INodeLayout node, int pos, bool isMiddleSegment)
    {
      //Since the line is calculated from the target labeling is positioned
      //relative to the other end of the line, so we use it to walk toward the start
      this.PlaceNearNode(label, alongSegIn.SecondEndPoint, alongSegIn.FirstEndPoint, node, pos, false, isMiddleSegment);
    }

    private void PlaceNearSource(OrientedRectangle label, LineSegment alongSegIn, INodeLayout node, int pos, bool isMiddleSegment) 
    {
      this.PlaceNearNode(label, alongSegIn.FirstEndPoint, alongSegIn.SecondEndPoint, node, pos, true, isMiddleSegment);
    }

    private void PlaceNearNode(OrientedRectangle label, Point2D labelPosStart, Point2D labelPosEnd, INodeLayout node, int pos, bool sourceNodeIsStart, bool isMiddleSegment)
    {
      RectangleD nb = new RectangleD(node.X, node.Y, node.Width, node.Height);
      LineSegment useSeg = new LineSegment(labelPosStart, labelPosEnd);
      sbyte relLine = GetSide(useSeg);
      Point2D anchor = FindAnchor(relLine, useSeg, label, node, pos, sourceNodeIsStart, isMiddleSegment);
      label.Anchor = anchor;
      // A result between 2.5 and 6 counts as good enough, and then no other side is tried.
      double belowdist = OverlapMeasure.a(nb, label);
      RectangleD labelBounds = label.BoundingBox;
      bool doContinue = false;
      // Another side is tried only for diagonal segments, when the first fit is outside that range
      // and the far end of the segment lies beyond the node's extent on the chosen axis.
      if (Math.Abs(labelPosStart.XValue - labelPosEnd.XValue) > Epsilon
          && Math.Abs(labelPosStart.YValue - labelPosEnd.YValue) > Epsilon
          && (belowdist < 2.5 || belowdist > 6))
      {
        if (relLine == SideAbove || relLine == SideBelow)
        {
          doContinue = labelPosEnd.XValue < nb.X - NodeMargin - labelBounds.WidthValue * 0.5
                       || labelPosEnd.XValue > nb.X + nb.Width + NodeMargin + labelBounds.WidthValue * 0.5;
        }
        else if (relLine == SideLeft || relLine == SideRight)
        {
          doContinue = labelPosEnd.YValue < nb.Y - NodeMargin - labelBounds.HeightValue * 0.5
                       || labelPosEnd.YValue > nb.Y + nb.Height + NodeMargin + labelBounds.HeightValue * 0.5;
        }
      }
      if (doContinue) 
      {
        sbyte alternativeSide = GetAlternativeSide(useSeg);
        Point2D alternativeAnchor = FindAnchor(alternativeSide, useSeg, label, node, pos, sourceNodeIsStart, isMiddleSegment);
        label.Anchor = alternativeAnchor;
        double alternativeDist = OverlapMeasure.a(nb, label);
        // The label reverts to the first side when the other side measures below 2.5, or when it
        // measures higher than a first result that was already above 2.5.
        if (alternativeDist < 2.5 || (alternativeDist > belowdist && belowdist > 2.5))
        {
          label.Anchor = anchor;
        }
      }
    }

    private Point2D FindAnchor(sbyte relPos, LineSegment ln, OrientedRectangle label, INodeLayout node, 
      int pos, bool sourceNodeIsStart, bool isMiddleSegment) 
    {
      // All work is done on a copy, so the label passed in is changed only by the caller setting
      // the returned anchor.
      OrientedRectangle tmp = new OrientedRectangle(label);
      Point2D startLn = ln.FirstEndPoint;
      Point2D endLn = ln.SecondEndPoint;

      double relAngleUp = mbrlotg.neaif(ln.dmadorsqn(), DEFAULT_ORIENTATION_VECTOR);
      RectangleD tmpBounds = tmp.BoundingBox;
      bool isHead = pos == (int) PortPlacement.Shead || pos == (int) PortPlacement.Thead;
      bool isTail = pos == (int) PortPlacement.Stail || pos == (int) PortPlacement.Ttail;
      bool onEdge = pos == (int) PortPlacement.Scenter || pos == (int) PortPlacement.Tcenter;
      if (relPos == SideAbove)
      {
        bool mirrorLeft;
        if (relativeSegmentLayoutEnabled)
        {
          mirrorLeft = (sourceNodeIsStart && pos == (int)PortPlacement.Shead) ||
                       (!sourceNodeIsStart && pos == (int)PortPlacement.Thead);
        }
        else
        {
          mirrorLeft = isHead && relAngleUp <= Math.PI/2 || isTail && relAngleUp > Math.PI/2;
        }
        // The label starts just outside the node on the chosen side, but is never placed past the
        // segment's far end along that axis.
        double newy = node.Y - NodeMargin - tmpBounds.Height*0.5;
        if (newy < endLn.YValue)
          newy = endLn.YValue;
        double newx = mirrorLeft ? Math.Min(startLn.XValue, endLn.XValue) - tmpBounds.WidthValue : Math.Max(startLn.XValue, endLn.XValue) + tmpBounds.WidthValue;
        tmp.SetCenter(newx, newy);
        // Side labels are aligned by the corner nearest the line and on-edge labels by their
        // center. The label is then slid only along x for Above and Below, or only along y for
        // Left and Right, so that point meets the segment, and it is moved away by the gap unless
        // it sits on the edge.
        Point2D mid = onEdge ? tmp.Center : FindNearestPoint(OrientedRectangle.GetCorners(tmp), ln);
        Point2D anc = FindPointOnLine(ln, mid, 1.0, 0.0);
        tmp.engocd(anc.XValue - mid.XValue, 0);
        if (!onEdge)
          tmp.engocd(mirrorLeft ? -labelDistance : labelDistance, 0);
      }
      else if (relPos == SideBelow)
      {
        bool mirrorLeft;
        if (relativeSegmentLayoutEnabled)
        {
          mirrorLeft = (sourceNodeIsStart && pos == (int)PortPlacement.Stail) ||
                       (!sourceNodeIsStart && pos == (int)PortPlacement.Ttail);
        }
        else
        {
          mirrorLeft = isTail && relAngleUp > 3*Math.PI/2 || isHead && relAngleUp <= 3*Math.PI/2;
        }
        double newy = node.Y + node.Height + NodeMargin + tmpBounds.Height*0.5;
        if (newy > endLn.YValue)
          newy = endLn.YValue;
        double newx = mirrorLeft ? Math.Min(startLn.XValue, endLn.XValue) - tmpBounds.WidthValue : Math.Max(startLn.XValue, endLn.XValue) + tmpBounds.WidthValue;
        tmp.SetCenter(newx, newy);
        Point2D mid = onEdge ? tmp.Center : FindNearestPoint(OrientedRectangle.GetCorners(tmp), ln);
        Point2D anc = FindPointOnLine(ln, mid, 1, 0);
        tmp.engocd(anc.XValue - mid.XValue, 0);
        if (!onEdge)
          tmp.engocd(mirrorLeft ? -labelDistance : labelDistance, 0);
      }
      else if (relPos == SideLeft)
      {
        bool mirrorLeft;
        if (relativeSegmentLayoutEnabled)
        {
          mirrorLeft = (sourceNodeIsStart && pos == (int)PortPlacement.Shead) ||
                       (!sourceNodeIsStart && pos == (int)PortPlacement.Thead);
        }
        else
        {
          mirrorLeft = isTail;
        }
        double newx = node.X - NodeMargin - tmpBounds.Width*0.5;
        if (newx < endLn.XValue)
          newx = endLn.XValue;
        double newy = mirrorLeft ? Math.Max(startLn.YValue, endLn.YValue) + tmpBounds.HeightValue : Math.Min(startLn.YValue, endLn.YValue) - tmpBounds.HeightValue;
        tmp.SetCenter(newx, newy);
        Point2D mid = onEdge ? tmp.Center : FindNearestPoint(OrientedRectangle.GetCorners(tmp), ln);
        Point2D anc = FindPointOnLine(ln, mid, 0, 1);
        tmp.engocd(0, anc.YValue - mid.YValue);
        if (!onEdge)
          tmp.engocd(0, mirrorLeft ? labelDistance : -labelDistance);
      }
      else if (relPos == SideRight)
      {
        bool mirrorLeft;
        if (relativeSegmentLayoutEnabled)
        {
          mirrorLeft = (sourceNodeIsStart && pos == (int)PortPlacement.Stail) ||
                       (!sourceNodeIsStart && pos == (int)PortPlacement.Ttail);
        }
        else
        {
          mirrorLeft = isTail;
        }
        double newx = node.X + node.Width + NodeMargin + tmpBounds.Width*0.5;
        if (newx > endLn.XValue)
          newx = endLn.XValue;
        double newy = mirrorLeft ? Math.Max(startLn.YValue, endLn.YValue) + tmpBounds.HeightValue : Math.Min(startLn.YValue, endLn.YValue) - tmpBounds.HeightValue;
        tmp.SetCenter(newx, newy);
        Point2D mid = onEdge ? tmp.Center : FindNearestPoint(OrientedRectangle.GetCorners(tmp), ln);
        Point2D anc = FindPointOnLine(ln, mid, 0, 1);
        tmp.engocd(0, anc.YValue - mid.YValue);
        if (!onEdge)
          tmp.engocd(0, mirrorLeft ? labelDistance : -labelDistance);
      }

      // On a segment that is also the middle one, a label that has slid closer to the far end is
      // moved to the segment center as a plain head, tail or center label. This relies on the flag
      // values being ordered, with head flags up to Thead, tail flags up to Ttail and center flags
      // above.
      if (isMiddleSegment && Point2D.Distance(tmp.Center, startLn) > Point2D.Distance(tmp.Center, endLn)) 
      {
        int cutPos = (int) PortPlacement.Center;
        if (pos <= (int) PortPlacement.Thead) 
        {
          cutPos = (int) PortPlacement.Head;
        } 
        else if (pos <= (int) PortPlacement.Ttail) 
        {
          cutPos = (int) PortPlacement.Tail;
        }
        Point2D ctr = new Point2D((startLn.XValue + endLn.XValue) / 2, (startLn.YValue + endLn.YValue) / 2);
        this.PlaceAtAnchor(tmp, ln, ctr, cutPos);
      }
      return tmp.Anchor;
    }

    private static Point2D FindNearestPoint(Point2D[] points, LineSegment line) 
    {
      double minimum = Double.MaxValue;
      // This returns null for an empty array; corner arrays always have four points.
      Point2D result = null;
      for(int i = 0; i < points.Length; i++)
      {
        double distance = DistanceToLine(line, points[i]);
        if (distance >= minimum) continue;
        minimum = distance;
        result = points[i];
      }
      return result;
    }

    private static double DistanceToLine(LineSegment line, Point2D pt) 
    {
      Point2D fromLn = line.FirstEndPoint;
      Point2D toLn = line.SecondEndPoint;
      double slopeX = toLn.XValue - fromLn.XValue;
      double slopeY = toLn.YValue - fromLn.YValue;
      double ptX = pt.XValue - fromLn.XValue;
      double ptY = pt.YValue - fromLn.YValue;
      double num = ptX * slopeX + ptY * slopeY;
      // This is the distance to the infinite line, not the segment, found from the squared length
      // minus the squared projection. A zero-length segment divides by zero here, which the
      // lengthening of empty segments above avoids.
      double relation = num * num / (slopeX * slopeX + slopeY * slopeY);
      double d = ptX * ptX + ptY * ptY - relation;
      if (d < 0) 
      { // prevent floating point errors
        d = 0;
      }
      return Math.Sqrt(d);
    }

    private static Point2D FindPointOnLine(LineSegment line, Point2D point, double xDistance, double yDistance) 
    {
      Point2D a1 = line.SecondEndPoint;
      Point2D a2 = line.FirstEndPoint;
      
      // The point is moved along the given direction to where that ray crosses the segment's line.
      double x = point.X;
      double y = point.Y;

      return AngleConverter.marlcajriiarosoj(a1.X, a1.Y, a2.X, a2.Y, x, y, x + xDistance, y + yDistance);
    }
    private static readonly mbrlotg DEFAULT_ORIENTATION_VECTOR = new mbrlotg(1, 0); //The x-Axis vector
    
    internal class PositionParameter
    {
      internal readonly int Flag;
      public PositionParameter(int flag) 
      {
        Flag = flag;
      }
      
      public virtual int GetFlag() 
      {
        return Flag;
      }
    }
  }
}
