/*
 * Computes the geometry of a snap-line visualization for an item placed between or beside two
 * snapped nodes, and exposes it as read-only dependency properties that a template can bind to.
 * InitializeResources reads the snap context, its SnapLineContext data and the optional clicked
 * node from its tag. It works in a one-dimensional frame: positions along the measured axis (X for
 * vertical snap lines, Y for horizontal ones), plus a center and a line end across that axis. The
 * snap line key selects one of four layouts, which fills six From/To point pairs and a numeric
 * Content through GetToPoint. GetToPoint turns each pair back into a point in view coordinates.
 * The properties keep their previous values until InitializeResources runs with a matching context
 * and key.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Internal;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// Visualizes the outer, inner and distance indicator lines of a snap line that lies between two nodes.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false, ApplyToMembers=false)]
  class InBetweenSnapLineControl : SnapLineControl
  {
    /// <summary>
    /// Returns without touching any property unless segment is a SnapContext whose Data is a
    /// SnapLineContext. After that check, FirstNode and SecondNode are read with no further checks,
    /// so both must be set.
    /// </summary>
    public override void InitializeResources(IRenderContext renderContext, AbstractSnapLine segment) {
      var context = segment as SnapContext;
      if(context == null) {
        return;
      }

      var nodeSnapLineContext = context.Data as SnapLineContext;
      if(nodeSnapLineContext == null) {
        return;
      }

      // Key is stored before any geometry is computed, so it is updated even when it matches none
      // of the four layouts below and no point is set.
      ResourceKey key = nodeSnapLineContext.SnapLineKey;
      Key = key;
      // Tag may hold no node. In that case all clicked-* values below take the snap location's
      // coordinate, as for an item of zero size.
      INode clickedNode = context.Tag as INode;
      INode firstNode = nodeSnapLineContext.FirstNode;
      INode secondNode = nodeSnapLineContext.SecondNode;
      // Despite their names these hold positions along the measured axis only, as the start,
      // middle and end of a node. They are X values for a vertical snap line and Y values for a
      // horizontal one.
      double firstLeftLocation, firstCenterLocation, firstRightLocation;
      double clickedLeftLocation, clickedCenterLocation, clickedRightLocation;
      double secondLeftLocation, secondCenterLocation, secondRightLocation;
      // center lies across the measured axis, midway through the overlap or gap of the two nodes.
      // lineEnd is where the extension lines stop, and distanceLocation is where the distance
      // indicators run.
      double center, lineEnd, distanceLocation;
      SnapOrientation orientation = nodeSnapLineContext.Orientation;

      if(orientation == SnapOrientation.Vertical) {
        // The two snapped nodes of which we will calculate a center snap line
        INode left = firstNode.Layout.X < secondNode.Layout.X ? firstNode : secondNode;
        // When both nodes share the same X, left becomes secondNode and right becomes firstNode.
        INode right = left == firstNode ? secondNode : firstNode;
        firstLeftLocation = left.Layout.X;
        firstCenterLocation = left.Layout.X + left.Layout.Width * 0.5;
        firstRightLocation = left.Layout.X + left.Layout.Width;
        secondLeftLocation = right.Layout.X;
        secondCenterLocation = right.Layout.X + right.Layout.Width * 0.5;
        secondRightLocation = right.Layout.X + right.Layout.Width;

        // Midpoint between the lower of the two tops and the higher of the two bottoms. With nodes
        // spanning Y 0..100 and 50..120 this gives (50 + 100) / 2 = 75, the middle of their
        // overlap. With 0..10 and 20..30 it gives (20 + 10) / 2 = 15, the middle of the gap
        // between them.
        center = (Math.Max(firstNode.Layout.Y, secondNode.Layout.Y)
            + Math.Min(firstNode.Layout.Y + firstNode.Layout.Height, secondNode.Layout.Y + secondNode.Layout.Height)) * 0.5;

        // A snap location at or above center extends the lines upward, toward smaller Y; otherwise
        // they extend downward.
        bool inUpperPart = context.Location.Y <= center;
        // The clicked node's edge on the chosen side: its top in the upper case, its bottom
        // otherwise. Without a clicked node this is the location's Y.
        double boundsTop = clickedNode != null
            ? (inUpperPart
            ? clickedNode.Layout.Y
            : clickedNode.Layout.Y + clickedNode.Layout.Height) : context.Location.Y;

        // The lines reach 8 units past both the context's extent and the clicked edge, whichever
        // is farther. Example in the upper case: GetMinExtent 40 and boundsTop 30 give min(32, 22)
        // = 22.
        lineEnd = inUpperPart ? Math.Min(nodeSnapLineContext.GetMinExtent() - 8.0, boundsTop - 8.0) : Math.Max(nodeSnapLineContext.GetMaxExtent() + 8.0, boundsTop + 8.0);
        // Indicators sit 4 units back from lineEnd toward the nodes, so they cross the extension
        // lines short of their ends. In the example above this is 22 + 4 = 26.
        distanceLocation = inUpperPart ? lineEnd + 4.0 : lineEnd - 4.0;
        // Without a clicked node all three values equal the location's X, so the clicked item's
        // start and end lines coincide.
        if(clickedNode == null) {
          clickedLeftLocation = context.Location.X;
          clickedCenterLocation = context.Location.X;
          clickedRightLocation = context.Location.X;
        } else {
          clickedLeftLocation = clickedNode.Layout.X;
          clickedCenterLocation = clickedNode.Layout.X + clickedNode.Layout.Width * 0.5;
          clickedRightLocation = clickedNode.Layout.X + clickedNode.Layout.Width;
        }
      } else {
        // The two snapped nodes of which we will calculate a center snap line
        INode top = firstNode.Layout.Y < secondNode.Layout.Y ? firstNode : secondNode;
        // When both nodes share the same Y, top becomes secondNode and bottom becomes firstNode.
        INode bottom = top == firstNode ? secondNode : firstNode;
        // These Y values go into the Left/Center/Right variables; GetToPoint swaps the coordinates
        // back when it builds each point.
        firstLeftLocation = top.Layout.Y;
        firstCenterLocation = top.Layout.Y + top.Layout.Height * 0.5;
        firstRightLocation = top.Layout.Y + top.Layout.Height;
        secondLeftLocation = bottom.Layout.Y;
        secondCenterLocation = bottom.Layout.Y + bottom.Layout.Height * 0.5;
        secondRightLocation = bottom.Layout.Y + bottom.Layout.Height;

        center = (Math.Max(firstNode.Layout.X, secondNode.Layout.X)
            + Math.Min(firstNode.Layout.X + firstNode.Layout.Width, secondNode.Layout.X + secondNode.Layout.Width)) * 0.5;

        bool inLeftPart = context.Location.X <= center;
        double boundsLeft = clickedNode != null ? (inLeftPart ? clickedNode.Layout.X : clickedNode.Layout.X + clickedNode.Layout.Width) : context.Location.X;
        lineEnd = inLeftPart ? Math.Min(nodeSnapLineContext.GetMinExtent() - 8.0, boundsLeft - 8.0) : Math.Max(nodeSnapLineContext.GetMaxExtent() + 8.0, boundsLeft + 8.0);
        distanceLocation = inLeftPart ? lineEnd + 4.0 : lineEnd - 4.0;
        if(clickedNode == null) {
          clickedLeftLocation = context.Location.Y;
          clickedCenterLocation = context.Location.Y;
          clickedRightLocation = context.Location.Y;
        } else {
          clickedLeftLocation = clickedNode.Layout.Y;
          clickedCenterLocation = clickedNode.Layout.Y + clickedNode.Layout.Height * 0.5;
          clickedRightLocation = clickedNode.Layout.Y + clickedNode.Layout.Height;
        }
      }

      // Keys are compared by reference, so only the exact instances held by SnapLine select a
      // layout. When centering between bounds the order is first node, clicked item, second node.
      // Outer lines stand on the facing edges of the two nodes, inner lines on the clicked item's
      // edges, and each indicator spans one gap.
      if(ReferenceEquals(key, SnapLine.SnapLineCenterBetweenBoundsKey)) {
        OuterLine1From = GetToPoint(renderContext, firstRightLocation, center, orientation);
        OuterLine1To = GetToPoint(renderContext, firstRightLocation, lineEnd, orientation);
        DistanceIndicator1From = GetToPoint(renderContext, firstRightLocation, distanceLocation, orientation);
        DistanceIndicator1To = GetToPoint(renderContext, clickedLeftLocation, distanceLocation, orientation);
        InnerLine1From = GetToPoint(renderContext, clickedLeftLocation, center, orientation);
        InnerLine1To = GetToPoint(renderContext, clickedLeftLocation, lineEnd, orientation);
        InnerLine2From = GetToPoint(renderContext, clickedRightLocation, center, orientation);
        InnerLine2To = GetToPoint(renderContext, clickedRightLocation, lineEnd, orientation);
        DistanceIndicator2From = GetToPoint(renderContext, clickedRightLocation, distanceLocation, orientation);
        DistanceIndicator2To = GetToPoint(renderContext, secondLeftLocation, distanceLocation, orientation);
        OuterLine2From = GetToPoint(renderContext, secondLeftLocation, center, orientation);
        OuterLine2To = GetToPoint(renderContext, secondLeftLocation, lineEnd, orientation);
        // Content reports only the first gap. Example: first 0..100, clicked 150..200 and second
        // 250..350 give gaps of 50 and 50, and Content is 50.
        Content = Math.Abs(firstRightLocation - clickedLeftLocation);

      } else if(ReferenceEquals(key, SnapLine.SnapLineCenterBetweenCentersKey)) {
        // Centering between centers uses each item's middle. Both inner lines sit at the clicked
        // item's center and coincide, and each indicator spans one center-to-center distance.
        OuterLine1From = GetToPoint(renderContext, firstCenterLocation, center, orientation);
        OuterLine1To = GetToPoint(renderContext, firstCenterLocation, lineEnd, orientation);
        DistanceIndicator1From = GetToPoint(renderContext, firstCenterLocation, distanceLocation, orientation);
        DistanceIndicator1To = GetToPoint(renderContext, clickedCenterLocation, distanceLocation, orientation);
        InnerLine1From = GetToPoint(renderContext, clickedCenterLocation, center, orientation);
        InnerLine1To = GetToPoint(renderContext, clickedCenterLocation, lineEnd, orientation);
        InnerLine2From = GetToPoint(renderContext, clickedCenterLocation, center, orientation);
        InnerLine2To = GetToPoint(renderContext, clickedCenterLocation, lineEnd, orientation);
        DistanceIndicator2From = GetToPoint(renderContext, clickedCenterLocation, distanceLocation, orientation);
        DistanceIndicator2To = GetToPoint(renderContext, secondCenterLocation, distanceLocation, orientation);
        OuterLine2From = GetToPoint(renderContext, secondCenterLocation, center, orientation);
        OuterLine2To = GetToPoint(renderContext, secondCenterLocation, lineEnd, orientation);
        // Example: first center 50, clicked center 175 and second center 300 give Content 125, the
        // same as the second indicator's length.
        Content = Math.Abs(firstCenterLocation - clickedCenterLocation);

      } else if(ReferenceEquals(key, SnapLine.SnapLineEqualDistanceBetweenBoundsKey)) {
        // For equal distance between bounds the clicked item lies outside the pair. If it starts
        // before the first node, the order is clicked, first, second; otherwise it is first,
        // second, clicked. In both cases the inner lines mark the edges of the node in the middle.
        if(clickedLeftLocation < firstLeftLocation) {
          OuterLine1From = GetToPoint(renderContext, clickedRightLocation, center, orientation);
          OuterLine1To = GetToPoint(renderContext, clickedRightLocation, lineEnd, orientation);
          DistanceIndicator1From = GetToPoint(renderContext, clickedRightLocation, distanceLocation, orientation);
          DistanceIndicator1To = GetToPoint(renderContext, firstLeftLocation, distanceLocation, orientation);
          InnerLine1From = GetToPoint(renderContext, firstLeftLocation, center, orientation);
          InnerLine1To = GetToPoint(renderContext, firstLeftLocation, lineEnd, orientation);
          InnerLine2From = GetToPoint(renderContext, firstRightLocation, center, orientation);
          InnerLine2To = GetToPoint(renderContext, firstRightLocation, lineEnd, orientation);
          DistanceIndicator2From = GetToPoint(renderContext, firstRightLocation, distanceLocation, orientation);
          DistanceIndicator2To = GetToPoint(renderContext, secondLeftLocation, distanceLocation, orientation);
          OuterLine2From = GetToPoint(renderContext, secondLeftLocation, center, orientation);
          OuterLine2To = GetToPoint(renderContext, secondLeftLocation, lineEnd, orientation);
        } else {
          OuterLine1From = GetToPoint(renderContext, firstRightLocation, center, orientation);
          OuterLine1To = GetToPoint(renderContext, firstRightLocation, lineEnd, orientation);
          DistanceIndicator1From = GetToPoint(renderContext, firstRightLocation, distanceLocation, orientation);
          DistanceIndicator1To = GetToPoint(renderContext, secondLeftLocation, distanceLocation, orientation);
          InnerLine1From = GetToPoint(renderContext, secondLeftLocation, center, orientation);
          InnerLine1To = GetToPoint(renderContext, secondLeftLocation, lineEnd, orientation);
          InnerLine2From = GetToPoint(renderContext, secondRightLocation, center, orientation);
          InnerLine2To = GetToPoint(renderContext, secondRightLocation, lineEnd, orientation);
          DistanceIndicator2From = GetToPoint(renderContext, secondRightLocation, distanceLocation, orientation);
          DistanceIndicator2To = GetToPoint(renderContext, clickedLeftLocation, distanceLocation, orientation);
          OuterLine2From = GetToPoint(renderContext, clickedLeftLocation, center, orientation);
          OuterLine2To = GetToPoint(renderContext, clickedLeftLocation, lineEnd, orientation);
        }
        // Content is the gap between the two nodes, whichever branch ran. Example: clicked 0..50,
        // first 100..200 and second 250..350 take the first branch, the indicators span 50..100
        // and 200..250, and Content is 50.
        Content = Math.Abs(firstRightLocation - secondLeftLocation);
      } else if(ReferenceEquals(key, SnapLine.SnapLineEqualDistanceBetweenCentersKey)) {
        // Same choice of order, using centers. Both inner lines sit on the middle node's center
        // and coincide. Content is the distance between the two nodes' centers, whatever the
        // clicked item's position.
        if(clickedLeftLocation < firstLeftLocation) {
          OuterLine1From = GetToPoint(renderContext, clickedCenterLocation, center, orientation);
          OuterLine1To = GetToPoint(renderContext, clickedCenterLocation, lineEnd, orientation);
          DistanceIndicator1From = GetToPoint(renderContext, clickedCenterLocation, distanceLocation, orientation);
          DistanceIndicator1To = GetToPoint(renderContext, firstCenterLocation, distanceLocation, orientation);
          InnerLine1From = GetToPoint(renderContext, firstCenterLocation, center, orientation);
          InnerLine1To = GetToPoint(renderContext, firstCenterLocation, lineEnd, orientation);
          InnerLine2From = GetToPoint(renderContext, firstCenterLocation, center, orientation);
          InnerLine2To = GetToPoint(renderContext, firstCenterLocation, lineEnd, orientation);
          DistanceIndicator2From = GetToPoint(renderContext, firstCenterLocation, distanceLocation, orientation);
          DistanceIndicator2To = GetToPoint(renderContext, secondCenterLocation, distanceLocation, orientation);
          OuterLine2From = GetToPoint(renderContext, secondCenterLocation, center, orientation);
          OuterLine2To = GetToPoint(renderContext, secondCenterLocation, lineEnd, orientation);
        } else {
          OuterLine1From = GetToPoint(renderContext, firstCenterLocation, center, orientation);
          OuterLine1To = GetToPoint(renderContext, firstCenterLocation, lineEnd, orientation);
          DistanceIndicator1From = GetToPoint(renderContext, firstCenterLocation, distanceLocation, orientation);
          DistanceIndicator1To = GetToPoint(renderContext, secondCenterLocation, distanceLocation, orientation);
          InnerLine1From = GetToPoint(renderContext, secondCenterLocation, center, orientation);
          InnerLine1To = GetToPoint(renderContext, secondCenterLocation, lineEnd, orientation);
          InnerLine2From = GetToPoint(renderContext, secondCenterLocation, center, orientation);
          InnerLine2To = GetToPoint(renderContext, secondCenterLocation, lineEnd, orientation);
          DistanceIndicator2From = GetToPoint(renderContext, secondCenterLocation, distanceLocation, orientation);
          DistanceIndicator2To = GetToPoint(renderContext, clickedCenterLocation, distanceLocation, orientation);
          OuterLine2From = GetToPoint(renderContext, clickedCenterLocation, center, orientation);
          OuterLine2To = GetToPoint(renderContext, clickedCenterLocation, lineEnd, orientation);
        }
        Content = Math.Abs(secondCenterLocation - firstCenterLocation);
      }
    }

    /// <summary>
    /// The key of the last snap line passed to InitializeResources. It is set only there and is
    /// readable by subclasses.
    /// </summary>
    protected ResourceKey Key { get; private set; }

    /// <summary>
    /// location1Resolved is the position along the measured axis and location2Resolved the position
    /// across it. A vertical line maps them to (X, Y); a horizontal line swaps them, so l1 = 120
    /// and l2 = 30 become world point (30, 120).
    /// </summary>
    Point GetToPoint(IRenderContext context, double location1Resolved, double location2Resolved,
        SnapOrientation orientation)
    {
      PointD result;
      if(orientation == SnapOrientation.Vertical) {
        result = new PointD(location1Resolved, location2Resolved);
      } else {
        result = new PointD(location2Resolved, location1Resolved);
      }
      // The world point is converted to view coordinates. Bound points therefore reflect the zoom
      // and scroll at the time of the call and change only when InitializeResources runs again.
      return context.WorldToViewCoordinates(result).ToPoint();
    }

    #region Dependency properties

    /// <summary>
    /// Each point is a read-only dependency property. RegisterReadOnly yields a private key that is
    /// required to set the value, while the public DependencyProperty allows reading and binding.
    /// Each value is (0,0) until first set. OuterLine1 is the extension line of the item that comes
    /// first in the chosen layout, running from center to lineEnd.
    /// </summary>
    static readonly DependencyPropertyKey OuterLine1FromPropertyKey =
        DependencyProperty.RegisterReadOnly("OuterLine1From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty OuterLine1FromProperty = OuterLine1FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point OuterLine1From
        {
          get { return (Point)GetValue(OuterLine1FromProperty); }
      // The setter goes through the private key; calling SetValue with the public read-only
      // property instead would throw.
      protected set { SetValue(OuterLine1FromPropertyKey, value); }
    }
    /// <summary>
    /// OuterLine1To is the end of the first outer line, at lineEnd across the measured axis.
    /// </summary>
    static readonly DependencyPropertyKey OuterLine1ToPropertyKey =
        DependencyProperty.RegisterReadOnly("OuterLine1To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty OuterLine1ToProperty = OuterLine1ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point OuterLine1To
        {
          get { return (Point)GetValue(OuterLine1ToProperty); }
      protected set { SetValue(OuterLine1ToPropertyKey, value); }
    }
    /// <summary>
    /// OuterLine2 is the extension line of the item that comes last in the chosen layout; this is
    /// its start at center.
    /// </summary>
    static readonly DependencyPropertyKey OuterLine2FromPropertyKey =
        DependencyProperty.RegisterReadOnly("OuterLine2From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty OuterLine2FromProperty = OuterLine2FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point OuterLine2From
        {
          get { return (Point)GetValue(OuterLine2FromProperty); }
      protected set { SetValue(OuterLine2FromPropertyKey, value); }
    }
    /// <summary>
    /// OuterLine2To is the end of the last outer line, at lineEnd.
    /// </summary>
    static readonly DependencyPropertyKey OuterLine2ToPropertyKey =
        DependencyProperty.RegisterReadOnly("OuterLine2To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty OuterLine2ToProperty = OuterLine2ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point OuterLine2To
        {
          get { return (Point)GetValue(OuterLine2ToProperty); }
      protected set { SetValue(OuterLine2ToPropertyKey, value); }
    }
    /// <summary>
    /// InnerLine1 marks the start of the middle item, or its center in the two center layouts; this
    /// is its start at center.
    /// </summary>
    static readonly DependencyPropertyKey InnerLine1FromPropertyKey =
        DependencyProperty.RegisterReadOnly("InnerLine1From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty InnerLine1FromProperty = InnerLine1FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point InnerLine1From
        {
          get { return (Point)GetValue(InnerLine1FromProperty); }
      protected set { SetValue(InnerLine1FromPropertyKey, value); }
    }
    /// <summary>
    /// InnerLine1To is the end of the first inner line, at lineEnd.
    /// </summary>
    static readonly DependencyPropertyKey InnerLine1ToPropertyKey =
        DependencyProperty.RegisterReadOnly("InnerLine1To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty InnerLine1ToProperty = InnerLine1ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point InnerLine1To
        {
          get { return (Point)GetValue(InnerLine1ToProperty); }
      protected set { SetValue(InnerLine1ToPropertyKey, value); }
    }
    /// <summary>
    /// InnerLine2 marks the end of the middle item. In the center layouts it lies on top of
    /// InnerLine1.
    /// </summary>
    static readonly DependencyPropertyKey InnerLine2FromPropertyKey =
        DependencyProperty.RegisterReadOnly("InnerLine2From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty InnerLine2FromProperty = InnerLine2FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point InnerLine2From
        {
          get { return (Point)GetValue(InnerLine2FromProperty); }
      protected set { SetValue(InnerLine2FromPropertyKey, value); }
    }
    /// <summary>
    /// InnerLine2To is the end of the second inner line, at lineEnd.
    /// </summary>
    static readonly DependencyPropertyKey InnerLine2ToPropertyKey =
        DependencyProperty.RegisterReadOnly("InnerLine2To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty InnerLine2ToProperty = InnerLine2ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point InnerLine2To
        {
          get { return (Point)GetValue(InnerLine2ToProperty); }
      protected set { SetValue(InnerLine2ToPropertyKey, value); }
    }
    /// <summary>
    /// DistanceIndicator1 runs at distanceLocation across the first gap, from the first item to the
    /// middle one; this is its starting point.
    /// </summary>
    static readonly DependencyPropertyKey DistanceIndicator1FromPropertyKey =
        DependencyProperty.RegisterReadOnly("DistanceIndicator1From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicator1FromProperty = DistanceIndicator1FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point DistanceIndicator1From
        {
          get { return (Point)GetValue(DistanceIndicator1FromProperty); }
      protected set { SetValue(DistanceIndicator1FromPropertyKey, value); }
    }
    /// <summary>
    /// DistanceIndicator1To is where the first indicator meets the middle item.
    /// </summary>
    static readonly DependencyPropertyKey DistanceIndicator1ToPropertyKey =
        DependencyProperty.RegisterReadOnly("DistanceIndicator1To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicator1ToProperty = DistanceIndicator1ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point DistanceIndicator1To
        {
          get { return (Point)GetValue(DistanceIndicator1ToProperty); }
      protected set { SetValue(DistanceIndicator1ToPropertyKey, value); }
    }
    /// <summary>
    /// DistanceIndicator2 spans the second gap, starting at the middle item.
    /// </summary>
    static readonly DependencyPropertyKey DistanceIndicator2FromPropertyKey =
        DependencyProperty.RegisterReadOnly("DistanceIndicator2From",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicator2FromProperty = DistanceIndicator2FromPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point DistanceIndicator2From
        {
          get { return (Point)GetValue(DistanceIndicator2FromProperty); }
      protected set { SetValue(DistanceIndicator2FromPropertyKey, value); }
    }
    /// <summary>
    /// DistanceIndicator2To is where the second indicator meets the last item.
    /// </summary>
    static readonly DependencyPropertyKey DistanceIndicator2ToPropertyKey =
        DependencyProperty.RegisterReadOnly("DistanceIndicator2To",
            typeof(Point),
            typeof(InBetweenSnapLineControl),
            new PropertyMetadata(default(Point)));
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicator2ToProperty = DistanceIndicator2ToPropertyKey.DependencyProperty;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = false)]
        public Point DistanceIndicator2To
        {
          get { return (Point)GetValue(DistanceIndicator2ToProperty); }
      protected set { SetValue(DistanceIndicator2ToPropertyKey, value); }
    }

    #endregion
  }
}
