using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// A composite input mode that provides basic graph viewer capabilities.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This input mode is optimized for use with read-only graphs or scenarios where no explicit editing should be
	/// possible.
	/// </para>
	/// </remarks>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class GraphViewerInputMode : CompositeInputMode
	{
		private TapRecognizer tapInputMode;
		private ClickRecognizer clickInputMode;
		private MarqueeSelectionInputMode marqueeSelectionInputMode;
		private ContextMenuInputMode contextMenuInputMode;
		private GroupNavigationInputMode navigationInputMode;
		private MouseHoverInputMode mouseHoverInputMode;
		private MoveViewportInputMode moveViewportInputMode;
		private WaitInputMode waitInputMode;

		private int clickModePriority;
		private int tapModePriority;
		private int marqueeSelectionModePriority;
		private int contextMenuModePriority;
		private int waitModePriority = 20;
		private int moveViewportModePriority;
		private int mouseHoverModePriority;
		private int navigationModePriority;

		private GroupNavigationInputMode.ItemFilters itemFilters;
		private int waitMode;
		private readonly CanvasHelper canvasHelper = new CanvasHelper();

		protected override void Initialize()
		{
			if (ClickInputMode != null)
				Add2(ClickInputMode, ClickModePriority);
			if (TapInputMode != null) Add2(TapInputMode, TapModePriority);
			if (MarqueeSelectionInputMode != null)
				Add2(MarqueeSelectionInputMode, MarqueeSelectionModePriority);
			if (ContextMenuInputMode != null)
				Add2(ContextMenuInputMode, ContextMenuModePriority);
			if (NavigationInputMode != null)
				Add2(NavigationInputMode, NavigationModePriority);
			if (MouseHoverInputMode != null)
				Add2(MouseHoverInputMode, MouseHoverModePriority);
			if (MoveViewportInputMode != null)
				Add2(MoveViewportInputMode, MoveViewportModePriority);
			if (WaitInputMode != null) Add2(WaitInputMode, WaitModePriority);
		}

		protected override object LookupService(Type type)
		{
			if (type == typeof(GroupNavigationInputMode.ItemFilters))
			{
				if (itemFilters == null)
				{
					var filters = new GroupNavigationInputMode.ItemFilters();
					filters.SelectableItemPredicate = IsSelectable;
					filters.NavigableItemPredicate = IsFocusable;
					itemFilters = filters;
				}
				return itemFilters;
			}
			return base.LookupService(type);
		}

		/// <summary>
		/// Gets/sets the priority for the context menu mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int ContextMenuModePriority
		{
			get { return contextMenuModePriority; }
			set { contextMenuModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the mouse hover mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int MouseHoverModePriority
		{
			get { return mouseHoverModePriority; }
			set { mouseHoverModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the wait display mode. Defaults to <c>20</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(20)]
		public int WaitModePriority
		{
			get { return waitModePriority; }
			set { waitModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the marquee selection mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int MarqueeSelectionModePriority
		{
			get { return marqueeSelectionModePriority; }
			set { marqueeSelectionModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the click mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int ClickModePriority
		{
			get { return clickModePriority; }
			set { clickModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the tap mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int TapModePriority
		{
			get { return tapModePriority; }
			set { tapModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the move viewport mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int MoveViewportModePriority
		{
			get { return moveViewportModePriority; }
			set { moveViewportModePriority = value; }
		}

		/// <summary>
		/// Gets/sets the priority for the navigation mode. Defaults to <c>0</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(0)]
		public int NavigationModePriority
		{
			get { return navigationModePriority; }
			set { navigationModePriority = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ClickRecognizer"/> that handles click events for graph items.
		/// </summary>
		/// <value>
		/// The click input mode.
		/// </value>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public ClickRecognizer ClickInputMode
		{
			get
			{
				if (clickInputMode == null)
				{
					OnClickInputModeChanged(null, clickInputMode = CreateClickInputMode());
				}
				return clickInputMode;
			}
			set
			{
				if (clickInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnClickInputModeChanged(clickInputMode, clickInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="ClickInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldClickInputMode">The old click input mode.</param>
		/// <param name="newClickInputMode">The new click input mode which is stored in the
		/// <see cref="ClickInputMode"/> property.</param>
		protected virtual void OnClickInputModeChanged(ClickRecognizer oldClickInputMode, ClickRecognizer newClickInputMode)
		{
			if (oldClickInputMode != null)
			{
				oldClickInputMode.Clicked -= OnCanvasObjectClicked;
				oldClickInputMode.DoubleClicked -= OnCanvasObjectDoubleClicked;
			}
			if (newClickInputMode != null)
			{
				newClickInputMode.Clicked += OnCanvasObjectClicked;
				newClickInputMode.DoubleClicked += OnCanvasObjectDoubleClicked;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="ClickRecognizer"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="ClickRecognizer"/>. This implementation returns a
		/// new <see cref="ClickRecognizer"/> instance.</returns>
		protected virtual ClickRecognizer CreateClickInputMode()
		{
			return new ClickRecognizer();
		}

		private void OnCanvasObjectClicked(object sender, MouseInputEventArgs2 args)
		{
			args.Handled = HandleItemClicked(args.Handled, args.Context, args.Location, args.MouseButton);
		}

		private void OnCanvasObjectDoubleClicked(object sender, MouseInputEventArgs2 args)
		{
			args.Handled = HandleItemDoubleClicked(args.Handled, args.Context, args.Location, args.MouseButton);
		}

		private void OnCanvasObjectTapped(object sender, InputLocationEventArgs args)
		{
			args.Handled = HandleItemClicked(args.Handled, args.Context, args.Location, MouseButtonFlags.None);
		}

		private void OnCanvasObjectDoubleTapped(object sender, InputLocationEventArgs args)
		{
			args.Handled = HandleItemDoubleClicked(args.Handled, args.Context, args.Location, MouseButtonFlags.None);
		}

		/// <summary>
		/// Gets/sets the <see cref="TapRecognizer"/> that handles tap events for graph items.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public TapRecognizer TapInputMode
		{
			get
			{
				if (tapInputMode == null)
				{
					OnTapInputModeChanged(null, tapInputMode = CreateTapInputMode());
				}
				return tapInputMode;
			}
			set
			{
				if (tapInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnTapInputModeChanged(tapInputMode, tapInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="TapInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldTapInputMode">The old tap input mode.</param>
		/// <param name="newTapInputMode">The new tap input mode
		/// which is stored in the <see cref="TapInputMode"/> property.</param>
		protected virtual void OnTapInputModeChanged(TapRecognizer oldTapInputMode, TapRecognizer newTapInputMode)
		{
			if (oldTapInputMode != null)
			{
				oldTapInputMode.Tapped -= OnCanvasObjectTapped;
				oldTapInputMode.DoubleTapped -= OnCanvasObjectDoubleTapped;
			}
			if (newTapInputMode != null)
			{
				newTapInputMode.Tapped += OnCanvasObjectTapped;
				newTapInputMode.DoubleTapped += OnCanvasObjectDoubleTapped;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="TapRecognizer"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="TapRecognizer"/>. This implementation returns a
		/// new <see cref="TapRecognizer"/> instance.</returns>
		protected virtual TapRecognizer CreateTapInputMode()
		{
			return new TapRecognizer();
		}

		/// <summary>
		/// Gets/sets the <see cref="WaitInputMode"/> that shows a wait cursor when the
		/// application is busy.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public WaitInputMode WaitInputMode
		{
			get
			{
				if (waitInputMode == null)
				{
					OnWaitInputModeChanged(null, waitInputMode = CreateWaitInputMode());
				}
				return waitInputMode;
			}
			set
			{
				if (waitInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnWaitInputModeChanged(waitInputMode, waitInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="WaitInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldWaitInputMode">The old wait input mode.</param>
		/// <param name="newWaitInputMode">The new wait input mode
		/// which is stored in the <see cref="WaitInputMode"/> property.</param>
		protected virtual void OnWaitInputModeChanged(WaitInputMode oldWaitInputMode, WaitInputMode newWaitInputMode)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="WaitInputMode"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="WaitInputMode"/>. This implementation returns a
		/// new <see cref="WaitInputMode"/> instance.</returns>
		protected virtual WaitInputMode CreateWaitInputMode()
		{
			return new WaitInputMode();
		}

		/// <summary>
		/// Gets/sets the <see cref="MarqueeSelectionInputMode"/> that handles selection via rubber band gestures.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public MarqueeSelectionInputMode MarqueeSelectionInputMode
		{
			get
			{
				if (marqueeSelectionInputMode == null)
				{
					OnMarqueeSelectionInputModeChanged(null, marqueeSelectionInputMode = CreateMarqueeSelectionInputMode());
				}
				return marqueeSelectionInputMode;
			}

			set
			{
				if (marqueeSelectionInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnMarqueeSelectionInputModeChanged(marqueeSelectionInputMode, marqueeSelectionInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="MarqueeSelectionInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldMarqueeSelectionInputMode">The old marquee selection input mode.</param>
		/// <param name="newMarqueeSelectionInputMode">The new marquee selection input mode which is stored in the
		/// <see cref="GraphViewerInputMode.MarqueeSelectionInputMode"/> property.</param>
		protected virtual void OnMarqueeSelectionInputModeChanged(MarqueeSelectionInputMode oldMarqueeSelectionInputMode,
																	MarqueeSelectionInputMode newMarqueeSelectionInputMode)
		{
			if (oldMarqueeSelectionInputMode != null)
			{
				oldMarqueeSelectionInputMode.MarqueeSelected -= OnMarqueeSelected;
			}
			if (newMarqueeSelectionInputMode != null)
			{
				newMarqueeSelectionInputMode.MarqueeSelected += OnMarqueeSelected;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="MarqueeSelectionInputMode"/> suitable to be used by this input mode.
		/// </summary>
		/// <returns>The <see cref="MarqueeSelectionInputMode"/>. This implementation returns a
		/// new <see cref="MarqueeSelectionInputMode"/> instance that is enabled only if
		/// <see cref="MarqueeSelectableItems"/> is not <c>None</c>.</returns>
		protected virtual MarqueeSelectionInputMode CreateMarqueeSelectionInputMode()
		{
			return new MarqueeSelectionInputMode { Enabled = MarqueeSelectableItems != GraphItemTypes.None };
		}

		/// <summary>
		/// Gets/sets the <see cref="ContextMenuInputMode"/>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public ContextMenuInputMode ContextMenuInputMode
		{
			get
			{
				if (contextMenuInputMode == null)
				{
					OnContextMenuInputModeChanged(null, contextMenuInputMode = CreateContextMenuInputMode());
				}
				return contextMenuInputMode;
			}
			set
			{
				if (contextMenuInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnContextMenuInputModeChanged(contextMenuInputMode, contextMenuInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="ContextMenuInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldContextMenuInputMode">The old ContextMenuInputMode.</param>
		/// <param name="newContextMenuInputMode">The new context menu input mode which is stored in the
		/// <see cref="ContextMenuInputMode"/> property.</param>
		protected virtual void OnContextMenuInputModeChanged(ContextMenuInputMode oldContextMenuInputMode,
																ContextMenuInputMode newContextMenuInputMode)
		{
			if (oldContextMenuInputMode != null)
				oldContextMenuInputMode.PopulateContextMenu -= OnPopulateContextMenu;
			if (newContextMenuInputMode != null)
				newContextMenuInputMode.PopulateContextMenu += OnPopulateContextMenu;
		}

		/// <summary>
		/// Creates a new instance of <see cref="ContextMenuInputMode"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="ContextMenuInputMode"/>. This implementation returns a
		/// new <see cref="ContextMenuInputMode"/> instance.</returns>
		protected virtual ContextMenuInputMode CreateContextMenuInputMode()
		{
			return new ContextMenuInputMode();
		}

		/// <summary>
		/// Gets/sets the <see cref="GroupNavigationInputMode"/> that handles navigation within the graph, e.g. changing the
		/// <see cref="GraphControl.CurrentItem"/>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public GroupNavigationInputMode NavigationInputMode
		{
			get
			{
				if (navigationInputMode == null)
				{
					OnNavigationInputModeChanged(null, navigationInputMode = CreateNavigationInputMode());
				}
				return navigationInputMode;
			}
			set
			{
				if (navigationInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnNavigationInputModeChanged(navigationInputMode, navigationInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="NavigationInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldNavigationInputMode">The old NavigationInputMode.</param>
		/// <param name="newNavigationInputMode">The new NavigationInputMode which is stored in the
		/// <see cref="NavigationInputMode"/> property.</param>
		protected virtual void OnNavigationInputModeChanged(GroupNavigationInputMode oldNavigationInputMode, GroupNavigationInputMode newNavigationInputMode)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="GroupNavigationInputMode"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="GroupNavigationInputMode"/>. This implementation returns an instance
		/// that allows neither collapsing nor expanding groups.</returns>
		protected virtual GroupNavigationInputMode CreateNavigationInputMode()
		{
			return new GroupNavigationInputMode { CollapsingGroupsAllowed = false, ExpandingGroupsAllowed = false };
		}

		/// <summary>
		/// Gets/sets the <see cref="MouseHoverInputMode"/> that shows a tooltip if the user hovers with the mouse over
		/// an graph item.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public MouseHoverInputMode MouseHoverInputMode
		{
			get
			{
				if (mouseHoverInputMode == null)
				{
					OnMouseHoverInputModeChanged(null, mouseHoverInputMode = CreateMouseHoverInputMode());
				}
				return mouseHoverInputMode;
			}
			set
			{
				if (mouseHoverInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnMouseHoverInputModeChanged(mouseHoverInputMode, mouseHoverInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="MouseHoverInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldMouseHoverInputMode">The old MouseHoverInputMode.</param>
		/// <param name="newMouseHoverInputMode">The new MouseHoverInputMode which is stored in the
		/// <see cref="MouseHoverInputMode"/> property.</param>
		protected virtual void OnMouseHoverInputModeChanged(MouseHoverInputMode oldMouseHoverInputMode,
															MouseHoverInputMode newMouseHoverInputMode)
		{
			if (oldMouseHoverInputMode != null)
				oldMouseHoverInputMode.QueryToolTip -= HandleToolTip;
			if (newMouseHoverInputMode != null)
				newMouseHoverInputMode.QueryToolTip += HandleToolTip;
		}

		/// <summary>
		/// Creates a new instance of <see cref="MouseHoverInputMode"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="MouseHoverInputMode"/>. This implementation returns a new instance.</returns>
		protected virtual MouseHoverInputMode CreateMouseHoverInputMode()
		{
			return new MouseHoverInputMode();
		}

		/// <summary>
		/// Gets/sets the <see cref="MoveViewportInputMode"/> that allows the user to use
		/// the left mouse button to move the viewport.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public MoveViewportInputMode MoveViewportInputMode
		{
			get
			{
				if (moveViewportInputMode == null)
				{
					OnMoveViewportInputModeChanged(null, moveViewportInputMode = CreateMoveViewportInputMode());
				}
				return moveViewportInputMode;
			}
			set
			{
				if (moveViewportInputMode != value)
				{
					if (Installed)
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");

					OnMoveViewportInputModeChanged(moveViewportInputMode, moveViewportInputMode = value);
				}
			}
		}

		/// <summary>
		/// Provides implementors with a way to change associations between the
		/// current <see cref="MoveViewportInputMode"/> and this instance.
		/// </summary>
		/// <param name="oldMoveViewportInputMode">The old MoveViewportInputMode.</param>
		/// <param name="newMoveViewportInputMode">The new MoveViewportInputMode which is stored in the
		/// <see cref="MoveViewportInputMode"/> property.</param>
		protected virtual void OnMoveViewportInputModeChanged(MoveViewportInputMode oldMoveViewportInputMode,
																MoveViewportInputMode newMoveViewportInputMode)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="MoveViewportInputMode"/> suitable to be used by this
		/// input mode.
		/// </summary>
		/// <returns>The <see cref="MoveViewportInputMode"/>. This implementation returns a new instance.</returns>
		protected virtual MoveViewportInputMode CreateMoveViewportInputMode()
		{
			return new MoveViewportInputMode();
		}

		/// <summary>
		/// Gets/sets the <see cref="GraphItemTypes">graph item types</see> that may be
		/// selected when the user clicks on them. Defaults to <see cref="GraphItemTypes.Node"/>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.Node)]
		public GraphItemTypes SelectableItems
		{
			get { return selectableItems; }
			set { selectableItems = value; }
		}

		private GraphItemTypes selectableItems = GraphItemTypes.Node;

		/// <summary>
		/// Gets/sets the <see cref="GraphItemTypes">graph item types</see> that respond
		/// to clicks. Defaults to <see cref="GraphItemTypes.All"/>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.All)]
		public GraphItemTypes ClickableItems
		{
			get { return clickableItems; }
			set { clickableItems = value; }
		}

		private GraphItemTypes clickableItems = GraphItemTypes.All;

		/// <summary>
		/// Gets/sets the <see cref="GraphItemTypes">graph item types</see> that may be
		/// included in a marquee selection. Defaults to <c>None</c>.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.None)]
		public GraphItemTypes MarqueeSelectableItems
		{
			get { return marqueeSelectableItems; }
			set
			{
				marqueeSelectableItems = value;
				if (MarqueeSelectionInputMode != null)
				{
					MarqueeSelectionInputMode.Enabled = value != GraphItemTypes.None;
				}
			}
		}

		private GraphItemTypes marqueeSelectableItems = GraphItemTypes.None;

		private void OnMarqueeSelected(object sender, EventArgs args)
		{
			if (MarqueeSelectableItems != GraphItemTypes.None)
			{
				var graph = Graph;
				var canvasContext = GetCanvasContext();
				if (graph == null || canvasContext == null)
					return;

				var selectionBox = ((MarqueeSelectionInputMode)sender).GetSelectionRectangle();
				var firstPass = new List<IModelItem>();

				foreach (var item in graph.CollectionModel)
				{
					if (!(IsMarqueeSelectable(item)))
						continue;

					var boxHitTester = LookupExtensions.Get<IBoxHitTester>(item);
					if (boxHitTester == null)
						continue;

					if (boxHitTester.IsInBox(selectionBox, canvasContext))
					{
						firstPass.Add(item);
					}
				}
				SetSelectedItems(firstPass);
			}
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> may be included in a marquee selection.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>True, if the item is of a type specified in <see cref="MarqueeSelectableItems"/>.</returns>
		protected virtual bool IsMarqueeSelectable(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(MarqueeSelectableItems, item);
		}

		/// <summary>
		/// Selects the specified items.
		/// </summary>
		/// <param name="items">The items to select.</param>
		/// <remarks>
		/// Any previously selected items are discarded.
		/// </remarks>
		public virtual void SetSelectedItems([NotNull] IEnumerable<IModelItem> items)
		{
			var selection = SelectionModel;
			if (selection != null)
			{
				OnMultiSelectionStarted(new EventArgs());
				selection.Clear();
				foreach (var item in items)
				{
					selection.SetSelected(item, true);
					if (selection.IsSelected(item))
					{
						OnItemSelected(new ItemEventArgs<IModelItem>(item));
					}
				}
				OnMultiSelectionFinished(new EventArgs());
			}
		}

		private bool HandleItemDoubleClicked(bool handled, IInputModeContext context, PointD location, MouseButtonFlags buttons)
		{
			if (handled)
				return true;

			((InputModeBase)canvasHelper).Install(context);
			foreach (IModelItem item in canvasHelper.GetItemsAt(location, new[] { ClickableItems }, IsDoubleClickable,
																	canvasHelper.CreateHitTestContext()))
			{
				var doubleClickArgs = new HandledItem<IModelItem>(item);
				if ((buttons & MouseButtonFlags.Left) == MouseButtonFlags.Left)
				{
					RaiseItemLeftDoubleClicked(doubleClickArgs);
				}
				else if ((buttons & MouseButtonFlags.Right) == MouseButtonFlags.Right)
				{
					RaiseItemRightDoubleClicked(doubleClickArgs);
				}
				if (!doubleClickArgs.Handled)
				{
					OnItemDoubleClicked(doubleClickArgs);
				}
				if (doubleClickArgs.Handled)
				{
					return true;
				}
			}
			return false;
		}

		private bool HandleItemClicked(bool handled, IInputModeContext context, PointD location, MouseButtonFlags buttons)
		{
			if (handled)
				return true;

			((InputModeBase)canvasHelper).Install(context);
			foreach (IModelItem item in canvasHelper.GetItemsAt(location, new[] { ClickableItems }, IsClickable,
																	canvasHelper.CreateHitTestContext()))
			{
				var clickArgs = new HandledItem<IModelItem>(item);
				if ((buttons & MouseButtonFlags.Left) == MouseButtonFlags.Left)
				{
					RaiseItemLeftClicked(clickArgs);
				}
				else if ((buttons & MouseButtonFlags.Right) == MouseButtonFlags.Right)
				{
					RaiseItemRightClicked(clickArgs);
				}
				if (!clickArgs.Handled)
				{
					RaiseItemClicked(clickArgs);
				}
				if (clickArgs.Handled)
				{
					return true;
				}
				if (IsFocusable(item))
				{
					SetCurrentItem(item);
					if (IsSelectable(item))
					{
						SelectItem(clickArgs);
					}
					return true;
				}
				if (IsSelectable(item))
				{
					SelectItem(clickArgs);
					if (clickArgs.Handled)
					{
						return true;
					}
				}
			}
			return TryClearSelection();
		}

		/// <summary>
		/// Clears the selection if it is not empty.
		/// </summary>
		/// <returns>True, if the selection has been cleared, false otherwise.</returns>
		public virtual bool TryClearSelection()
		{
			var selection = SelectionModel;
			if (selection != null && selection.Count > 0)
			{
				selection.Clear();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> responds to clicks.
		/// </summary>
		/// <returns>True, if the item is of a type specified in <see cref="ClickableItems"/>.</returns>
		protected virtual bool IsClickable(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(ClickableItems, item);
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> responds to double clicks.
		/// </summary>
		/// <returns>This implementation delegates to <see cref="IsClickable"/>.</returns>
		protected virtual bool IsDoubleClickable(IModelItem item)
		{
			return IsClickable(item);
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> may be selected.
		/// </summary>
		/// <returns>True, if the item is of a type specified in <see cref="SelectableItems"/>.</returns>
		protected virtual bool IsSelectable(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(SelectableItems, item);
		}

		private void SelectItem(HandledItem<IModelItem> args)
		{
			var selection = SelectionModel;
			if (selection != null)
			{
				OnMultiSelectionStarted(new EventArgs());
				if (selection.Count == 1 && selection.IsSelected(args.Item))
				{
					args.Handled = true;
					OnMultiSelectionFinished(new EventArgs());
					return;
				}
				selection.Clear();
				selection.SetSelected(args.Item, true);
				bool selected = selection.IsSelected(args.Item);
				if (selected)
				{
					OnItemSelected(new ItemEventArgs<IModelItem>(args.Item));
				}
				args.Handled |= selected;
				OnMultiSelectionFinished(new EventArgs());
			}
		}

		/// <summary>
		/// Sets the given item as the current item.
		/// </summary>
		/// <param name="item">The graph item.</param>
		public virtual void SetCurrentItem(IModelItem item)
		{
			GraphControl.SetCurrentItemCommand.Execute(item, Canvas);
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> may be focused.
		/// </summary>
		/// <returns>True, if the item can be focused, false otherwise.</returns>
		protected virtual bool IsFocusable(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(FocusableItems, item);
		}

		/// <summary>
		/// Gets/sets the <see cref="GraphItemTypes">graph item types</see> that may be
		/// focused by navigation. Defaults to <see cref="GraphItemTypes.Node"/>.
		/// </summary>
		/// <remarks>If the value is <c>None</c>, no graph item may be focused explicitly using navigation.</remarks>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.Node)]
		public GraphItemTypes FocusableItems
		{
			get { return focusableItems; }
			set { focusableItems = value; }
		}

		private GraphItemTypes focusableItems = GraphItemTypes.Node;

		/// <summary>
		/// Gets the selection of this input mode.
		/// </summary>
		[CanBeNull]
		public virtual ISelectionModel SelectionModel
		{
			get { return GraphExtensions.GetSelection(InputModeContext); }
		}

		/// <summary>
		/// Gets the graph that serves as the context for item queries.
		/// </summary>
		[CanBeNull]
		public virtual IGraph Graph
		{
			get { return GraphExtensions.GetGraph(InputModeContext); }
		}

		/// <summary>
		/// Raises the <see cref="ItemSelected"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnItemSelected(ItemEventArgs<IModelItem> args)
		{
			if (ItemSelected != null) ItemSelected.Invoke(this, args);
		}

		/// <summary>
		/// Raises the <see cref="ItemClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void RaiseItemClicked(HandledItem<IModelItem> args)
		{
			if (ItemClicked != null)
			{
				Delegate[] handlers = ItemClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemLeftClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void RaiseItemLeftClicked(HandledItem<IModelItem> args)
		{
			if (ItemLeftClicked != null)
			{
				Delegate[] handlers = ItemLeftClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemRightClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void RaiseItemRightClicked(HandledItem<IModelItem> args)
		{
			if (ItemRightClicked != null)
			{
				Delegate[] handlers = ItemRightClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemDoubleClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnItemDoubleClicked(HandledItem<IModelItem> args)
		{
			if (ItemDoubleClicked != null)
			{
				Delegate[] handlers = ItemDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemLeftDoubleClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void RaiseItemLeftDoubleClicked(HandledItem<IModelItem> args)
		{
			if (ItemLeftDoubleClicked != null)
			{
				Delegate[] handlers = ItemLeftDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemRightDoubleClicked"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void RaiseItemRightDoubleClicked(HandledItem<IModelItem> args)
		{
			if (ItemRightDoubleClicked != null)
			{
				Delegate[] handlers = ItemRightDoubleClicked.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0 && !args.Handled; i--)
				{
					((EventHandler<HandledItem<IModelItem>>)handlers[i]).Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// Occurs when a graph element has been clicked and no button specific handler handled the click.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemClicked;

		/// <summary>
		/// Occurs when a graph element has been double clicked and no button specific handler handled the click.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemDoubleClicked;

		/// <summary>
		/// Occurs when a graph element has been selected by this mode.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<ItemEventArgs<IModelItem>> ItemSelected;

		/// <summary>
		/// Occurs when the left mouse button is clicked over a graph element.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemLeftClicked;

		/// <summary>
		/// Occurs when the right mouse button is clicked over a graph element.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemRightClicked;

		/// <summary>
		/// Occurs when the left mouse button is clicked over a graph element with a clickcount greater than 1.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemLeftDoubleClicked;

		/// <summary>
		/// Occurs when the right mouse button is clicked over a graph element with a clickcount greater than 1.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<HandledItem<IModelItem>> ItemRightDoubleClicked;

		/// <summary>
		/// Raises the <see cref="MultiSelectionStarted"/> event when an outermost selection change begins.
		/// </summary>
		/// <param name="args">The arguments.</param>
		protected virtual void OnMultiSelectionStarted(EventArgs args)
		{
			if (waitMode++ == 0)
			{
				if (MultiSelectionStarted != null) MultiSelectionStarted(this, args);
			}
		}

		/// <summary>
		/// Raises the <see cref="MultiSelectionFinished"/> event when an outermost selection change ends.
		/// </summary>
		protected virtual void OnMultiSelectionFinished(EventArgs args)
		{
			if (waitMode-- == 1)
			{
				if (MultiSelectionFinished != null) MultiSelectionFinished(this, args);
			}
		}

		/// <summary>
		/// Occurs when a selection change process has started.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<EventArgs> MultiSelectionStarted;

		/// <summary>
		/// Occurs when a selection change process has finished.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public event EventHandler<EventArgs> MultiSelectionFinished;

		private void OnPopulateContextMenu(object sender, ContextMenuQueryEventArgs args)
		{
			if (args.Handled) return;
			if (ContextMenuItems == GraphItemTypes.None) return;

			bool anyHit = false;

			((InputModeBase)canvasHelper).Install(args.Context);
			foreach (IModelItem item in
				canvasHelper.GetItemsAt(args.QueryLocation, new[] { contextMenuItems }, IsContextMenuItem,
											canvasHelper.CreateHitTestContext()))
			{
				var itemArgs = new ItemContextMenuQuery<IModelItem>(InputModeContext2.Create(this),
					args.QueryLocation, args.ContextMenu, item);
				anyHit = true;
				OnPopulateItemContextMenu(itemArgs);
				if (itemArgs.Handled)
				{
					args.ShowMenu = itemArgs.ShowMenu;
					args.Handled = true;
					break;
				}
			}
			if (args.Handled || anyHit) return;

			var emptyArgs = new ItemContextMenuQuery<IModelItem>(InputModeContext2.Create(this),
				args.QueryLocation, args.ContextMenu, null);
			OnPopulateItemContextMenu(emptyArgs);
			if (emptyArgs.Handled)
			{
				args.ShowMenu = emptyArgs.ShowMenu;
				args.Handled = true;
			}
		}

		/// <summary>
		/// Determines whether the <paramref name="item"/> can generate a context menu.
		/// </summary>
		/// <remarks>Allows only items of type specified in <see cref="ContextMenuItems"/> to generate a context menu.</remarks>
		/// <param name="item">The item.</param>
		/// <returns>True, if the item can generate a context menu, false otherwise.</returns>
		protected virtual bool IsContextMenuItem(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(contextMenuItems, item);
		}

		/// <summary>
		/// Raises the <see cref="PopulateItemContextMenu"/> event.
		/// </summary>
		protected virtual void OnPopulateItemContextMenu(ItemContextMenuQuery<IModelItem> args)
		{
			if (PopulateItemContextMenu != null)
				PopulateItemContextMenu(this, args);
		}

		/// <summary>
		/// Gets/sets which graph objects populate the context menu.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.LabeledItem)]
		public GraphItemTypes ContextMenuItems
		{
			get { return contextMenuItems; }
			set { contextMenuItems = value; }
		}

		private GraphItemTypes contextMenuItems = GraphItemTypes.LabeledItem;

		/// <summary>
		/// Occurs when a context menu is about to be opened.
		/// </summary>
		/// <remarks>
		/// A handler that sets <see cref="ItemContextMenuQuery{TModelItem}.Handled"/> to true determines whether the menu is shown.
		/// </remarks>
		public event EventHandler<ItemContextMenuQuery<IModelItem>> PopulateItemContextMenu;

		/// <summary>
		/// Gets/sets which objects may show tooltips. Defaults to nodes, edges, node labels, edge labels and ports.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port)]
		public GraphItemTypes ToolTipItems
		{
			get { return toolTipItems; }
			set { toolTipItems = value; }
		}

		private GraphItemTypes toolTipItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port;

		private void HandleToolTip(object sender, ToolTipQueryEventArgs args)
		{
			if (args.Handled)
				return;

			if (ToolTipItems == GraphItemTypes.None)
				return;

			((InputModeBase)canvasHelper).Install(args.Context);
			foreach (IModelItem item in
				canvasHelper
					.GetItemsAt(args.QueryLocation, new[] { toolTipItems }, IsToolTipItem, canvasHelper.CreateHitTestContext()))
			{
				var beforeArgs = new ItemToolTipQuery<IModelItem>(InputModeContext2.Create(this),
					args.QueryLocation, item);
				beforeArgs.ToolTip = args.ToolTip;
				beforeArgs.Handled = false;
				OnQueryItemToolTip(beforeArgs);
				if (beforeArgs.Handled)
				{
					args.ToolTip = beforeArgs.ToolTip;
					args.Handled = true;
					return;
				}
			}
		}

		/// <summary>
		/// Determines whether to show a tooltip for the <paramref name="item"/>.
		/// </summary>
		/// <remarks>
		/// Allows only items of type specified in <see cref="ToolTipItems"/> to generate tooltips.
		/// </remarks>
		/// <param name="item">The item.</param>
		/// <returns>True, if tooltips should be shown for the <paramref name="item"/> at the current location, false
		/// otherwise.</returns>
		protected virtual bool IsToolTipItem(IModelItem item)
		{
			return GraphItemTypeExtensions.Is(toolTipItems, item);
		}

		/// <summary>
		/// Raises the <see cref="QueryItemToolTip"/> event.
		/// </summary>
		protected virtual void OnQueryItemToolTip(ItemToolTipQuery<IModelItem> args)
		{
			if (QueryItemToolTip != null)
				QueryItemToolTip(this, args);
		}

		/// <summary>
		/// Occurs when a tooltip is about to be opened.
		/// </summary>
		/// <remarks>
		/// To provide the tooltip for an item, set the args' tooltip and <see cref="ItemToolTipQuery{TModelItem}.Handled"/> to <c>true</c>.
		/// </remarks>
		public event EventHandler<ItemToolTipQuery<IModelItem>> QueryItemToolTip;
	}
}
