using System;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	///     This mode allows the user to create new bends for a given edge via dragging the edge with the mouse
	///     or via touch.
	/// </summary>
	/// <remarks>
	///     While a bend is determined, <see cref="SplitOrthogonalSegment" /> tells whether the
	///     <see cref="SplitOrthogonalSegmentRecognizer" /> input gesture is active.
	/// </remarks>
	/// <seealso cref="EdgeDragInputModeBase" />
	public class CreateBendInputMode : EdgeDragInputModeBase
	{
		#region Option BendCreated

		/// <summary>
		///     This event is raised when a bend for the dragged edge has been determined.
		/// </summary>
		public event EventHandler<ItemEventArgs<IBend>> BendCreated;

		#endregion

		#region Option SplitOrthogonalSegment

		private IEventFilter splitOrthogonalSegmentRecognizer;

		/// <summary>
		///     Gets or sets the recognizer that detects when the created bend should be aligned orthogonally to the segment the
		///     bend is created on.
		/// </summary>
		/// <value>The split gesture recognizer.</value>
		[NotNull]
		public IEventFilter SplitOrthogonalSegmentRecognizer
		{
			get { return splitOrthogonalSegmentRecognizer; }
			set { splitOrthogonalSegmentRecognizer = value; }
		}

		/// <summary>
		///     Determines the bend for the hit edge at the drag location and raises <see cref="BendCreated" />.
		/// </summary>
		protected override void DragEdge(IEdge edge, PointD dragLocation)
		{
			// The split flag is true only during GetBendAt, so overrides can read it there; it is
			// reset right after.
			SplitOrthogonalSegment = SplitOrthogonalSegmentRecognizer.Filter(Canvas, LastMouse2DEventArgs);
			IBend bendToDrag = GetBendAt(edge, dragLocation);
			SplitOrthogonalSegment = false;
			// When no bend is found or inserted, BendCreated is not raised.
			if (bendToDrag != null)
			{
				OnBendCreated(new ItemEventArgs<IBend>(bendToDrag));
			}
		}

		#endregion

		#region Option SplitOrthogonalSegment

		private bool splitOrthogonalSegment;

		/// <summary>
		///     Indicates whether the bend which will be laid at the drag location
		///     will split the
		///     orthogonal
		///     segment in the routing of the parent edge, if applicable.
		/// </summary>
		/// <remarks>
		///     This property is set to false as soon as a bend has been set.
		/// </remarks>
		public bool SplitOrthogonalSegment
		{
			get { return splitOrthogonalSegment; }
			protected set { splitOrthogonalSegment = value; }
		}

		#endregion

		#region Option ReturnExistingBend

		private bool returnExistingBend;

		/// <summary>
		///     Gets or sets whether this mode may drag existing
		///     bends.
		/// </summary>
		[DefaultValue(true)]
		public bool ReturnExistingBend
		{
			get { return returnExistingBend; }
			set { returnExistingBend = value; }
		}

		#endregion

		/// <summary>
		///     Creates a new mode.
		/// </summary>
		public CreateBendInputMode() : this(null)
		{
		}

		/// <summary>
		///     Creates a new mode using the specified graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public CreateBendInputMode([CanBeNull] IGraph graph) : base(graph)
		{
			SplitOrthogonalSegmentRecognizer = InputGestures.ShiftPressed;
			ReturnExistingBend = true;
		}

		#region Callbacks

		/// <summary>
		///     Gets a bend to drag.
		/// </summary>
		/// <param name="hitEdge">The hit edge.</param>
		/// <param name="location">The location.</param>
		/// <returns></returns>
		[CanBeNull]
		protected virtual IBend GetBendAt([NotNull] IEdge hitEdge, PointD location)
		{
			IBend bendToDrag = null;
			// An existing bend under the location takes precedence over inserting a new one.
			if (ReturnExistingBend)
			{
				IBendFinder bendFinder = hitEdge.Get<IBendFinder>();
				// Without a canvas the bend finder is skipped and insertion is tried instead.
				if (bendFinder != null && Canvas != null)
				{
					bendToDrag = bendFinder.GetBendAt(location, GetCanvasContext());
				}
				if (bendToDrag != null)
				{
					return bendToDrag;
				}
			}
			IEdgeSegmentLocator segmentLocator = hitEdge.Get<IEdgeSegmentLocator>();
			if (segmentLocator != null)
			{
				// A negative index means no insertion point was found, so null is returned; a
				// non-negative index is read back from the edge's bend list.
				int insertionIndex =
					segmentLocator.GetInsertionIndex(CreateInputContext(), Graph, hitEdge,
						location);
				if (insertionIndex >= 0)
				{
					bendToDrag = hitEdge.Bends[insertionIndex];
				}
			}
			return bendToDrag;
		}

		#endregion

		#region Raising events

		/// <summary>
		///     Raises the <see cref="BendCreated"/> event.
		/// </summary>
		/// <param name="args">The <see cref="ItemEventArgs{T}" /> instance containing the event data.</param>
		protected virtual void OnBendCreated([NotNull] ItemEventArgs<IBend> args)
		{
			if (BendCreated != null)
			{
				BendCreated(this, args);
			}
		}

		#endregion
	}
}
