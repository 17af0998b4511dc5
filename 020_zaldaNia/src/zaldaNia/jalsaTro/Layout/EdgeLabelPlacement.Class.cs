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

		private EdgeLabelPlacement(LabelPlacement placeAlongEdge, LabelPlacement sideOfEdge)
		{
			this.placeAlongEdge = placeAlongEdge;
			this.sideOfEdge = sideOfEdge;
		}

		/// <summary>A copy of the given placement, which may then be changed on its own.</summary>
		public EdgeLabelPlacement(EdgeLabelPlacement other) : this(other.placeAlongEdge, other.sideOfEdge)
		{
		}

		/// <summary>The placement of the given bits, split into the along-edge and the side bits.</summary>
		public static EdgeLabelPlacement GetInstance(LabelPlacement placement)
		{
			return new EdgeLabelPlacement(placement & LabelPlacement.AlongEdgeMask, placement & LabelPlacement.OnSideOfEdgeMask);
		}

		public virtual LabelPlacement PlaceAlongEdge
		{
			get { return placeAlongEdge; }
		}

		public virtual LabelPlacement SideOfEdge
		{
			get { return sideOfEdge; }
			set { sideOfEdge = value & LabelPlacement.OnSideOfEdgeMask; }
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
