namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// The preferred placement of an edge label: where along the edge (at its source, its target or its center)
	/// and on which side of it (on it, left or right of it), each a combination of <see cref="LabelPlacement"/>
	/// bits. Written from its callers (the label layout info and the orientation stage, which mirrors the side);
	/// the files named EdgeLabelPlacement hold an enum of another version.
	/// </summary>
	public class EdgeLabelPlacement
	{
		private LabelPlacement placeAlongEdge;
		private LabelPlacement sideOfEdge;
		private OrientationMode sideReference = OrientationMode.RelativeToEdgeFlow;
		private ReferenceFrame angleReference = ReferenceFrame.RelativeToEdgeFlow;
		private RotationDirection angleRotationOnRightSide = RotationDirection.Clockwise;
		private OverlapMode angleOffsetOnRightSide = OverlapMode.None;

		private EdgeLabelPlacement(LabelPlacement placeAlongEdge, LabelPlacement sideOfEdge)
		{
			this.placeAlongEdge = placeAlongEdge;
			this.sideOfEdge = sideOfEdge;
		}

		/// <summary>A copy of the given placement, which may then be changed on its own.</summary>
		public EdgeLabelPlacement(EdgeLabelPlacement other) : this(other.placeAlongEdge, other.sideOfEdge)
		{
			sideReference = other.sideReference;
			angleReference = other.angleReference;
			angleRotationOnRightSide = other.angleRotationOnRightSide;
			angleOffsetOnRightSide = other.angleOffsetOnRightSide;
		}

		/// <summary>The placement of the given bits, split into the along-edge and the side bits.</summary>
		public static EdgeLabelPlacement GetInstance(LabelPlacement placement)
		{
			return new EdgeLabelPlacement(placement & LabelPlacement.AlongEdgeMask, placement & LabelPlacement.OnSideOfEdgeMask);
		}

		public virtual LabelPlacement PlaceAlongEdge
		{
			get { return placeAlongEdge; }
			set { placeAlongEdge = value & LabelPlacement.AlongEdgeMask; }
		}

		/// <summary>How the side is read (relative to the edge's flow by default); the edge label orientation placer reads and sets it.</summary>
		public virtual OrientationMode SideReference
		{
			get { return sideReference; }
			set { sideReference = value; }
		}

		/// <summary>How the angle is read (relative to the edge's flow by default).</summary>
		public virtual ReferenceFrame AngleReference
		{
			get { return angleReference; }
			set { angleReference = value; }
		}

		/// <summary>The turn of the angle on the right side of the edge (clockwise by default).</summary>
		public virtual RotationDirection AngleRotationOnRightSide
		{
			get { return angleRotationOnRightSide; }
			set { angleRotationOnRightSide = value; }
		}

		/// <summary>The offset of the angle on the right side of the edge (none by default, semi for a half turn).</summary>
		public virtual OverlapMode AngleOffsetOnRightSide
		{
			get { return angleOffsetOnRightSide; }
			set { angleOffsetOnRightSide = value; }
		}

		public virtual bool IsSideRelativeToEdgeFlow
		{
			get { return (sideReference & OrientationMode.RelativeToEdgeFlow) != 0; }
		}

		public virtual bool IsSideAbsoluteWithLeftInNorth
		{
			get { return (sideReference & OrientationMode.AbsoluteWithLeftInNorth) != 0; }
		}

		public virtual bool IsAngleRelativeToEdgeFlow
		{
			get { return (angleReference & ReferenceFrame.RelativeToEdgeFlow) != 0; }
		}

		public virtual bool IsAngleOnRightSideCoRotating
		{
			get { return angleRotationOnRightSide == RotationDirection.Clockwise; }
		}

		public virtual bool IsAngleOffsetOnRightSideZero
		{
			get { return angleOffsetOnRightSide == OverlapMode.None; }
		}

		public virtual bool IsAtSource
		{
			get { return (placeAlongEdge & LabelPlacement.AtSource) != 0; }
		}

		public virtual bool IsAtCenter
		{
			get { return (placeAlongEdge & LabelPlacement.AtCenter) != 0; }
		}

		public virtual LabelPlacement SideOfEdge
		{
			get { return sideOfEdge; }
			set { sideOfEdge = value & LabelPlacement.OnSideOfEdgeMask; }
		}

		public virtual bool IsAtTarget
		{
			get { return (placeAlongEdge & LabelPlacement.AtTarget) != 0; }
		}

		public virtual bool IsOnEdge
		{
			get { return (sideOfEdge & LabelPlacement.OnEdge) != 0; }
		}

		public virtual bool IsLeftOfEdge
		{
			get { return (sideOfEdge & LabelPlacement.LeftOfEdge) != 0; }
		}

		public virtual bool IsRightOfEdge
		{
			get { return (sideOfEdge & LabelPlacement.RightOfEdge) != 0; }
		}
	}
}
