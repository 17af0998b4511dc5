using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Partition layouter that lays out the partitions of a graph orthogonally on a grid
	/// and packs them with a given aspect ratio.
	/// </summary>
	public class PartitionGridLayouter : PartitionLayoutStage
	{
		/// <summary>
		/// Initializes a new instance of the <code>PartitionGridLayouter</code> class.
		/// </summary>
		public PartitionGridLayouter()
		{
			PartitionFinder = new PartitionCountFinder();
			CoreLayouter = new OrthogonalLayouter { OptimizePerceivedBends = true, Style = OrthogonalMode.NormalTree };
            PartitionPlacer = new PackedPartitionPlacer();
			InterEdgeRouter = new PolylineInterEdgeRouter();
			AspectRatio = 1.0;
			// GridSpacing is set last so its setter can configure the layouter, placer and router
			// created above.
			GridSpacing = 20;
		}
		
		
		/// <summary>
		/// Gets or sets the grid spacing used in layout.
		/// Setting this property also adjusts the grid of the core layouter, the spacing
		/// of the partition placer and the distances of the inter-edge router.
		/// </summary>
		public virtual int GridSpacing
		{
			get { return GridSpacingValue; }
			set
			{
				GridSpacingValue = value;
				if (CoreLayouter is OrthogonalLayouter)
				{
					OrthogonalLayouter layouter = (OrthogonalLayouter) CoreLayouter;
					layouter.Grid = value;
				}
				if (PartitionPlacer is PackedPartitionPlacer)
				{
					PackedPartitionPlacer placer =
						(PackedPartitionPlacer) PartitionPlacer;
					// Components are packed two grid steps apart, for example 40 for the default
					// spacing of 20.
					placer.RectanglePacker.ComponentSpacing = 2 * value;
					placer.RectanglePacker.GridSpacing = value;
				}
				if(InterEdgeRouter is SelectedEdgesInterEdgeRouter)
				{
					((SelectedEdgesInterEdgeRouter)InterEdgeRouter).OrthogonalRouter.MinimumDistance = System.Math.Min(20,value / 2);	
				}
				if (InterEdgeRouter is PolylineInterEdgeRouter)
				{
					((PolylineInterEdgeRouter) InterEdgeRouter).Margin = 1/8d;
				}
			}
		}

		

		/// <summary>
		/// Gets or sets the desired aspect ratio of the whole layout.
		/// The actual aspect ratio will also depend on the computed component
		/// layout.
		/// </summary>
		public virtual double AspectRatio
		{
			get { return AspectRatioValue; }
			set
			{
				AspectRatioValue = value;
				if (PartitionPlacer is PackedPartitionPlacer)
				{
					PackedPartitionPlacer placer =
						(PackedPartitionPlacer) PartitionPlacer;
					// The ratio is passed as the pair value to 1, so 1.0 asks the packer for a
					// square layout.
					placer.RectanglePacker.SetAspectRatio(value, 1);
				}
				if(InterEdgeRouter is PolylineInterEdgeRouter)
				{
				    ((PolylineInterEdgeRouter)InterEdgeRouter).Margin = 1/8d;	
				}
			}
		}
		
		internal double AspectRatioValue;
		internal int GridSpacingValue;
		internal int ComponentGap;
		internal int PartitionCount;
	}
}
