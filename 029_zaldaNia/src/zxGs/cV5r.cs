/*
 * Turns clicks, taps, double clicks, marquee and lasso drags, context-menu and tooltip requests
 * and keyboard commands on a graph canvas into item events and selection changes. Child modes are
 * created lazily through overridable factories, and this mode wires its own handlers to each one
 * when it is assigned. They are added on Install and removed on Uninstall, and a child can only be
 * replaced while this mode is not installed. Hit testing goes through s02C, filtered by the
 * GraphItemTypes masks and predicates such as ShouldSelectItem, and clicks raise item events
 * before falling back to canvas events and selection. Batch selection changes are bracketed by
 * n02L and L02y, whose shared depth counter lets only the outermost bracket raise
 * MultiSelectionStarted and MultiSelectionFinished, while cyclic-click state is kept across clicks
 * and reset when the hits, the graph or the install state change.
 */
namespace zxGs
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using zaldaNia.Controls;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;
	using zaldaNia.Graph.Styles;
	using zaldaNia.Utils;

	/// <summary>
	/// Abstract base with an internal constructor, so it can only be subclassed from within the
	/// same assembly.
	/// </summary>
	public abstract class cV5r : zgmI
	{
		/// <summary>
		/// Helper that carries the clipboard flag and serves the Copy command; it receives the
		/// input context on Install and is reset with rVLg on Uninstall.
		/// </summary>
		internal readonly iVl0 LV4F = new iVl0();
		/// <summary>
		/// Hit-test helper behind both s02C overloads; it is reset on Uninstall together with LV4F.
		/// </summary>
		internal readonly eVCl DV4Y = new eVCl();

		internal cV5r() {
			// Default command list; FV4W copies it into its collection on first access, and
			// OnCommandAdded/OnCommandRemoved only act on commands that appear here.
			XV4s = new List<ICommand>() {
				GraphCommands.SelectItem,
				GraphCommands.DeselectItem,
				GraphCommands.ToggleItemSelection,
				GraphCommands.DeselectAll,
				ApplicationCommands.SelectAll,
				ApplicationCommands.Copy
			};
		}

		#region ISelectionInputModeContext

		[CanBeNull]
		public virtual ox6I bS27 {
			// Both lookups read from the installed context g0lH, so what they return depends on
			// the current Install.
			get { return Xx6i.hx62(g0lH); }
		}

		[CanBeNull]
		public virtual U3Bf k0vv {
			get { return Xx6i.fx6J(g0lH); }
		}

		private DVlX<GxZi> selectionEventArgs;
		private ex9E selectionEventArgsContext;

		/// <summary>
		/// Returns a cached selection-args object so that nested batch operations for the same
		/// context pass the same instance to n02L and L02y.
		/// </summary>
		[Fxfb]
		protected virtual DVlX<GxZi> R0vH([CanBeNull] ex9E context)
		{
			// A new instance is built only when none exists yet or the context differs from the
			// cached one, so alternating contexts rebuild it on every call.
			if (selectionEventArgs == null || selectionEventArgsContext != context) {
				// A null context is replaced only for construction; the cache key stays null, so
				// repeated R0vH(null) calls keep returning the same object.
				var safeContext = context ?? SVoF.sVoY(this, null);
				selectionEventArgs = new DVlX<GxZi>(safeContext, k0vv);
			}
			selectionEventArgsContext = context;
			return selectionEventArgs;
		}

		#endregion

		#region HitTest

		/// <summary>
		/// Type groups probed by a single click, in order; with this default a bend under the
		/// pointer is offered before an edge label, an edge or a node at the same place.
		/// </summary>
		private GraphItemTypes[] clickHitTestOrder = new[] { GraphItemTypes.Bend, GraphItemTypes.EdgeLabel, GraphItemTypes.Edge, GraphItemTypes.Node, GraphItemTypes.NodeLabel, GraphItemTypes.PortLabel, GraphItemTypes.Port };

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public GraphItemTypes[] ClickHitTestOrder {
			get { return clickHitTestOrder; }
			set {
				if (null == value)
					throw new ArgumentNullException();
				clickHitTestOrder = value;
			}
		}

		/// <summary>
		/// Double-click order puts the three label types first, so a label on top of its owner gets
		/// the double click before the owner does.
		/// </summary>
		private GraphItemTypes[] doubleClickHitTestOrder = new[] { GraphItemTypes.EdgeLabel, GraphItemTypes.NodeLabel, GraphItemTypes.PortLabel, GraphItemTypes.Bend, GraphItemTypes.Edge, GraphItemTypes.Node, GraphItemTypes.Port };

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public GraphItemTypes[] DoubleClickHitTestOrder {
			get { return doubleClickHitTestOrder; }
			set {
				if (null == value)
					throw new ArgumentNullException();
				doubleClickHitTestOrder = value;
			}
		}

		/// <summary>
		/// When this recognizer matches, clicks and double clicks test GraphItemTypes.All as one
		/// group instead of the configured order.
		/// </summary>
		private dVfz detailSelectionRecognizer = dgi9.VgiJ;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public dVfz DetailSelectionRecognizer {
			get { return detailSelectionRecognizer; }
			set {
				if (null == value)
					throw new ArgumentNullException();
				detailSelectionRecognizer = value;
			}
		}

		/// <summary>
		/// When this recognizer matches, repeated clicks rotate through the stacked hits at the
		/// pointer (see j07G).
		/// </summary>
		private dVfz cyclicSelectionRecognizer = dgi9.kgi1;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public dVfz CyclicSelectionRecognizer {
			get { return cyclicSelectionRecognizer; }
			set {
				if (null == value)
					throw new ArgumentNullException();
				cyclicSelectionRecognizer = value;
			}
		}

		/// <summary>
		/// When this recognizer matches, v02K, C02a and f02f keep the existing selection instead of
		/// clearing it; unlike its siblings the setter has no null check, while those methods
		/// invoke the value directly.
		/// </summary>
		private dVfz multiSelectionRecognizer = dgi9.Vgik;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public dVfz MultiSelectionRecognizer {
			get { return multiSelectionRecognizer; }
			set { multiSelectionRecognizer = value; }
		}

		/// <summary>
		/// Types that take part in click and double-click hit testing; IsClickableType filters the
		/// hit-test order by it and IsClickableHit filters each hit.
		/// </summary>
		private GraphItemTypes clickableItems = GraphItemTypes.All;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public GraphItemTypes ClickableItems {
			get { return clickableItems; }
			set { clickableItems = value; }
		}

		/// <summary>
		/// Override hook for single-click eligibility; the base only tests the item against
		/// ClickableItems with XxZq.cxZ7.
		/// </summary>
		protected virtual bool j0vJ(
			[Fxfb] GxZi item)
		{
			return XxZq.cxZ7(ClickableItems, item);
		}

		/// <summary>
		/// Double-click eligibility defaults to single-click eligibility, so overriding j0vJ also
		/// changes double clicks unless this is overridden as well.
		/// </summary>
		protected virtual bool L0v1(
			[Fxfb] GxZi item)
		{
			return j0vJ(item);
		}

		/// <summary>
		/// Only nodes can become the current item unless this mask is widened.
		/// </summary>
		private GraphItemTypes focusableItems = GraphItemTypes.Node;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(GraphItemTypes.Node)]
		public GraphItemTypes FocusableItems {
			get { return focusableItems; }
			set { focusableItems = value; }
		}

		/// <summary>
		/// An item is focusable when its type is in FocusableItems and rV5o does not report it as
		/// void-styled; RaiseClick and the navigation filter from u0O4 use this.
		/// </summary>
		protected virtual bool T0vk(
			[Fxfb] GxZi item)
		{
			return XxZq.cxZ7(FocusableItems, item) && !rV5o(item);
		}

		private GraphItemTypes selectableItems = GraphItemTypes.All;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public GraphItemTypes SelectableItems {
			get { return selectableItems; }
			set { selectableItems = value; }
		}

		/// <summary>
		/// Optional extra condition that ShouldSelectItem consults last; null means no additional
		/// restriction.
		/// </summary>
		private Predicate<GxZi> selectablePredicate;

		[CanBeNull]
		public Predicate<GxZi> SV5h {
			get { return selectablePredicate; }
			set { selectablePredicate = value; }
		}

		/// <summary>
		/// All three conditions must hold; click, marquee, lasso, select-all, the select/toggle
		/// commands and the navigation filter all go through this check.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		protected virtual bool ShouldSelectItem([Fxfb] GxZi item)
		{
			return XxZq.cxZ7(SelectableItems, item)
			       && !rV5o(item)
			       && (SV5h == null || SV5h(item));
		}

		/// <summary>
		/// Narrows click selection only; marquee, lasso and commands ignore this mask.
		/// </summary>
		private GraphItemTypes clickSelectableItems = GraphItemTypes.All;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public GraphItemTypes ClickSelectableItems {
			get { return clickSelectableItems; }
			set { clickSelectableItems = value; }
		}

		protected virtual bool o0vA(
			[Fxfb] GxZi item)
		{
			return ShouldSelectItem(item) && XxZq.cxZ7(ClickSelectableItems, item);
		}

		/// <summary>
		/// C02a and f02f intersect this mask with SelectableItems, so a type must be in both for
		/// drag selection to pick it up.
		/// </summary>
		private GraphItemTypes marqueeSelectableItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.Bend;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public GraphItemTypes MarqueeSelectableItems {
			get { return marqueeSelectableItems; }
			set { marqueeSelectableItems = value; }
		}

		protected virtual bool h0vT(
			[Fxfb] GxZi item)
		{
			// Marquee and lasso use this as the per-item predicate, so items fail here when either
			// mask excludes them or ShouldSelectItem does.
			return XxZq.cxZ7(MarqueeSelectableItems, item)
			       && ShouldSelectItem(item);
		}

		/// <summary>
		/// On by default; when turned off, rV5o always returns false and void-styled items become
		/// focusable and selectable again.
		/// </summary>
		private bool ignoreVoidStyles = true;

		public bool RV5Y() {
			return ignoreVoidStyles;
		}

		public void jV5t(bool a) {
			ignoreVoidStyles = a;
		}

		/// <summary>
		/// Checks the style of the four item kinds below against the matching void style; items of
		/// any other kind are never treated as void.
		/// </summary>
		internal bool rV5o(GxZi a)
		{
			if (false == RV5Y())
				return false;

			if (a is INode) {
				var node = a as INode;
				return node.Style is VoidNodeStyle;
			} else if (a is txO9) {
				var edge = a as txO9;
				return edge.Style is VoidEdgeStyle;
			} else if (a is sxyv) {
				var label = a as sxyv;
				return label.Style is VoidLabelStyle;
			} else if (a is YxZ2) {
				var port = a as YxZ2;
				return port.Style is VoidPortStyle;
			}
			return false;
		}
		#endregion

		#region ContextMenuInputMode

		/// <summary>
		/// Child mode for context menus; it is lazily created and wired by the property below.
		/// </summary>
		private NgsU contextMenuInputMode;

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public NgsU ContextMenuInputMode {
			// The first read creates the mode with m0vp and wires it through E0vX with a null old
			// mode, so OnPopulateMenu is attached exactly once.
			get {
				if (null == contextMenuInputMode) {
					E0vX(null, contextMenuInputMode = m0vp());
				}
				return contextMenuInputMode;
			}
			set {
				// C# evaluates arguments left to right, so E0vX receives the old field value first
				// and the field already holds the new mode when E0vX runs; replacing is refused
				// while installed.
				if (contextMenuInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					E0vX(contextMenuInputMode, contextMenuInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual NgsU m0vp()
		{
			var mode = new NgsU();
			mode.wgsT(60);
			return mode;
		}

		/// <summary>
		/// Moves the OnPopulateMenu subscription from the old mode to the new one; both sides are
		/// null-guarded, so setting null only detaches.
		/// </summary>
		protected virtual void E0vX(
			[CanBeNull] NgsU oldMode,
			[Fxfb] NgsU newMode)
		{
			if (oldMode != null) {
				oldMode.ngn0(OnPopulateMenu);
			}
			if (newMode != null) {
				newMode.AgnS(OnPopulateMenu);
			}
		}

		/// <summary>
		/// By default only nodes and edges can contribute context menus.
		/// </summary>
		private GraphItemTypes contextMenuItems = GraphItemTypes.Node | GraphItemTypes.Edge;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(GraphItemTypes.Node | GraphItemTypes.Edge)]
		public GraphItemTypes ContextMenuItems {
			get { return contextMenuItems; }
			set { contextMenuItems = value; }
		}

		/// <summary>
		/// Item filter for the context menu; it reads the field, so it tracks ContextMenuItems.
		/// </summary>
		protected virtual bool u0vD(
			[Fxfb] GxZi item)
		{
			return XxZq.cxZ7(contextMenuItems, item);
		}

		/// <summary>
		/// Fills the menu for the first candidate item whose handler reports it handled, and falls
		/// back to a canvas-level request only when no candidate item was found at all.
		/// </summary>
		private void OnPopulateMenu(object sender, kgs8 c)
		{
			// Another listener has already handled the request, and nothing is done then or when
			// ContextMenuItems is None.
			if (c.Hgsl())
				return;
			if (ContextMenuItems == GraphItemTypes.None)
				return;

			var handled = false;
			IEnumerable<GxZi> context = Enumerable.Empty<GxZi>();
			// Keyboard path: candidates are the selected items that pass u0vD; when nothing is
			// selected, the GraphControl current item is used; the menu is placed over the bounds
			// of those items, and an empty list gives Rect.Empty.
			if (c.bgsL() == xgsb.Keyboard) {
				var list = new List<GxZi>();
				if (k0vv != null && k0vv.Any()) {
					list.AddRange(k0vv.Where(u0vD));
					context = list;
				} else if (Canvas is GraphControl) {
					var item = ((GraphControl) Canvas).CurrentItem;
					if (item != null && u0vD(item)) {
						list.Add(item);
						context = list;
					}
				}
				c.Menu.PlacementRectangle = GetMenuBounds(list);
			} else {
				// Pointer path: hits at the pointer location, with contextMenuItems used as a
				// single type group.
				context = s02C(c.Context, c.Jgsa(), new [] { contextMenuItems }, u0vD);
			}

			foreach (var item in context) {
				var args = new dSxM<GxZi>(E01X(), c.Jgsa(), c.Menu, c.bgsL(), item);
				// handled turns true as soon as any item was offered, even if no handler filled
				// the menu, which suppresses the canvas fallback below.
				handled = true;
				q0vm(args);
				// The first item whose handler reports handled copies its result into the request
				// and stops the loop, so later items never see it.
				if (!args.Hgsl()) continue;
				// the menu was populated
				c.Wgs4(args.igs5());
				c.igsr(true);
				break;
			}

			if (c.Hgsl() || handled)
				return;

			// For keyboard requests the menu is anchored at the viewport center, otherwise at the
			// pointer location.
			var menuLocation = c.bgsL() == xgsb.Keyboard ? Canvas.Viewport.Center : c.Jgsa();
			var canvasArgs = new dSxM<GxZi>(E01X(), menuLocation, c.Menu, c.bgsL(), null);
			q0vm(canvasArgs);
			if (!canvasArgs.Hgsl())
				return;
			c.Ygsf(menuLocation);
			c.Wgs4(canvasArgs.igs5());
			c.igsr(true);
		}

		/// <summary>
		/// Union of the menu bounds of all items; when no item adds anything, the union is empty
		/// and Rect.Empty is returned.
		/// </summary>
		private Rect GetMenuBounds(IEnumerable<GxZi> context)
		{
			var r = RectD.Empty;
			foreach (var item in context) {
				r = RectD.Add(r, GetItemMenuBounds(item));
			}
			return r.vxrX() ? Rect.Empty : r.XxrA();
		}

		/// <summary>
		/// World bounds per item kind: node layout, label geometry, a 1x1 box at a port or WxLX
		/// location, or the bounds from the edge renderer's bounds provider.
		/// </summary>
		private RectD GetItemMenuBounds(GxZi item) {
			var result = RectD.Empty;
			if (item is INode) {
				result = mxor.cxoI(((INode) item).Layout);
			} else if (item is sxyv) {
				result = G3OP.N3Ob(Xx6i.Lxv3((sxyv) item));
			} else if (item is YxZ2) {
				result = RectD.Kxrp(Xx6i.yxvw((YxZ2) item), new SizeD(1, 1));
			} else if (item is WxLX) {
				result = RectD.Kxrp(cxou.Ux5E(((WxLX) item).Location), new SizeD(1, 1));
			} else if (item is txO9) {
				var edge = (txO9) item;
				result = edge.Style.Renderer.GetBoundsProvider(edge, edge.Style).GetBounds(g0lH);
			}

			// In this branch the bounds are clamped to the viewport in world coordinates and the
			// two clamped corners are converted with ExNo.
			if (Canvas == null || !Canvas.OxIY()) {
				RectD viewport = Canvas.Viewport;
				// Example: viewport X from 0 to 500 and item X from 450 with width 100 give newX1
				// = 450 and newXMax = 500.
				var newX1 = Math.Max(viewport.X, result.X);
				var newY1 = Math.Max(viewport.Y, result.Y);
				var newXMax = Math.Min(viewport.QxrF, result.X + result.Width);
				var newYMax = Math.Min(viewport.kxrY, result.Y + result.Height);

				var topLeft = Canvas != null ? Canvas.ExNo(new PointD(newX1, newY1)) : new PointD(newX1, newY1);
				var bottomRight = Canvas != null ? Canvas.ExNo(new PointD(newXMax, newYMax)) : new PointD(newXMax, newYMax);
				return new RectD(
					topLeft.X,
					topLeft.Y,
					bottomRight.X - topLeft.X,
					bottomRight.Y - topLeft.Y);
			}

			// clip the bounds based on the visible part in view coordinates
			var localTopLeft = Canvas.ExNo(result.TopLeft);
			// Converting all four corners and adding them into one rectangle gives a box that
			// covers the transformed item rectangle in view coordinates.
			var localTopRight = Canvas.ExNo(result.TopRight);
			var localBottomRight = Canvas.ExNo(result.BottomRight);
			var localBottomLeft = Canvas.ExNo(result.BottomLeft);

			RectD newResult = RectD.Empty;
			newResult += localTopLeft;
			newResult += localTopRight;
			newResult += localBottomRight;
			newResult += localBottomLeft;

			// The box counts as invisible when it lies entirely left of, right of, above or below
			// the control's inner area.
			if (newResult.QxrF <= 0 || newResult.X >= Canvas.InnerSize.Width
			    || newResult.kxrY <= 0 || newResult.Y >= Canvas.InnerSize.Height) {
				// not visible: center the bounds in the control
				var newX = Canvas.InnerSize.Width / 2 - newResult.Width / 2;
				// Example: inner width 800 and a box 100 wide give newX = 400 - 50 = 350, so the
				// box is centered horizontally.
				var newY = Canvas.InnerSize.Height / 2 - newResult.Height / 2;
				return new RectD(newX, newY, newResult.Width, newResult.Height);
			}

			// Partly visible boxes are clipped to the inner area; for example, X from -50 to 100
			// with width 800 gives left 0, right 100 and width 100.
			var left = Math.Max(0, newResult.X);
			var top = Math.Max(0, newResult.Y);
			var right = Math.Min(Canvas.InnerSize.Width, newResult.QxrF);
			var bottom = Math.Min(Canvas.InnerSize.Height, newResult.kxrY);
			return new RectD(left, top, right - left, bottom - top);
		}

		private EventHandler<dSxM<GxZi>> populateItemContextMenuHandler;

		/// <summary>
		/// Raises the per-item context-menu request to subscribers added through tV4P; override to
		/// intercept before they run.
		/// </summary>
		protected virtual void q0vm([Fxfb] dSxM<GxZi> args)
		{
			if (populateItemContextMenuHandler != null) {
				populateItemContextMenuHandler(this, args);
			}
		}

		/// <summary>
		/// Lock-free add: Delegate.Combine builds a new list and CompareExchange swaps it in only
		/// if the field still holds the list that was read, otherwise the loop retries with the
		/// current value.
		/// </summary>
		public void tV4P(EventHandler<dSxM<GxZi>> a) {
			EventHandler<dSxM<GxZi>> c = populateItemContextMenuHandler;
			EventHandler<dSxM<GxZi>> f;
			do {
				f = c;
				EventHandler<dSxM<GxZi>> g = (EventHandler<dSxM<GxZi>>)
					Delegate.Combine(f, a);
				c = Interlocked.CompareExchange(ref populateItemContextMenuHandler, g, f);
			} while (c != f);
		}

		/// <summary>
		/// Same retry loop as tV4P, but with Delegate.Remove; removing a handler that is not
		/// subscribed leaves the list unchanged.
		/// </summary>
		public void JV4E(EventHandler<dSxM<GxZi>> a) {
			EventHandler<dSxM<GxZi>> c = populateItemContextMenuHandler;
			EventHandler<dSxM<GxZi>> f;
			do {
				f = c;
				EventHandler<dSxM<GxZi>> g = (EventHandler<dSxM<GxZi>>)
					Delegate.Remove(f, a);
				c = Interlocked.CompareExchange(ref populateItemContextMenuHandler, g, f);
			} while (c != f);
		}

		#endregion

		#region MouseHoverInputMode

		/// <summary>
		/// Child mode for hover tooltips; it is lazily created and wired like the context-menu
		/// mode.
		/// </summary>
		private MouseHoverInputMode mouseHoverInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public MouseHoverInputMode MouseHoverInputMode {
			get {
				if (null == mouseHoverInputMode) {
					W0vs(null, mouseHoverInputMode = v0vn());
				}
				return mouseHoverInputMode;
			}
			set {
				if (mouseHoverInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					W0vs(mouseHoverInputMode, mouseHoverInputMode = value);
				}
			}
		}

		/// <summary>
		/// Moves the OnQueryToolTip subscription from the old mode to the new one; both sides are
		/// null-guarded.
		/// </summary>
		protected virtual void W0vs([CanBeNull] MouseHoverInputMode oldMode, [Fxfb] MouseHoverInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.ogzh(OnQueryToolTip);
			}
			if (newMode != null) {
				newMode.RgzF(OnQueryToolTip);
			}
		}

		[Fxfb]
		protected virtual MouseHoverInputMode v0vn()
		{
			var mode = new MouseHoverInputMode();
			mode.Fgz5(100);
			return mode;
		}

		/// <summary>
		/// Every item type except bends can contribute a tooltip by default.
		/// </summary>
		private GraphItemTypes toolTipItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel)]
		public GraphItemTypes ToolTipItems {
			get { return toolTipItems; }
			set { toolTipItems = value; }
		}

		protected virtual bool S0vF([Fxfb] GxZi item)
		{
			return XxZq.cxZ7(toolTipItems, item);
		}

		/// <summary>
		/// Offers the tooltip request to each item hit at the location in turn; the first item
		/// whose handler reports handled supplies the tooltip.
		/// </summary>
		private void OnQueryToolTip(object sender, Bgz3 c)
		{
			if (c.vgzb())
				return;
			if (ToolTipItems == GraphItemTypes.None)
				return;

			foreach (var item in s02C(c.Context, c.SgzV(), new [] { toolTipItems }, S0vF)) {
				// Item args are prefilled with the current tooltip values and start unhandled, so
				// a handler sees what is already there and must mark the args handled for its
				// value to be used.
				var args = new wSxj<GxZi>(E01X(), c.SgzV(), item) { ToolTip = c.ToolTip, zgzB = c.zgzB };
				args.GgzR(false);
				u0vh(args);
				if (args.vgzb()) {
					c.ToolTip = args.ToolTip;
					c.zgzB = args.zgzB;
					c.GgzR(true);
					return;
				}
			}
		}

		private EventHandler<wSxj<GxZi>> queryItemToolTipHandler;

		protected virtual void u0vh([Fxfb] wSxj<GxZi> args)
		{
			if (queryItemToolTipHandler != null) {
				queryItemToolTipHandler(this, args);
			}
		}

		public void EV4w(EventHandler<wSxj<GxZi>> a) {
			EventHandler<wSxj<GxZi>> c = queryItemToolTipHandler;
			EventHandler<wSxj<GxZi>> f;
			do {
				f = c;
				EventHandler<wSxj<GxZi>> g = (EventHandler<wSxj<GxZi>>)
					Delegate.Combine(f, a);
				c = Interlocked.CompareExchange(ref queryItemToolTipHandler, g, f);
			} while (c != f);
		}

		public void lV4x(EventHandler<wSxj<GxZi>> a) {
			EventHandler<wSxj<GxZi>> c = queryItemToolTipHandler;
			EventHandler<wSxj<GxZi>> f;
			do {
				f = c;
				EventHandler<wSxj<GxZi>> g = (EventHandler<wSxj<GxZi>>)
					Delegate.Remove(f, a);
				c = Interlocked.CompareExchange(ref queryItemToolTipHandler, g, f);
			} while (c != f);
		}

		#endregion

		#region ClickInputMode and TapInputMode

		/// <summary>
		/// Child mode for mouse clicks; it is lazily created and wired to OnClicked and
		/// OnDoubleClicked.
		/// </summary>
		private wgXY clickInputMode;

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public wgXY ClickInputMode {
			get {
				if (null == clickInputMode) {
					k0vt(null, clickInputMode = f0vY());
				}
				return clickInputMode;
			}
			set {
				if (clickInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					k0vt(clickInputMode, clickInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual wgXY f0vY()
		{
			var mode = new wgXY();
			mode.FgD8(10);
			// Both left and right buttons are accepted, so right clicks also reach OnClicked and
			// can raise ItemRightClicked.
			mode.HgDi = WVdP.Left | WVdP.Right;
			return mode;
		}

		/// <summary>
		/// OnClicked and OnDoubleClicked are each attached to two events of the click mode; removal
		/// mirrors the same four events, so any added subscription must be added to both halves.
		/// </summary>
		protected virtual void k0vt([CanBeNull] wgXY oldMode, [Fxfb] wgXY newMode)
		{
			if (oldMode != null) {
				oldMode.egDD(OnClicked);
				oldMode.vgDn(OnClicked);
				oldMode.VgDz(OnDoubleClicked);
				oldMode.vgmE(OnDoubleClicked);
			}
			if (newMode != null) {
				newMode.CgDX(OnClicked);
				newMode.bgDs(OnClicked);
				newMode.pgDu(OnDoubleClicked);
				newMode.KgmP(OnDoubleClicked);
			}
		}

		/// <summary>
		/// Child mode for touch taps; it is lazily created and wired to OnTapped and
		/// OnDoubleTapped.
		/// </summary>
		private RSwb tapInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public RSwb TapInputMode {
			get {
				if (null == tapInputMode) {
					F0vz(null, tapInputMode = D0vu());
				}
				return tapInputMode;
			}
			set {
				if (tapInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					F0vz(tapInputMode, tapInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual RSwb D0vu()
		{
			var mode = new RSwb();
			mode.XSwr(20);
			return mode;
		}

		/// <summary>
		/// Moves the OnTapped and OnDoubleTapped subscriptions from the old tap mode to the new
		/// one.
		/// </summary>
		protected virtual void F0vz([CanBeNull] RSwb oldMode, [Fxfb] RSwb newMode)
		{
			if (oldMode != null) {
				oldMode.MSwT(OnTapped);
				oldMode.cSwD(OnDoubleTapped);
			}
			if (newMode != null) {
				newMode.fSwA(OnTapped);
				newMode.LSwX(OnDoubleTapped);
			}
		}

		/// <summary>
		/// A click that is already handled is ignored; otherwise the result of j07G becomes the
		/// handled state of the click.
		/// </summary>
		private void OnClicked([Fxfb] object sender, [Fxfb] f3bg args)
		{
			if (args.u3bM())
				return;
			args.u3bB(j07G(args.Context, args, args.Location, args.D3b0(), args.w3bR(), args.c3bK()));
		}

		/// <summary>
		/// Taps carry no modifier keys or mouse buttons, so they pass ModifierKeys.None and
		/// WVdP.None into the shared click path.
		/// </summary>
		private void OnTapped(object sender, rgFf args)
		{
			if (args.ngFL())
				return;
			args.ugFy(j07G(args.Context, args, args.Location, ModifierKeys.None, WVdP.None, args.HgFl()));
		}

		private void OnDoubleClicked(object sender, f3bg args)
		{
			if (args.u3bM())
				return;
			args.u3bB(HandleDoubleClick(args.Context, args, args.Location, args.D3b0(), args.w3bR(), args.c3bK()));
		}

		private void OnDoubleTapped(object sender, rgFf args)
		{
			if (args.ngFL())
				return;
			args.ugFy(HandleDoubleClick(args.Context, args, args.Location, ModifierKeys.None, WVdP.None, args.HgFl()));
		}

		#endregion

		#region Item Selection

		private List<GxZi> cyclicItems;
		private int cyclicIndex = -1;

		/// <summary>
		/// Single click or tap: hit-test and offer the hits to the item events in order, then fall
		/// back to canvas events, and finally clear the selection on a left click or tap. Returns
		/// whether the input was handled.
		/// </summary>
		internal virtual bool j07G(ex9E context, EventArgs eventArgs, PointD location, ModifierKeys modifiers, WVdP buttons, int clickCount)
		{
			bool isClick = eventArgs is f3bg;
			bool isTap = eventArgs is rgFf;
			bool leftButton;
			// Taps always count as left-button input; clicks count only when the left button is
			// among the buttons; any other event args count as neither.
			if (isTap) {
				leftButton = true;
			} else if (isClick) {
				leftButton = (buttons & WVdP.Left) == WVdP.Left;
			} else {
				leftButton = false;
			}

			bool detail = DetailSelectionRecognizer.Invoke(context.Q0Zo, eventArgs);
			bool cyclic = CyclicSelectionRecognizer.Invoke(context.Q0Zo, eventArgs);
			// For a cyclic click the originating click or tap mode in context.C0yJ is notified
			// through OV5i before hit testing.
			if (cyclic) {
				OV5i(context);
			}

			// With detail selection every item type is tested as one group; otherwise the
			// configured order is used, dropping groups that are not clickable.
			var order = detail ? new [] { GraphItemTypes.All } : ClickHitTestOrder;
			var types = order.Where(IsClickableType).ToArray();
			bool found = false;
			IEnumerable<GxZi> hits = s02C(context, location, types, IsClickableHit);
			// Cyclic path: the hits are materialised and rotated so the cycle starts after the
			// item handled last time.
			if (cyclic) {
				var hitList = hits.ToList();
				// If the hits differ from the remembered list by count, order or identity, the
				// cycle restarts; wV56 sets the index back to -1.
				if (cyclicItems != null && !SameItems(hitList, cyclicItems)) {
					wV56();
				}
				if (cyclicItems == null) {
					cyclicItems = hitList;
				}
				if (hitList.Count > 0) {
					// start with the next item in the cycle
					cyclicIndex = (cyclicIndex + 1) % hitList.Count;
					var rotated = new List<GxZi>(hitList.Count);
					for (int index = cyclicIndex; index < hitList.Count; index++) {
						rotated.Add(hitList[index]);
					}
					for (int index = 0; index < cyclicIndex; index++) {
						rotated.Add(hitList[index]);
					}
					hits = rotated;
				} else {
					hits = hitList;
				}
			} else {
				wV56();
			}

			// One fresh args object is created with this mode's own context E01X() and reused for
			// every hit, so the handled flag set by one item ends the loop.
			EventArgs itemEventArgs = null;
			if (eventArgs is rgFf) {
				var tap = (rgFf) eventArgs;
				itemEventArgs = new rgFf(E01X(), tap.Location, tap.HgFl());
			} else if (eventArgs is f3bg) {
				var click = (f3bg) eventArgs;
				itemEventArgs = new f3bg(E01X(), click.Location, click.D3b0(), click.w3bR(), click.c3bK());
			}

			foreach (var item in hits) {
				found = true;
				bool handled = false;
				if (eventArgs is rgFf) {
					F02W(item, (rgFf) itemEventArgs);
					handled = ((rgFf) itemEventArgs).ngFL();
				} else if (eventArgs is f3bg) {
					Click(item, (f3bg) itemEventArgs);
					handled = ((f3bg) itemEventArgs).u3bM();
				}
				if (handled)
					return true;
				if (cyclic) {
					// Unhandled items advance the index, so the next click starts after the item
					// that did handle it; with [A,B,C] where A passes and B handles, the index
					// goes 0 to 1, and the next click uses 2 and order C,A,B.
					cyclicIndex = (cyclicIndex + 1) % cyclicItems.Count;
				}
			}

			// Nothing was hit: a tap first raises CanvasTapped, and then both taps and clicks
			// raise CanvasClicked with newly built args.
			if (!found) {
				if (isTap) {
					var tapArgs = new rgFf(E01X(), location, clickCount);
					D020(tapArgs);
					if (tapArgs.ngFL())
						return true;
				}
				var clickArgs = new f3bg(E01X(), location, modifiers, buttons, clickCount);
				f02S(clickArgs);
				if (clickArgs.u3bM())
					return true;
			}

			// Only left clicks and taps can clear the selection, and only when something is
			// selected; v02K decides whether it really clears.
			if (!leftButton)
				return false;
			if (k0vv == null || !k0vv.Any())
				return false;
			return v02K(context);
		}

		/// <summary>
		/// True only when both lists hold the same instances in the same order.
		/// </summary>
		private static bool SameItems(IList<GxZi> a, IList<GxZi> c)
		{
			if (a.Count != c.Count)
				return false;
			for (int i = 0; i < a.Count; i++) {
				if (!ReferenceEquals(a[i], c[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Double click or double tap: no cyclic handling. When some item was hit but none handled
		/// the event, it returns false without raising canvas events; canvas events are raised only
		/// when nothing was hit.
		/// </summary>
		private bool HandleDoubleClick(ex9E context, EventArgs eventArgs, PointD location, ModifierKeys modifiers, WVdP buttons, int clickCount)
		{
			bool isClick = eventArgs is f3bg;
			bool isTap = eventArgs is rgFf;
			var order = detailSelectionRecognizer.Invoke(context.Q0Zo, eventArgs)
				? new [] { GraphItemTypes.All }
				: doubleClickHitTestOrder;
			var types = order.Where(IsDoubleClickableType).ToArray();
			bool found = false;
			EventArgs itemEventArgs = null;
			if (isTap) {
				var tap = (rgFf) eventArgs;
				itemEventArgs = new rgFf(E01X(), tap.Location, tap.HgFl());
			} else if (isClick) {
				var click = (f3bg) eventArgs;
				itemEventArgs = new f3bg(E01X(), click.Location, click.D3b0(), click.w3bR(), click.c3bK());
			}

			foreach (var item in s02C(context, location, types, IsDoubleClickableHit)) {
				found = true;
				bool handled = false;
				if (isTap) {
					var tapArgs = (rgFf) itemEventArgs;
					D07K(item, tapArgs);
					handled = tapArgs.ngFL();
				} else if (isClick) {
					var clickArgs = (f3bg) itemEventArgs;
					J07j(item, clickArgs);
					handled = clickArgs.u3bM();
				}
				if (handled)
					return true;
			}

			if (found)
				return false;

			if (isTap) {
				var canvasTapArgs = new rgFf(E01X(), location, clickCount);
				D020(canvasTapArgs);
				if (canvasTapArgs.ngFL())
					return true;
			}
			var canvasClickArgs = new f3bg(E01X(), location, modifiers, buttons, clickCount);
			f02S(canvasClickArgs);
			return canvasClickArgs.u3bM();
		}

		/// <summary>
		/// Wraps a tap into item args and marks the tap handled when RaiseClick reports handled.
		/// </summary>
		protected virtual void F02W([Fxfb] GxZi item, [Fxfb] rgFf args)
		{
			var itemArgs = new rgFK<GxZi>(item, args.Context, args.Location, args.HgFl());
			if (RaiseClick(null, itemArgs)) {
				args.ugFy(true);
			}
		}

		/// <summary>
		/// Wraps a click into item args and marks the click handled when RaiseClick reports
		/// handled.
		/// </summary>
		protected virtual void Click([Fxfb] GxZi item, [Fxfb] f3bg args)
		{
			var itemArgs = new jSjW<GxZi>(item, args.Context, args.Location, args.D3b0(), args.w3bR(), args.c3bK());
			if (RaiseClick(itemArgs, null)) {
				args.u3bB(true);
			}
		}

		/// <summary>
		/// Exactly one of the two args is expected to be non-null; it decides between the click and
		/// tap variants of the item events.
		/// </summary>
		private bool RaiseClick([CanBeNull] jSjW<GxZi> clickArgs, [CanBeNull] rgFK<GxZi> tapArgs)
		{
			bool isClick = clickArgs != null;
			bool isTap = tapArgs != null;
			GxZi item = isClick ? clickArgs.Item : tapArgs.Item;
			ex9E context = isClick ? clickArgs.Context : tapArgs.Context;

			// For clickable items the button-specific or tap event is raised first, then
			// ItemClicked with the same args, whose loop skips every handler once the args are
			// handled.
			if (j0vJ(item)) {
				if (isClick && (clickArgs.w3bR() & WVdP.Left) == WVdP.Left) {
					q02E(clickArgs);
				} else if (isClick && (clickArgs.w3bR() & WVdP.Right) == WVdP.Right) {
					l02c(clickArgs);
				} else if (isTap) {
					c02w(tapArgs);
					var converted = new jSjW<GxZi>(item, context, tapArgs.Location, ModifierKeys.None, WVdP.None, tapArgs.HgFl());
					converted.u3bB(tapArgs.ngFL());
					clickArgs = converted;
				}
				h02P(clickArgs);
			}

			// A tap on a non-clickable item is still converted, so the selection step can run for
			// it.
			if (clickArgs == null) {
				var converted = new jSjW<GxZi>(item, context, tapArgs.Location, ModifierKeys.None, WVdP.None, tapArgs.HgFl());
				converted.u3bB(tapArgs.ngFL());
				clickArgs = converted;
			}

			// Selection happens only when no handler took the click and the buttons are None
			// (taps) or include Left; an unhandled right click on a node therefore leaves the
			// selection alone.
			if (!clickArgs.u3bM()
			    && (clickArgs.w3bR() == WVdP.None || (clickArgs.w3bR() & WVdP.Left) == WVdP.Left)) {
				// A focusable item becomes current even when it is not click-selectable, and the
				// click then counts as handled either way.
				if (T0vk(item)) {
					SetCurrentItem(item);
					if (o0vA(item)) {
						SelectItem(context, item);
					}
					clickArgs.u3bB(true);
				} else if (o0vA(item)) {
					SelectItem(context, item);
					clickArgs.u3bB(true);
				}
			}
			return clickArgs.u3bM();
		}

		protected virtual void D07K([Fxfb] GxZi item, [Fxfb] rgFf args)
		{
			var itemArgs = new rgFK<GxZi>(item, args.Context, args.Location, args.HgFl());
			if (RaiseDoubleClick(null, itemArgs)) {
				args.ugFy(true);
			}
		}

		/// <summary>
		/// Wraps a double click into item args and marks the original args handled when
		/// RaiseDoubleClick reports handled.
		/// </summary>
		protected virtual void J07j([Fxfb] GxZi item, [Fxfb] f3bg args)
		{
			var itemArgs = new jSjW<GxZi>(item, args.Context, args.Location, args.D3b0(), args.w3bR(), args.c3bK());
			if (RaiseDoubleClick(itemArgs, null)) {
				args.u3bB(true);
			}
		}

		/// <summary>
		/// Double-click counterpart of RaiseClick: it raises the specific and then the general
		/// double-click events but never changes focus or selection.
		/// </summary>
		private bool RaiseDoubleClick([CanBeNull] jSjW<GxZi> clickArgs, [CanBeNull] rgFK<GxZi> tapArgs)
		{
			bool isClick = clickArgs != null;
			bool isTap = tapArgs != null;
			GxZi item = isClick ? clickArgs.Item : tapArgs.Item;

			if (L0v1(item)) {
				if (isClick && (clickArgs.w3bR() & WVdP.Left) == WVdP.Left) {
					Y023(clickArgs);
				} else if (isClick && (clickArgs.w3bR() & WVdP.Right) == WVdP.Right) {
					B02V(clickArgs);
				} else if (isTap) {
					c02g(tapArgs);
					var converted = new jSjW<GxZi>(item, tapArgs.Context, tapArgs.Location, ModifierKeys.None, WVdP.None, tapArgs.HgFl());
					converted.u3bB(tapArgs.ngFL());
					clickArgs = converted;
				}
				I02x(clickArgs);
			}
			return clickArgs.u3bM();
		}

		/// <summary>
		/// Forwards a cyclic click to the click or tap mode that produced it, depending on the type
		/// of context.C0yJ; other parents are ignored.
		/// </summary>
		internal void OV5i([Fxfb] ex9E context) {
			if (context.C0yJ is wgXY)
				((wgXY) context.C0yJ).NgDG();
			else if (context.C0yJ is RSwb)
				((RSwb) context.C0yJ).vSwl();
		}

		/// <summary>
		/// Index -1 makes the next cyclic click's increment start at 0.
		/// </summary>
		internal void wV56() {
			cyclicItems = null;
			cyclicIndex = -1;
		}

		/// <summary>
		/// Handlers run from the last subscribed to the first and stop once the args are handled;
		/// the other item and canvas raise methods below use the same order.
		/// </summary>
		protected virtual void h02P([Fxfb] jSjW<GxZi> args)
		{
			if (ItemClicked != null) {
				var handlers = ItemClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void q02E([Fxfb] jSjW<GxZi> args)
		{
			if (ItemLeftClicked != null) {
				var handlers = ItemLeftClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void l02c([Fxfb] jSjW<GxZi> args)
		{
			if (ItemRightClicked != null) {
				var handlers = ItemRightClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void c02w([Fxfb] rgFK<GxZi> args)
		{
			if (ItemTapped != null) {
				var handlers = ItemTapped.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.ngFL(); i--) {
					((EventHandler<rgFK<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void I02x([Fxfb] jSjW<GxZi> args)
		{
			if (ItemDoubleClicked != null) {
				var handlers = ItemDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void Y023([Fxfb] jSjW<GxZi> args)
		{
			if (ItemLeftDoubleClicked != null) {
				var handlers = ItemLeftDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void B02V([Fxfb] jSjW<GxZi> args)
		{
			if (ItemRightDoubleClicked != null) {
				var handlers = ItemRightDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<jSjW<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void c02g([Fxfb] rgFK<GxZi> args)
		{
			if (ItemDoubleTapped != null) {
				var handlers = ItemDoubleTapped.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.ngFL(); i--) {
					((EventHandler<rgFK<GxZi>>) handlers[i])(this, args);
				}
			}
		}

		/// <summary>
		/// Raised for clicks and taps on empty canvas; taps reach it when CanvasTapped leaves them
		/// unhandled.
		/// </summary>
		protected virtual void f02S([Fxfb] f3bg args)
		{
			if (CanvasClicked != null) {
				var handlers = CanvasClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.u3bM(); i--) {
					((EventHandler<f3bg>) handlers[i])(this, args);
				}
			}
		}

		protected virtual void D020([Fxfb] rgFf args)
		{
			if (CanvasTapped != null) {
				var handlers = CanvasTapped.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.ngFL(); i--) {
					((EventHandler<rgFf>) handlers[i])(this, args);
				}
			}
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemLeftClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemRightClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<rgFK<GxZi>> ItemTapped;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemDoubleClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemLeftDoubleClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<jSjW<GxZi>> ItemRightDoubleClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<rgFK<GxZi>> ItemDoubleTapped;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<f3bg> CanvasClicked;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<rgFf> CanvasTapped;

		#endregion

		#region MarqueeSelection

		/// <summary>
		/// Child mode for rectangular drag selection; it is lazily created and wired to
		/// OnMarqueeDragFinished.
		/// </summary>
		private MarqueeSelectionInputMode marqueeSelectionInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public MarqueeSelectionInputMode MarqueeSelectionInputMode {
			get {
				if (null == marqueeSelectionInputMode) {
					P02M(null, marqueeSelectionInputMode = d02e());
				}
				return marqueeSelectionInputMode;
			}
			set {
				if (marqueeSelectionInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					P02M(marqueeSelectionInputMode, marqueeSelectionInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual MarqueeSelectionInputMode d02e()
		{
			var mode = new MarqueeSelectionInputMode();
			mode.igtk(50);
			return mode;
		}

		/// <summary>
		/// Moves the OnMarqueeDragFinished subscription from the old marquee mode to the new one.
		/// </summary>
		protected virtual void P02M(
			[CanBeNull] MarqueeSelectionInputMode oldMode,
			[Fxfb] MarqueeSelectionInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.Egu8(OnMarqueeDragFinished);
			}
			if (newMode != null) {
				newMode.Qguj(OnMarqueeDragFinished);
			}
		}

		#endregion

		#region LassoSelection

		private LassoSelectionInputMode lassoSelectionInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public LassoSelectionInputMode LassoSelectionInputMode {
			get {
				if (null == lassoSelectionInputMode) {
					a02b(null, lassoSelectionInputMode = p02B());
				}
				return lassoSelectionInputMode;
			}
			set {
				if (lassoSelectionInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					a02b(lassoSelectionInputMode, lassoSelectionInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual LassoSelectionInputMode p02B()
		{
			var mode = new LassoSelectionInputMode();
			mode.LghT(49);
			// The lasso mode is created disabled, so lasso selection stays off until Enabled is
			// set.
			mode.Enabled = false;
			return mode;
		}

		/// <summary>
		/// Moves the OnLassoFinished subscription from the old lasso mode to the new one.
		/// </summary>
		protected virtual void a02b(
			[CanBeNull] LassoSelectionInputMode oldMode,
			[Fxfb] LassoSelectionInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.ugYo(OnLassoFinished);
			}
			if (newMode != null) {
				newMode.ygYr(OnLassoFinished);
			}
		}

		#endregion

		#region NavigationInputMode

		private jV4z navigationInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public jV4z NavigationInputMode {
			get {
				if (null == navigationInputMode) {
					h02G(null, navigationInputMode = W02R());
				}
				return navigationInputMode;
			}
			set {
				if (navigationInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					h02G(navigationInputMode, navigationInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual jV4z W02R()
		{
			var mode = new jV4z();
			mode.DV9l(55);
			return mode;
		}

		/// <summary>
		/// Empty hook called when the navigation mode is created or replaced.
		/// </summary>
		protected virtual void h02G([CanBeNull] jV4z oldMode, [Fxfb] jV4z newMode) {}

		#endregion

		#region SelectionOperations

		/// <summary>
		/// Keeps the selection and returns false when the multi-selection recognizer matches the
		/// canvas's last event; otherwise it clears and returns true, which j07G reports as
		/// handled.
		/// </summary>
		protected virtual bool v02K(
			[Fxfb] ex9E context)
		{
			var recognizer = MultiSelectionRecognizer;
			var canvas = context.Q0Zo;
			EventArgs lastEvent = context.Q0Zo != null ? context.Q0Zo.FxIq : null;
			if (recognizer.Invoke(canvas, lastEvent))
				return false;
			o02j();
			return true;
		}

		/// <summary>
		/// Clears the whole selection inside one batch bracket, so listeners see a single
		/// started/finished pair.
		/// </summary>
		public virtual void o02j()
		{
			var selectionEventArgs = R0vH(null);
			n02L(selectionEventArgs);
			k0vv.Clear();
			L02y(selectionEventArgs);
		}

		/// <summary>
		/// Called by RaiseClick when a clicked item should be selected; the base does nothing, so
		/// subclasses decide how a click selects.
		/// </summary>
		internal virtual void SelectItem(ex9E context, GxZi item) {}

		public virtual void SetCurrentItem([CanBeNull] GxZi item)
		{
			// Reading NavigationInputMode creates it when needed, so this works before the mode
			// has been installed.
			NavigationInputMode.SetCurrentItem(item);
		}

		/// <summary>
		/// Changes one item's selected state inside its own bracket; inside an outer batch this
		/// raises no extra events because of the depth counter.
		/// </summary>
		public virtual void l028(
			[Fxfb] GxZi item,
			bool select)
		{
			var selectionEventArgs = R0vH(null);
			n02L(selectionEventArgs);
			k0vv.SetSelected(item, select);
			L02y(selectionEventArgs);
		}

		private void OnMarqueeDragFinished(object sender, wgzW c)
		{
			// When the finished drag reports a path, the lasso routine selects by that path;
			// otherwise the rectangle is used.
			if (c.mgzc()) {
				f02f(g0lH, c.Path);
				return;
			}
			C02a(g0lH, c.Rectangle);
		}

		public void JV52(RectD rect)
		{
			C02a(g0lH, rect);
		}

		/// <summary>
		/// Marquee selection: clears unless multi-selecting, then selects every eligible item of
		/// each enabled type inside rect, all within one batch.
		/// </summary>
		protected virtual void C02a(
			[Fxfb] ex9E context,
			RectD rect)
		{
			// Example: Node|Edge|Bend intersected with Node|NodeLabel gives Node; None means
			// nothing can be drag-selected, and the method returns before raising anything.
			var multiSelectableItems = marqueeSelectableItems & selectableItems;
			if (multiSelectableItems == GraphItemTypes.None) return;

			var graph = Xx6i.hx62(context);
			if (graph == null) return;

			EventArgs lastEvent = context.Q0Zo != null ? context.Q0Zo.FxIq : null;
			var args = R0vH(context);
			n02L(args);
			if (!multiSelectionRecognizer.Invoke(context.Q0Zo, lastEvent)) {
				o02j();
			}

			var inputContext = E01X();
			// Nodes, edges and labels come from Xx6i.yxv6; bends and ports are handled separately
			// below because they also consult providers looked up on their owners.
			var itemTypes = new [] { GraphItemTypes.Node, GraphItemTypes.Edge, GraphItemTypes.NodeLabel, GraphItemTypes.EdgeLabel, GraphItemTypes.PortLabel };
			foreach (var type in itemTypes) {
				if ((multiSelectableItems & type) != 0) {
					C02a(inputContext, rect, Xx6i.yxv6(graph, type), h0vT);
				}
			}
			if ((multiSelectableItems & GraphItemTypes.Bend) != 0) {
				foreach (var edge in graph.VSok) {
					C02a(inputContext, rect, edge.Bends, h0vT);
					// Besides stored bends, an edge may provide extra items through a TxDp lookup;
					// those are selected directly when h0vT accepts them, without an IsInBox test.
					var bendsSource = edge.Lookup(typeof(TxDp)) as TxDp;
					if (bendsSource == null)
						continue;
					foreach (var bend in bendsSource.S04S(inputContext, rect))
						if (h0vT(bend))
							l028(bend, true);
				}
			}
			if ((multiSelectableItems & GraphItemTypes.Port) != 0) {
				C02a(inputContext, rect, graph.S0yk, h0vT);
				foreach (var node in graph.bS6c) {
					// Ports work the same way: graph ports are box-tested, and each node may
					// supply more through a pxsd lookup.
					var portsSource = node.Lookup(typeof(pxsd)) as pxsd;
					if (portsSource == null)
						continue;
					foreach (var port in portsSource.z047(inputContext, rect))
						if (h0vT(port))
							l028(port, true);
				}
			}

			L02y(args);
		}

		/// <summary>
		/// Selects each item that passes the optional predicate and whose ixDF provider reports it
		/// inside rect; items without a provider are skipped.
		/// </summary>
		protected virtual void C02a(
			[Fxfb] ex9E context,
			RectD rect,
			[Fxfb] IEnumerable<GxZi> items,
			[CanBeNull] Predicate<GxZi> predicate = null)
		{
			var args = R0vH(context);
			n02L(args);
			var inputContext = E01X();
			using (var enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var item = enumerator.Current;

					if (predicate != null && !predicate(item))
						continue;

					var provider = PxaH.TxaJ<ixDF>(item);
					if (provider != null && provider.IsInBox(inputContext, rect))
						l028(item, true);
				}
			}

			L02y(args);
		}

		#endregion

		#region LassoSelection

		private void OnLassoFinished([Fxfb] object sender, [Fxfb] igtl c)
		{
			// The lasso border from the finished gesture goes to the path-based selection with the
			// installed context.
			f02f(g0lH, c.Pgto);
		}

		public void qV5J([Fxfb] dxfu lassoBorder)
		{
			f02f(g0lH, lassoBorder);
		}

		/// <summary>
		/// Lasso selection: same structure as the marquee routine, but each item is tested against
		/// the border path, and bends and ports come only from the graph, without owner providers.
		/// </summary>
		protected virtual void f02f(
			[Fxfb] ex9E context,
			[Fxfb] dxfu lassoBorder)
		{
			var multiSelectableItems = marqueeSelectableItems & selectableItems;
			if (multiSelectableItems == GraphItemTypes.None) return;

			var graph = Xx6i.hx62(context);
			if (graph == null) return;

			EventArgs lastEvent = context.Q0Zo != null ? context.Q0Zo.FxIq : null;
			var args = R0vH(context);
			n02L(args);
			if (!multiSelectionRecognizer.Invoke(context.Q0Zo, lastEvent)) {
				o02j();
			}

			var inputContext = E01X();
			if (0 != (multiSelectableItems & GraphItemTypes.Node)) {
				f02f(
					inputContext,
					lassoBorder,
					graph.bS6c,
					h0vT);
			}
			if (0 != (multiSelectableItems & GraphItemTypes.Edge)) {
				f02f(
					inputContext,
					lassoBorder,
					graph.VSok,
					h0vT);
			}
			if (0 != (multiSelectableItems & GraphItemTypes.NodeLabel)) {
				f02f(
					inputContext,
					lassoBorder,
					Xx6i.fxvI(graph),
					h0vT);
			}
			if (0 != (multiSelectableItems & GraphItemTypes.EdgeLabel)) {
				f02f(
					inputContext,
					lassoBorder,
					Xx6i.vxvN(graph),
					h0vT);
			}
			if ((multiSelectableItems & GraphItemTypes.PortLabel) != 0) {
				f02f(
					inputContext,
					lassoBorder,
					Xx6i.uxvi(graph),
					h0vT);
			}
			if ((multiSelectableItems & GraphItemTypes.Bend) != 0) {
				foreach (var edge in graph.VSok) {
					f02f(inputContext, lassoBorder, edge.Bends, h0vT);
				}
			}
			if ((multiSelectableItems & GraphItemTypes.Port) != 0) {
				f02f(
					inputContext,
					lassoBorder,
					graph.S0yk,
					h0vT);
			}

			L02y(args);
		}

		/// <summary>
		/// Selects each item that passes the optional predicate and whose DxDI provider reports it
		/// inside the lasso path; items without a provider are skipped.
		/// </summary>
		protected virtual void f02f(
			[Fxfb] ex9E context,
			[Fxfb] dxfu lassoBorder,
			[Fxfb] IEnumerable<GxZi> items,
			[CanBeNull] Predicate<GxZi> predicate)
		{
			var args = R0vH(context);
			n02L(args);
			var inputContext = E01X();
			using (var enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var item = enumerator.Current;
					if (predicate != null && !predicate(item))
						continue;

					var bp = PxaH.TxaJ<DxDI>(item);
					if (bp != null && bp.IsInPath(inputContext, lassoBorder))
						l028(item, true);
				}
			}

			L02y(args);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Select-all: without a graph it does nothing; otherwise it clears and then selects only
		/// nodes and bends that pass ShouldSelectItem, all inside one batch.
		/// </summary>
		public virtual void s02d()
		{
			if (bS27 == null) {
				return;
			}
			var eventArgs = R0vH(null);
			n02L(eventArgs);
			o02j();

			if ((selectableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
				foreach (var node in bS27.bS6c) {
					if (ShouldSelectItem(node)) {
						l028(node, true);
					}
				}
			}
			if ((selectableItems & GraphItemTypes.Bend) == GraphItemTypes.Bend) {
				foreach (var edge in bS27.VSok) {
					// An edge that provides an fxDz supplies its bends through it; otherwise the
					// edge's own Bends are used.
					var bendsProvider = PxaH.TxaJ<fxDz>(edge);
					IListEnumerable<WxLX> bends = bendsProvider != null
						? bendsProvider.w04j(edge)
						: edge.Bends;
					foreach (var bend in bends) {
						if (ShouldSelectItem(bend)) {
							l028(bend, true);
						}
					}
				}
			}
			L02y(eventArgs);
		}

		#endregion

		#region Events

		/// <summary>
		/// Nesting depth of selection batches. Example: C02a raises Started at 0 -&gt; 1; o02j,
		/// each per-type pass and each l028 go 1 -&gt; 2 -&gt; 1 silently; the closing L02y raises
		/// Finished at 1 -&gt; 0.
		/// </summary>
		private int multiSelectionDepth;

		/// <summary>
		/// MultiSelectionStarted fires only on entry from depth 0; every call must be paired with
		/// L02y or later batches never raise Started again.
		/// </summary>
		protected virtual void n02L([Fxfb] DVlX<GxZi> args)
		{
			if (0 == multiSelectionDepth) {
				if (MultiSelectionStarted != null) {
					MultiSelectionStarted(this, args);
				}
			}
			multiSelectionDepth++;
		}

		/// <summary>
		/// MultiSelectionFinished fires only when the outermost bracket closes.
		/// </summary>
		protected virtual void L02y([Fxfb] DVlX<GxZi> args)
		{
			if (1 == multiSelectionDepth) {
				if (MultiSelectionFinished != null) {
					MultiSelectionFinished(this, args);
				}
			}
			multiSelectionDepth--;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<DVlX<GxZi>> MultiSelectionStarted;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public event EventHandler<DVlX<GxZi>> MultiSelectionFinished;

		#endregion

		#region WaitInputMode

		/// <summary>
		/// Child mode created by u02Z and added on Install; W02l is its empty replace hook.
		/// </summary>
		private xgNv waitInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public xgNv WaitInputMode {
			get {
				if (null == waitInputMode) {
					W02l(null, waitInputMode = u02Z());
				}
				return waitInputMode;
			}
			set {
				if (waitInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					W02l(waitInputMode, waitInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual xgNv u02Z()
		{
			var mode = new xgNv();
			mode.igNH(-1);
			return mode;
		}

		protected virtual void W02l([CanBeNull] xgNv oldMode, [Fxfb] xgNv newMode) {}

		#endregion

		#region HoverInputMode

		/// <summary>
		/// Child mode for item hover, created by d02r; u02o is its empty replace hook.
		/// </summary>
		private cSjw itemHoverInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public cSjw ItemHoverInputMode {
			get {
				if (null == itemHoverInputMode) {
					u02o(null, itemHoverInputMode = d02r());
				}
				return itemHoverInputMode;
			}
			set {
				if (itemHoverInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					u02o(itemHoverInputMode, itemHoverInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual cSjw d02r()
		{
			var mode = new cSjw();
			mode.JSjf(GraphItemTypes.None);
			mode.cSj0(55);
			return mode;
		}

		protected virtual void u02o([CanBeNull] cSjw oldMode, [Fxfb] cSjw newMode) {}

		#endregion

		#region MoveViewportInputMode

		/// <summary>
		/// Child mode for moving the viewport, created by D0O5; j025 is its empty replace hook.
		/// </summary>
		private MoveViewportInputMode moveViewportInputMode;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Fxfb]
		public MoveViewportInputMode MoveViewportInputMode {
			get {
				if (null == moveViewportInputMode) {
					j025(null, moveViewportInputMode = D0O5());
				}
				return moveViewportInputMode;
			}
			set {
				if (moveViewportInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					j025(moveViewportInputMode, moveViewportInputMode = value);
				}
			}
		}

		[Fxfb]
		protected virtual MoveViewportInputMode D0O5()
		{
			var mode = new MoveViewportInputMode();
			mode.YSPI(39);
			return mode;
		}

		protected virtual void j025([CanBeNull] MoveViewportInputMode oldMode, [Fxfb] MoveViewportInputMode newMode) {}

		#endregion

		#region KeyboardInputMode

		/// <summary>
		/// Keyboard child mode that routes commands from FV4W to d0OU and N0O7.
		/// </summary>
		private tgFQ keyboardInputMode;

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public tgFQ KeyboardInputMode {
			get {
				if (null == keyboardInputMode) {
					E024(null, keyboardInputMode = W029());
				}
				return keyboardInputMode;
			}
			set {
				if (keyboardInputMode != value) {
					if (g0lH != null) // we are installed
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					E024(keyboardInputMode, keyboardInputMode = value);
				}
			}
		}

		/// <summary>
		/// On replacement, every command in FV4W is unregistered from the old keyboard mode, but
		/// only those accepted by o02Q are registered on the new one.
		/// </summary>
		protected virtual void E024([CanBeNull] tgFQ oldMode, [Fxfb] tgFQ newMode)
		{
			if (oldMode != null) {
				foreach (var command in FV4W) {
					oldMode.IgF7(command, d0OU, N0O7);
				}
			}

			if (newMode != null) {
				foreach (var command in FV4W) {
					// Only make the delegations if the command is active according to the settings.
					if (false == o02Q(command))
						continue;

					newMode.AddCommand(command, d0OU, N0O7);
				}
			}
		}

		[Fxfb]
		protected virtual tgFQ W029()
		{
			return new tgFQ();
		}

		#endregion

		#region Support for commands

		/// <summary>
		/// Created lazily by FV4W; it holds each command once.
		/// </summary>
		private mVGL<ICommand> commands;

		[Fxfb]
		public ICollection<ICommand> FV4W {
			get {
				// The default commands are added before the change handlers are attached, so the
				// initial fill does not trigger OnCommandAdded.
				if (commands == null) {
					commands = new CommandCollection();
					foreach (var command in XV4s) {
						commands.Add(command);
					}
					commands.ItemAdded += OnCommandAdded;
					commands.ItemRemoved += OnCommandRemoved;
				}
				return commands;
			}
		}

		/// <summary>
		/// The commands registered in this class.
		/// </summary>
		internal IList<ICommand> XV4s;

		#endregion

		#region Support for Copy command

		/// <summary>
		/// Gets or sets a value indicating whether to allow clipboard operations.
		/// </summary>
		[DefaultValue(true)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool AllowClipboardOperations {
			// The flag lives in LV4F, which the Copy branches of N0O7 and d0OU rely on.
			get { return LV4F.AllowClipboardOperations; }
			set { LV4F.AllowClipboardOperations = value; }
		}

		/// <summary>
		/// Copies the selection.
		/// </summary>
		public virtual void b0qU() {
			// NSrl is bracketed by two calls that hand OnCopied to the object from LV4F.g(); keep
			// that bracket around the copy step.
			LV4F.g().UVoR(OnCopied);
			LV4F.NSrl();
			LV4F.g().GVoG(OnCopied);
		}

		/// <summary>
		/// Relays to handlers registered through JV4V, passing the original sender unchanged.
		/// </summary>
		private void OnCopied(object a, EventArgs c) {
			if (copiedHandler != null) {
				copiedHandler(a, c);
			}
		}

		private EventHandler<EventArgs> copiedHandler;

		/// <summary>
		/// Same lock-free CompareExchange retry loop as tV4P, applied to the copy handlers.
		/// </summary>
		public void JV4V(EventHandler<EventArgs> a) {
			EventHandler<EventArgs> c = copiedHandler;
			EventHandler<EventArgs> f;
			do {
				f = c;
				EventHandler<EventArgs> g = (EventHandler<EventArgs>)
					Delegate.Combine(f, a);
				c = Interlocked.CompareExchange(ref copiedHandler, g, f);
			} while (c != f);
		}

		/// <summary>
		/// Same lock-free retry loop, with Delegate.Remove.
		/// </summary>
		public void mV4g(EventHandler<EventArgs> a) {
			EventHandler<EventArgs> c = copiedHandler;
			EventHandler<EventArgs> f;
			do {
				f = c;
				EventHandler<EventArgs> g = (EventHandler<EventArgs>)
					Delegate.Remove(f, a);
				c = Interlocked.CompareExchange(ref copiedHandler, g, f);
			} while (c != f);
		}

		#endregion

		#region Command handling

		/// <summary>
		/// Determines whether the specified command is handled by this mode.
		/// </summary>
		/// <param name="command">The command to test.</param>
		/// <remarks>Override to exclude commands from being handled.</remarks>
		protected virtual bool o02Q(
			[Fxfb] ICommand command)
		{
			return true;
		}

		/// <summary>
		/// Only commands from XV4s are wired to the keyboard mode; other commands can sit in the
		/// collection without being routed here. Reading KeyboardInputMode creates it when needed.
		/// </summary>
		private void OnCommandAdded(object a, vxXj<ICommand> c)
		{
			var command = c.Item;
			if (XV4s.Contains(command) && o02Q(command)) {
				KeyboardInputMode.AddCommand(command, d0OU, N0O7);
			}
		}

		private void OnCommandRemoved(object a, vxXj<ICommand> c)
		{
			var command = c.Item;
			if (XV4s.Contains(command)) {
				KeyboardInputMode.IgF7(command, d0OU, N0O7);
			}
		}

		/// <summary>
		/// c decides whether the current item may stand in when no item comes from a, so
		/// DeselectItem, which passes false, never acts implicitly on the current item.
		/// </summary>
		internal GxZi KV5T(object a, bool c)
		{
			// We use the current item from the canvas
			// if no parameter is given for the command
			GxZi item = XVLx.aVLS(a, k0vv);
			if (item == null) {
				if (Canvas is GraphControl && c)
					item = ((GraphControl) Canvas).CurrentItem;
				else return null;
			}
			return item;
		}

		internal virtual void N0O7(object a, CanExecuteRoutedEventArgs c)
		{
			// Figure out what command it concerns us and update its enabled/disabled state.
			if (c.Command == ApplicationCommands.SelectAll) {
				// Enable the select all command only if the given items are selectable
				c.CanExecute = (SelectableItems != GraphItemTypes.None);
				c.Handled = true;
			} else if (c.Command == GraphCommands.SelectItem) {
				// Enable the select item command only if the given item is selectable
				var item = KV5T(c.Parameter, true);
				// SelectItem, DeselectItem and ToggleItemSelection also require the item to belong
				// to the current graph according to bS27.BSo8.
				c.CanExecute = (item != null) && bS27.BSo8(item) && ShouldSelectItem(item);
				c.Handled = true;
			} else if (c.Command == GraphCommands.DeselectItem) {
				// Enable the deselect item command only if the given item is already selected
				var item = KV5T(c.Parameter, false);
				c.CanExecute = item != null && bS27.BSo8(item) && k0vv != null && k0vv.IsSelected(item);
				c.Handled = true;
			} else if (c.Command == GraphCommands.ToggleItemSelection) {
				// Enable the toggle item command only if the given item is selectable
				var item = KV5T(c.Parameter, true);
				c.CanExecute = item != null && bS27.BSo8(item) && k0vv != null && ShouldSelectItem(item);
				c.Handled = true;
			} else if (c.Command == GraphCommands.DeselectAll) {
				// Enable the deselect all command only if there is something selected
				c.CanExecute = k0vv != null && k0vv.Count > 0;
				c.Handled = true;
			} else if (c.Command == ApplicationCommands.Copy) {
				LV4F.b06D(a, c);
			} else {
				// Unknown commands get CanExecute false without being marked handled, so other
				// bindings can still answer them.
				c.CanExecute = false;
			}
		}

		/// <summary>
		/// Each branch marks the command handled only when it acted; DeselectAll is always handled,
		/// and Copy only when clipboard operations are allowed.
		/// </summary>
		internal virtual void d0OU(object a, ExecutedRoutedEventArgs c)
		{
			// Figure out what command it concerns us,
			// retrieve the item it is related to,
			// and perform the corresponding action.
			if (c.Command == ApplicationCommands.SelectAll) {
				if (SelectableItems != GraphItemTypes.None) {
					s02d();
					c.Handled = true;
				}
			} else if (c.Command == GraphCommands.SelectItem) {
				var item = KV5T(c.Parameter, true);
				if ((item != null) && bS27.BSo8(item) && ShouldSelectItem(item)) {
					l028(item, true);
					c.Handled = true;
				}
			} else if (c.Command == GraphCommands.DeselectItem) {
				var item = KV5T(c.Parameter, false);
				if ((item != null) && bS27.BSo8(item) && k0vv.IsSelected(item)) {
					l028(item, false);
					c.Handled = true;
				}
			} else if (c.Command == GraphCommands.ToggleItemSelection) {
				var item = KV5T(c.Parameter, true);
				if ((item != null) && bS27.BSo8(item) && ShouldSelectItem(item)) {
					// The toggle reads the selected state first and writes its opposite, so each
					// execution flips the item once.
					l028(item, !k0vv.IsSelected(item));
					c.Handled = true;
				}
			} else if (c.Command == GraphCommands.DeselectAll) {
				// Unselect any selected item.
				o02j();
				c.Handled = true;
			} else if (c.Command == ApplicationCommands.Copy) {
				if (AllowClipboardOperations) {
					b0qU();
					c.Handled = true;
				}
			}
		}
		#endregion

		#region GetItems

		/// <summary>
		/// Without a context, the hit test uses one obtained from DV4Y.
		/// </summary>
		[Fxfb]
		public virtual IEnumerable<GxZi> s02C(
			PointD a,
			[Fxfb] GraphItemTypes[] tests,
			[CanBeNull] Predicate<GxZi> filter = null)
		{
			return s02C(DV4Y.q(), a, tests, filter);
		}

		[Fxfb]
		public virtual IEnumerable<GxZi> s02C(
			[Fxfb] ex9E context,
			PointD a,
			[Fxfb] GraphItemTypes[] tests,
			[CanBeNull] Predicate<GxZi> filter = null)
		{
			// All hit testing goes through DV4Y with the type groups in order and the optional
			// filter.
			return DV4Y.b(a, tests, filter, context);
		}
		#endregion

		#region InputModeBehavior

		/// <summary>
		/// Each getter creates a missing child mode, so in this class all eleven are added, in this
		/// order.
		/// </summary>
		internal virtual void C07o()
		{
			if (ClickInputMode != null) {
				Add(ClickInputMode);
			}
			if (TapInputMode != null) {
				Add(TapInputMode);
			}
			if (MarqueeSelectionInputMode != null) {
				Add(MarqueeSelectionInputMode);
			}
			if (LassoSelectionInputMode != null) {
				Add(LassoSelectionInputMode);
			}
			if (ContextMenuInputMode != null) {
				Add(ContextMenuInputMode);
			}
			if (NavigationInputMode != null) {
				Add(NavigationInputMode);
			}
			if (MouseHoverInputMode != null) {
				Add(MouseHoverInputMode);
			}
			if (MoveViewportInputMode != null) {
				Add(MoveViewportInputMode);
			}
			if (ItemHoverInputMode != null) {
				Add(ItemHoverInputMode);
			}
			if (WaitInputMode != null) {
				Add(WaitInputMode);
			}
			if (KeyboardInputMode != null) {
				Add(KeyboardInputMode);
			}
		}

		/// <summary>
		/// Removes the same eleven child modes that C07o adds.
		/// </summary>
		internal virtual void p075()
		{
			Remove(ClickInputMode);
			Remove(TapInputMode);
			Remove(MarqueeSelectionInputMode);
			Remove(LassoSelectionInputMode);
			Remove(ContextMenuInputMode);
			Remove(NavigationInputMode);
			Remove(MouseHoverInputMode);
			Remove(MoveViewportInputMode);
			Remove(ItemHoverInputMode);
			Remove(WaitInputMode);
			Remove(KeyboardInputMode);
		}
		#endregion

		#region LookupDecorator

		private jV4z.bSj2 navigationItemFilter;

		/// <summary>
		/// Answers lookups for jV4z.bSj2 with one cached filter built from IsNavigationSelectable
		/// and IsNavigationFocusable, so navigation follows the same rules as clicks; other types
		/// go to the base.
		/// </summary>
		protected override object u0O4(Type a)
		{
			if (a == typeof(jV4z.bSj2)) {
				if (navigationItemFilter == null) {
					var filter = new jV4z.bSj2();
					filter.a(IsNavigationSelectable);
					filter.b(IsNavigationFocusable);
					navigationItemFilter = filter;
				}
				return navigationItemFilter;
			}
			return base.u0O4(a);
		}
		#endregion

		private GraphControl graphControl;

		/// <summary>
		/// Child modes are added before base.Install, and GraphChanged is observed only when the
		/// canvas is a GraphControl.
		/// </summary>
		public override void Install(
			ex9E context,
			CVaG parent)
		{
			C07o();
			base.Install(context, parent);

			if (context.Q0Zo is GraphControl) {
				graphControl = (GraphControl) context.Q0Zo;
				graphControl.GraphChanged += z02q;
			}
			((XVLx) LV4F).a(E01X());
		}

		/// <summary>
		/// A different graph makes the remembered cyclic hits meaningless, so the cycle is reset.
		/// </summary>
		internal virtual void z02q(object a, DependencyPropertyChangedEventArgs c)
		{
			wV56();
		}

		/// <summary>
		/// Order: detach from the graph control, reset the cycle and helpers, uninstall the base,
		/// and only then remove the child modes.
		/// </summary>
		public override void Uninstall(
			ex9E context)
		{
			if (graphControl != null) {
				graphControl.GraphChanged -= z02q;
				graphControl = null;
			}
			wV56();

			LV4F.rVLg();
			DV4Y.rVLg();

			base.Uninstall(context);

			p075();
		}

		/// <summary>
		/// Base handling runs first, then true is passed to the helper.
		/// </summary>
		protected override void t07S()
		{
			base.t07S();
			((XVLx) LV4F).b(true);
		}

		/// <summary>
		/// The helper gets false and the cycle is reset before the base handling runs.
		/// </summary>
		protected override void L07g()
		{
			((XVLx) LV4F).b(false);
			wV56();
			base.L07g();
		}

		private bool IsClickableType(GraphItemTypes type)
		{
			return (ClickableItems & type) != 0;
		}

		/// <summary>
		/// A hit must match ClickableItems and pass j0vJ, so overrides of j0vJ can reject items of
		/// clickable types.
		/// </summary>
		private bool IsClickableHit(GxZi item)
		{
			return XxZq.cxZ7(ClickableItems, item) && j0vJ(item);
		}

		private bool IsDoubleClickableType(GraphItemTypes type)
		{
			return (clickableItems & type) != 0;
		}

		/// <summary>
		/// Double-click counterpart, checked through L0v1.
		/// </summary>
		private bool IsDoubleClickableHit(GxZi item)
		{
			return XxZq.cxZ7(clickableItems, item) && L0v1(item);
		}

		private bool IsNavigationSelectable(GxZi item)
		{
			return ShouldSelectItem(item);
		}

		private bool IsNavigationFocusable(GxZi item)
		{
			return T0vk(item);
		}

		/// <summary>
		/// Command set backed by a HashSet; Add skips commands that are already present, so each
		/// command appears only once.
		/// </summary>
		private class CommandCollection : cVje<ICommand>
		{
			public CommandCollection() : base(new HashSet<ICommand>()) {}

			public override void Add(ICommand item)
			{
				if (!Contains(item)) {
					base.Add(item);
				}
			}
		}
	}

}
