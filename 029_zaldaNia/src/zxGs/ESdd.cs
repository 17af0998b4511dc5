/*
 * Drives a resize handle for one graph node and ties snapping and a per-drag session to the
 * reshape. InitializeDrag subscribes to snap-result collection when the input context has an
 * active snap context and the node supplies an xxnf provider. It then starts the session and
 * records the node's starting layout. During snapping, OnCollectSnapResults builds an ISdT from
 * that layout, the size limits and the handle position, and passes it to the provider. HandleMove
 * notifies the session after each base move, while CancelDrag and DragFinished unsubscribe, close
 * the session and drop the cached limits.
 */
namespace zxGs
{
	using System;
	using System.Windows;
	using zaldaNia.Canvas;
	using zaldaNia.Controls;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;

	public class ESdd : hS3i
	{
		private readonly zaldaNia.Graph.INode node;

		/// <summary>
		/// Set only when snapping is active, and cleared by UnregisterSnapping; while it is null,
		/// OnCollectSnapResults does nothing.
		/// </summary>
		private xxnf snapResultProvider;

		/// <summary>
		/// Non-null from InitializeDrag until the drag is cancelled or finished, which is why every
		/// user checks it first.
		/// </summary>
		private QSdH dragSession;

		/// <summary>
		/// Rebuilt on each snap-collection pass and nulled when a drag starts.
		/// </summary>
		private ISdT reshapeContext;

		/// <summary>
		/// Layout copied at drag start; it is the reference rectangle and the source of the
		/// width-to-height ratio for each ISdT built during the drag.
		/// </summary>
		private zaldaNia.Geometry.RectD initialLayout;

		/// <summary>
		/// Explicit limits set through the properties; while they are null, the getters fall back
		/// to the cached provider values.
		/// </summary>
		private fxog minimumSize;

		private fxog maximumSize;

		private GxoV minimumEnclosedArea;

		/// <summary>
		/// Filled from rSd9 on the first read during a drag and reset by CancelDrag and
		/// DragFinished, so each drag asks the provider again.
		/// </summary>
		private fxog cachedMinimumSize;

		private fxog cachedMaximumSize;

		private GxoV cachedMinimumEnclosedArea;

		private LxsH sizeConstraintProvider;

		[Fxfb]
		public zaldaNia.Graph.INode hSdo
		{
			get
			{
				return node;
			}
		}

		/// <summary>
		/// An explicit value wins; otherwise the Q04p answer for the node, or SizeD.Zero without a
		/// provider, is cached until the drag ends. The setter rejects null, so an explicit minimum
		/// cannot be reverted to the provider value.
		/// </summary>
		[Fxfb]
		public override fxog xSnA
		{
			get
			{
				if (minimumSize != null)
				{
					return minimumSize;
				}
				if (cachedMinimumSize == null)
				{
					cachedMinimumSize = (fxog)(rSd9 != null ? rSd9.Q04p(hSdo) : zaldaNia.Geometry.SizeD.Zero);
				}
				return cachedMinimumSize;
			}
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				minimumSize = value;
			}
		}

		/// <summary>
		/// Uses the same lookup order as the minimum: explicit value first, then the cached L04X
		/// result, then SizeD.Infinite when rSd9 is null.
		/// </summary>
		[Fxfb]
		public override fxog S04m
		{
			get
			{
				if (maximumSize != null)
				{
					return maximumSize;
				}
				if (cachedMaximumSize == null)
				{
					cachedMaximumSize = (fxog)(rSd9 != null ? rSd9.L04X(hSdo) : zaldaNia.Geometry.SizeD.Infinite);
				}
				return cachedMaximumSize;
			}
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				maximumSize = value;
			}
		}

		/// <summary>
		/// Follows the same pattern, with K04D as the provider call and RectD.Empty as the
		/// fallback.
		/// </summary>
		[Fxfb]
		public override GxoV M04F
		{
			get
			{
				if (minimumEnclosedArea != null)
				{
					return minimumEnclosedArea;
				}
				if (cachedMinimumEnclosedArea == null)
				{
					cachedMinimumEnclosedArea = (GxoV)(rSd9 != null ? rSd9.K04D(hSdo) : zaldaNia.Geometry.RectD.Empty);
				}
				return cachedMinimumEnclosedArea;
			}
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				minimumEnclosedArea = value;
			}
		}

		/// <summary>
		/// Source of the three fallback limits and may be null; replacing it mid-drag does not
		/// refresh values already cached.
		/// </summary>
		[CanBeNull]
		public LxsH rSd9
		{
			get
			{
				return sizeConstraintProvider;
			}
			set
			{
				sizeConstraintProvider = value;
			}
		}

		/// <summary>
		/// The base receives Zero and Infinite as limits, but reads of xSnA, S04m and M04F go
		/// through the overrides above.
		/// </summary>
		public ESdd([Fxfb] zaldaNia.Graph.INode node, [Fxfb] yxs2 reshapeHandler, zaldaNia.Controls.Input.HandlePositions position) : base(position, reshapeHandler, (fxog)zaldaNia.Geometry.SizeD.Zero, (fxog)zaldaNia.Geometry.SizeD.Infinite)
		{
			this.node = node;
		}

		/// <summary>
		/// Registering snapping first also discards any earlier reshape context; the starting
		/// layout is copied after the base call.
		/// </summary>
		public override void InitializeDrag(ex9E context)
		{
			RegisterSnapping(context);
			dragSession = fxOv.Yx7x(context, node, false);
			base.InitializeDrag(context);
			initialLayout = mxor.cxoI(node.Layout);
		}

		/// <summary>
		/// Chooses resize, move and anchor factors for each axis from the handle position and packs
		/// them with the limits into a new ISdT. For example, NorthWest gives resize (-1,-1), move
		/// (1,1) and anchor (0,0); with centered set, resize becomes (-2,-2) and anchor (-1,-1),
		/// while move is unchanged.
		/// </summary>
		private void UpdateReshapeContext(ex9E context)
		{
			// Both flags are recomputed on every pass, so they can change within one drag.
			bool keepRatio = JS3p.Invoke(this, context.Q0Zo.FxIq);
			bool centered = oS3m.Invoke(this, context.Q0Zo.FxIq);
			double resizeX = 0.0;
			double resizeY = 0.0;
			double moveX = 0.0;
			double moveY = 0.0;
			double anchorX = 0.0;
			double anchorY = 0.0;
			switch (Position)
			{
				case zaldaNia.Controls.Input.HandlePositions.NorthWest:
				{
					resizeY = (centered ? (-2) : (-1));
					resizeX = (centered ? (-2) : (-1));
					moveX = 1.0;
					moveY = 1.0;
					anchorX = (centered ? (-1) : 0);
					anchorY = (centered ? (-1) : 0);
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.North:
				{
					resizeY = (centered ? (-2) : (-1));
					resizeX = 0.0;
					moveX = 0.0;
					moveY = 1.0;
					anchorX = 0.0;
					anchorY = (centered ? (-1) : 0);
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.NorthEast:
				{
					resizeY = (centered ? (-2) : (-1));
					resizeX = (centered ? 2 : 1);
					moveX = (centered ? (-1) : 0);
					moveY = 1.0;
					anchorX = 1.0;
					anchorY = (centered ? (-1) : 0);
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.West:
				{
					resizeY = 0.0;
					resizeX = (centered ? (-2) : (-1));
					moveX = 1.0;
					moveY = 0.0;
					anchorX = (centered ? (-1) : 0);
					anchorY = 0.0;
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.East:
				{
					resizeY = 0.0;
					resizeX = (centered ? 2 : 1);
					moveX = (centered ? (-1) : 0);
					moveY = 0.0;
					anchorX = 1.0;
					anchorY = 0.0;
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.SouthWest:
				{
					resizeY = (centered ? 2 : 1);
					resizeX = (centered ? (-2) : (-1));
					moveX = 1.0;
					moveY = (centered ? (-1) : 0);
					anchorX = (centered ? (-1) : 0);
					anchorY = 1.0;
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.South:
				{
					resizeY = (centered ? 2 : 1);
					resizeX = 0.0;
					moveX = 0.0;
					moveY = (centered ? (-1) : 0);
					anchorX = 0.0;
					anchorY = 1.0;
					break;
				}
				case zaldaNia.Controls.Input.HandlePositions.SouthEast:
				{
					resizeY = (centered ? 2 : 1);
					resizeX = (centered ? 2 : 1);
					moveX = (centered ? (-1) : 0);
					moveY = (centered ? (-1) : 0);
					anchorX = 1.0;
					anchorY = 1.0;
					break;
				}
				// None and any unlisted value leave all six factors at zero.
				case zaldaNia.Controls.Input.HandlePositions.None:
				{
					break;
				}
				default:
				{
					resizeX = (resizeY = 0.0);
					moveX = (moveY = 0.0);
					anchorX = (anchorY = 0.0);
					break;
				}
			}
			nS33 ratioMode = keepRatio ? TS3s() : default(nS33);
			// A 200 by 50 layout gives 4.0; a zero height gives infinity, or NaN if the width is
			// also zero.
			double ratio = initialLayout.Width / initialLayout.Height;
			// sS3k is passed in the maximum bounding area slot.
			reshapeContext = new ISdT(initialLayout, xSnA, S04m, M04F, sS3k, Position, new zaldaNia.Geometry.PointD(moveX, moveY), new zaldaNia.Geometry.PointD(anchorX, anchorY), new zaldaNia.Geometry.SizeD(resizeX, resizeY), ratioMode, ratio);
		}

		/// <summary>
		/// Subscribes only if the context yields a Tx9x whose TxCU returns true and the node offers
		/// an xxnf; the node is handed to e0yD before the provider lookup.
		/// </summary>
		private void RegisterSnapping(ex9E context)
		{
			reshapeContext = null;
			Tx9x snapContext = PxaH.TxaJ<NxC9>(context) as Tx9x;
			if (snapContext != null && snapContext.TxCU())
			{
				snapContext.e0yD(node);
				snapResultProvider = PxaH.TxaJ<xxnf>(node);
				if (snapResultProvider != null)
				{
					snapContext.XxqP(new System.EventHandler<QxOc>(OnCollectSnapResults));
				}
			}
		}

		/// <summary>
		/// Mirrors DragFinished but ends the session with hSd1 instead of QSdk.
		/// </summary>
		public override void CancelDrag(ex9E context, zaldaNia.Geometry.PointD originalLocation)
		{
			UnregisterSnapping(context);
			base.CancelDrag(context, originalLocation);
			if (dragSession != null)
			{
				dragSession.hSd1();
				dragSession = null;
			}
			cachedMinimumSize = null;
			cachedMaximumSize = null;
			cachedMinimumEnclosedArea = null;
		}

		public override void DragFinished(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation)
		{
			UnregisterSnapping(context);
			base.DragFinished(context, originalLocation, newLocation);
			if (dragSession != null)
			{
				dragSession.QSdk();
				dragSession = null;
			}
			cachedMinimumSize = null;
			cachedMaximumSize = null;
			cachedMinimumEnclosedArea = null;
		}

		/// <summary>
		/// The finally block calls ySdJ even when the base move throws.
		/// </summary>
		public override void HandleMove(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation)
		{
			try
			{
				base.HandleMove(context, originalLocation, newLocation);
				return;
			}
			finally
			{
				if (dragSession != null)
				{
					dragSession.ySdJ();
				}
			}
		}

		/// <summary>
		/// Unsubscribes whenever a Tx9x is found, whether or not RegisterSnapping subscribed, and
		/// drops the provider.
		/// </summary>
		private void UnregisterSnapping(ex9E context)
		{
			Tx9x snapContext = PxaH.TxaJ<NxC9>(context) as Tx9x;
			if (snapContext != null)
			{
				snapContext.DxqE(new System.EventHandler<QxOc>(OnCollectSnapResults));
				snapResultProvider = null;
			}
		}

		private void OnCollectSnapResults(object sender, QxOc args)
		{
			if (snapResultProvider != null)
			{
				// The context is rebuilt on each call so it reflects the current flags; the cast
				// below requires the sender to be a Tx9x.
				UpdateReshapeContext(args.Context);
				Tx9x snapContext = (Tx9x)sender;
				snapResultProvider.J0yU(snapContext, args, node, reshapeContext);
			}
		}
	}
}
