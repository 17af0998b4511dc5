using System;
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary> Parameters for the edge routing.
	/// 
	/// See the property descriptions for more information on the individual parameters.
	/// </summary>
	public class PolylineRouterSettings
	{

		private const double MIN_LAST_SEGMENT_LENGTH_DEFAULT = 10.0;
		private const double MIN_FIRST_SEGMENT_LENGTH_DEFAULT = 5.0;
		private const int MIN_NODE_CORNERS_SPACING_DEFAULT = 3;
		private const int MIN_EDGE_TO_EDGE_SPACING_DEFAULT = 3;

		/// <summary>
		/// Gets or sets the minimal initial segment length of the route part.
		/// </summary>
		/// <returns>The length of the first route segment.</returns>
		/// <seealso cref="MinimalEdgeToEdgeDistance">
		/// </seealso>
		/// <seealso cref="MinimalLastSegmentLength">
		/// </seealso>
		public virtual double MinimalFirstSegmentLength
		{
			get
			{
				return this.minimal_first_segment_length;
			}

			set
			{
				// A negative value falls back to the default of 5.0 instead of being rejected.
				// Zero is accepted.
				this.minimal_first_segment_length = value < 0.0?MIN_FIRST_SEGMENT_LENGTH_DEFAULT:value;
			}
		}

		/// <summary> 
		/// Gets or sets the minimal length of the final segment of the route part.
		/// </summary>
		/// <seealso cref="MinimalFirstSegmentLength">
		/// </seealso>
		/// <seealso cref="MinimalEdgeToEdgeDistance">
		/// </seealso>
		public virtual double MinimalLastSegmentLength
		{
			get
			{
				return this.minimal_last_segment_length;
			}

			set
			{
				// A negative value falls back to the default of 10.0. Zero is accepted.
				this.minimal_last_segment_length = value < 0.0?MIN_LAST_SEGMENT_LENGTH_DEFAULT:value;
			}
		}


		/// <summary> 
		/// Gets or sets the minimal distance between edges.
		/// </summary>
		/// <seealso cref="MinimalFirstSegmentLength">
		/// </seealso>
		/// <seealso cref="MinimalLastSegmentLength">
		/// </seealso>
		/// <seealso cref="MinimalNodeCornerDistance">
		/// </seealso>
		public virtual double MinimalEdgeToEdgeDistance
		{
			get
			{
				return this.min_edge_to_edge_spacing;
			}

			set
			{
				// A negative value resets to the default spacing of 3. Zero is allowed.
				this.min_edge_to_edge_spacing = value < 0.0?MIN_EDGE_TO_EDGE_SPACING_DEFAULT:value;
			}
		}


		/// <summary>
		/// Gets or sets the minimum distance of a route segment from its adjacent node corners.
		/// </summary>
		/// <seealso cref="MinimalEdgeToEdgeDistance">
		/// </seealso>
		public virtual double MinimalNodeCornerDistance
		{
			get
			{
				return this.min_node_corners_spacing;
			}

			set
			{
				// A negative value resets to the default of 3. Zero is allowed.
				this.min_node_corners_spacing = value < 0.0?MIN_NODE_CORNERS_SPACING_DEFAULT:value;
			}
		}


		public virtual RoutingAxes AxisSelection
		{
			get
			{
				return (RoutingAxes) this.axis_selection;
			}

			set
			{
				// Values outside the four named members, such as an arbitrary integer cast to the
				// enum, are stored as None.
				switch (value)
				{
					case RoutingAxes.None:
					case RoutingAxes.Horizontal:
					case RoutingAxes.Vertical:
					case RoutingAxes.Both:
						this.axis_selection = (sbyte) (value);
						break;

					default:
						this.axis_selection = (sbyte) RoutingAxes.None;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the penalty settings.
		/// </summary>
		public virtual PenaltySettings PenaltySettings
		{
			get
			{
				return this.penalty_setting;
			}

			set
			{
				if (value == null)
				{
					// The settings object always holds penalty settings, since the constructor
					// creates them and null is refused here.
					throw new System.ArgumentException("penaltySettings must not be null");
				}
				this.penalty_setting = value;
			}
		}

		private double minimal_first_segment_length = MIN_FIRST_SEGMENT_LENGTH_DEFAULT;
		private double minimal_last_segment_length = MIN_LAST_SEGMENT_LENGTH_DEFAULT;
		private double min_edge_to_edge_spacing = MIN_EDGE_TO_EDGE_SPACING_DEFAULT;
		private double min_node_corners_spacing = MIN_NODE_CORNERS_SPACING_DEFAULT;
		/// <summary>
		/// Not initialized, so this starts as 0. It reads back as whatever AxisSelection member has
		/// value 0.
		/// </summary>
		private sbyte axis_selection;
		private PenaltySettings penalty_setting;
		public PolylineRouterSettings()
		{
			this.penalty_setting = new PenaltySettings();
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of this instance.</returns>
		public virtual PolylineRouterSettings Clone()
		{
			PolylineRouterSettings rpp = new PolylineRouterSettings();
			rpp.MinimalFirstSegmentLength = MinimalFirstSegmentLength;
			rpp.MinimalLastSegmentLength = MinimalLastSegmentLength;
			rpp.MinimalEdgeToEdgeDistance = MinimalEdgeToEdgeDistance;
			rpp.MinimalNodeCornerDistance = MinimalNodeCornerDistance;
			// Copying through the setters re-applies validation. Stored values are already valid,
			// so they copy unchanged.
			rpp.AxisSelection = AxisSelection;
			// The penalty settings are cloned so that the copy and the original do not share
			// mutable penalty state.
			rpp.PenaltySettings = this.PenaltySettings.Clone();
			return rpp;
		}
	}
}
