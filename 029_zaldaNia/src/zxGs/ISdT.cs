/*
 * Holds one fixed set of reshape parameters that ESdd builds for each snap-collection pass and
 * hands to the xxnf provider. It records the starting layout, the size and area limits, the handle
 * position, the per-axis move, anchor and resize factors, and the ratio mode and ratio. Each value
 * is assigned once in the constructor through private setters and exposed read-only, so later
 * changes to ESdd's limits do not alter an existing instance.
 */
namespace zxGs
{
	using zaldaNia.Geometry;
	using zaldaNia.Graph;

	public sealed class ISdT
	{
		/// <summary>
		/// The layout at drag start, not the node's current layout.
		/// </summary>
		private zaldaNia.Geometry.RectD initialLayout;

		private fxog minimumSize;

		private fxog maximumSize;

		private GxoV minimumEnclosedArea;

		/// <summary>
		/// ESdd fills this from its sS3k member.
		/// </summary>
		private GxoV maximumBoundingArea;

		private nS33 ratioMode;

		/// <summary>
		/// Initial width divided by height as ESdd computes it, for example 4.0 for a 200 by 50
		/// layout.
		/// </summary>
		private double ratio;

		private zaldaNia.Controls.Input.HandlePositions position;

		/// <summary>
		/// ESdd's handle table yields per-axis values of -1, 0 or 1 for both this and the anchor
		/// factor.
		/// </summary>
		private zaldaNia.Geometry.PointD moveFactor;

		private zaldaNia.Geometry.PointD anchorFactor;

		/// <summary>
		/// Per-axis values range from -2 to 2; magnitude 2 appears only for centered resizing, and
		/// 0 marks an axis the handle does not affect.
		/// </summary>
		private zaldaNia.Geometry.SizeD resizeFactor;

		/// <summary>
		/// Stores every argument unchanged; nothing is validated or derived here.
		/// </summary>
		public ISdT(zaldaNia.Geometry.RectD initialLayout, [Fxfb] fxog minimumSize, [Fxfb] fxog maximumSize, [Fxfb] GxoV minimumEnclosedArea, [Fxfb] GxoV maximumBoundingArea, zaldaNia.Controls.Input.HandlePositions position, zaldaNia.Geometry.PointD moveFactor, zaldaNia.Geometry.PointD anchorFactor, zaldaNia.Geometry.SizeD resizeFactor, nS33 ratioMode, double ratio)
		{
			SetInitialLayout(initialLayout);
			MinimumSize = minimumSize;
			KSdh = maximumSize;
			sSdu = minimumEnclosedArea;
			rSLP = maximumBoundingArea;
			SetPosition(position);
			SetMoveFactor(moveFactor);
			SetAnchorFactor(anchorFactor);
			SetResizeFactor(resizeFactor);
			SetRatioMode(ratioMode);
			Ratio = ratio;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.RectD gSdp()
		{
			return initialLayout;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetInitialLayout(zaldaNia.Geometry.RectD value)
		{
			initialLayout = value;
		}

		[Fxfb]
		public fxog MinimumSize
		{
			get
			{
				return minimumSize;
			}
			private set
			{
				minimumSize = value;
			}
		}

		[Fxfb]
		public fxog KSdh
		{
			get
			{
				return maximumSize;
			}
			private set
			{
				maximumSize = value;
			}
		}

		[Fxfb]
		public GxoV sSdu
		{
			get
			{
				return minimumEnclosedArea;
			}
			private set
			{
				minimumEnclosedArea = value;
			}
		}

		[Fxfb]
		public GxoV rSLP
		{
			get
			{
				return maximumBoundingArea;
			}
			private set
			{
				maximumBoundingArea = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public nS33 ySLE()
		{
			return ratioMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetRatioMode(nS33 value)
		{
			ratioMode = value;
		}

		public double Ratio
		{
			get
			{
				return ratio;
			}
			private set
			{
				ratio = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Controls.Input.HandlePositions eSLV()
		{
			return position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetPosition(zaldaNia.Controls.Input.HandlePositions value)
		{
			position = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD eSL0()
		{
			return moveFactor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetMoveFactor(zaldaNia.Geometry.PointD value)
		{
			moveFactor = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD pSLB()
		{
			return anchorFactor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetAnchorFactor(zaldaNia.Geometry.PointD value)
		{
			anchorFactor = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.SizeD pSLG()
		{
			return resizeFactor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetResizeFactor(zaldaNia.Geometry.SizeD value)
		{
			resizeFactor = value;
		}
	}
}
