using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
/// <summary>
///	Provides options for layout of edge paths.
/// </summary>
	public class EdgeRoutingSettings
	{
		/// <summary>
		///	Creates a new instance.
		/// </summary>
		public EdgeRoutingSettings()
		{
		}
		/// <summary>
		/// Defaults match the doc comments: first segment 10, last 15, full-layer length 20, slope
		/// 0.3, parallel spacing 10; the two port flags and orthogonal routing start false.
		/// </summary>
		double minimumFirstSegmentLength = 10.0;
		double minimumLastSegmentLength = 15.0;
		double minimumLength = 20.0;
		double minimumSlope = 0.3;
		bool sourcePortOptimization;
		bool targetPortOptimization;
		double minimumDistance = 10.0;
		bool orthogonallyRouted;

		/// <summary>
		///	Set the minimum length of the first edge segment measured from
		/// the node interface. Default is 10.
		/// <param name="length">length in view coordinates</param>
		/// </summary>
		public virtual double MinimumFirstSegmentLength
		{
			// No range check is made, so zero or negative lengths are stored as given and passed
			// on to whatever reads them.
			set
			{
				minimumFirstSegmentLength = value;
			}
		
				get
				{
					return minimumFirstSegmentLength;
				}
		}
	

		/// <summary>
		///	Set the minimum length of the last edge segment measured from
		/// the node interface. Default is 15.
		/// <param name="length">length in view coordinates</param>
		/// </summary>
		public virtual double MinimumLastSegmentLength
		{
			set
			{
				minimumLastSegmentLength = value;
			}
		
				get
				{
					return minimumLastSegmentLength;
				}
		}
	

		/// <summary>
		///	Set the minimum length of edge segments that go from the beginning
		/// to the end of this edges layer. Default is 20.
		/// <param name="length">length in view coordinates</param>
		/// </summary>
		public virtual double MinimumLength
		{
			set
			{
				minimumLength = value;
			}
		
				get
				{
					return minimumLength;
				}
		}
	

		/// <summary>
		///	Set the minimum distance between edges that are routed in parallel
		/// <param name="length">length in view coordinates</param>
		/// </summary>
		public virtual double MinimumDistance
		{
			// Applies between edges routed in parallel, not between an edge and a node; stored
			// without validation.
			set
			{
				minimumDistance = value;
			}
		
				get
				{
					return minimumDistance;
				}
		}
	

		/// <summary>
		///	Set the minimum slope of the straight line segment in the middle
		/// of an edge.
		/// Default is 0.3
		/// </summary>
		public virtual double MinimumSlope
		{
			// Stored unchecked; a slope of 0 or below is accepted as given, so any lower bound
			// must be enforced by the reader.
			set
			{
				minimumSlope = value;
			}
		
				get
				{
					return minimumSlope;
				}
		}
	

		/// <summary>
		///	Set whether port placements should be optimized with regard to
		/// a minimum straight line edge segment after the source port.
		/// Default is <code>false</code>
		/// </summary>
		public virtual bool SourcePortOptimizationEnabled
		{
			set
			{
				sourcePortOptimization = value;
			}
		
				get
				{
					return sourcePortOptimization;
				}
		}
	

		/// <summary>
		///	Set whether port placements should be optimized with regard to
		/// a minimum straight line edge segment before the target port.
		/// Default is <code>false</code>
		/// </summary>
		public virtual bool TargetPortOptimizationEnabled
		{
			set
			{
				targetPortOptimization = value;
			}
		
				get
				{
					return targetPortOptimization;
				}
		}


		/// <summary>
		///	Set whether to use a special orthogonal edge routing style.
		/// Default is <code>false</code>
		/// </summary>
		public virtual bool OrthogonallyRouted
		{
			// Independent of the port optimisation flags; setting one does not change the others.
			set
			{
				orthogonallyRouted = value;
			}

			get
			{
				return orthogonallyRouted;
			}
		}

	}	
}
