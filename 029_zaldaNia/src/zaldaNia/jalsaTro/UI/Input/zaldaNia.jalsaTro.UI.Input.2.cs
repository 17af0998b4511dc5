/*
 * Contracts, enums and delegates that interactive graph editing builds on. They cover edge segment
 * and bend handling, snapping suggestions for nodes, bends and ports, and port candidate discovery
 * and creation. They also cover reparenting of nodes and table stripes, label editing and keyboard
 * navigation. Each callback receives an input mode context, and most parameters are annotated
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Reports how an edge segment is oriented and whether bends may be added, including at the
	/// source or target end. PrepareEdge lets the handler adjust an edge within its graph.
	/// </summary>
	public interface IEdgeSegmentHandler
	{
		SegmentOrientation GetSegmentOrientation([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, int segmentIndex);
		bool CanBendAtEnd([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, [NotNull] bool sourceEnd);
		bool CanAddBend([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge);
		void PrepareEdge([NotNull] IInputModeContext inputModeContext, [NotNull] IGraph graph, [NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge);
	}
	public interface INodeLayoutSuggester
	{
		void SuggestLayout([NotNull] SnappingContext context, [NotNull] InputModeEventArgs args, RectD suggestedLayout, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node);
	}
	public interface IBendLocationSuggester
	{
		void SuggestLocation([NotNull] SnappingContext context, [NotNull] InputModeEventArgs args, PointD suggestedLocation, [NotNull] zaldaNia.jalsaTro.UI.Model.IBend bend);
	}
	/// <summary>
	/// GetInstance may return null when no port exists yet. CreateInstance always yields a port and
	/// needs the input mode context. AtLocation returns a candidate for a specific point, which
	/// suits candidates whose Validity is Dynamic.
	/// </summary>
	public interface IPortCandidate
	{
		[CanBeNull]
		object CandidateTag
		{
			get;
		}
		CandidateValidity Validity
		{
			get;
		}
		[NotNull]
		IPortCandidate AtLocation([NotNull] IInputModeContext inputModeContext, PointD location);
		[NotNull]
		IPortLocationModelParameter LocationModelParameter
		{
			get;
		}
		[NotNull]
		IPortOwner Owner
		{
			get;
		}
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IPort GetInstance();
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
	}
	/// <summary>
	/// IsReparentGesture and CanReparent gate the operation. IsValidParent and Reparent accept a
	/// null new parent.
	/// </summary>
	public interface IReparentHandler
	{
		bool IsReparentGesture([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node);
		bool CanReparent([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node);
		bool IsValidParent([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [CanBeNull] 
			zaldaNia.jalsaTro.UI.Model.INode newParent);
		void Reparent([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [CanBeNull] 
			zaldaNia.jalsaTro.UI.Model.INode newParent);
	}
	/// <summary>
	/// Composite values sum bits. Vertical is Left+Right+Center = 4+8+16 = 28, Horizontal is
	/// Top+Bottom+Center = 1+2+16 = 19, and All is 28|19 = 31.
	/// </summary>
	[Flags]
	public enum AlignmentFlags
	{
		None=0x00000,
		Top=0x00001,
		Bottom=0x00002,
		Left=0x00004,
		Right=0x00008,
		Center=0x00010,
		Vertical=Left+Right+Center,
		Horizontal=Top+Bottom+Center,
		All=Vertical|Horizontal
	}
	/// <summary>
	/// Linear and non-linear flags per axis combine: LinearMove = 1+2 = 3, NonLinearMove = 4+8 =
	/// 12, MovementX = 1+4 = 5 and MovementY = 2+8 = 10. Fixed is 0, meaning no movement flag is
	/// set.
	/// </summary>
	[Flags]
	public enum MovementMode
	{
		Fixed=0x00000,
		LinearMoveX=0x00001,
		LinearMoveY=0x00002,
		LinearMove=LinearMoveX+LinearMoveY,
		NonLinearMoveX=0x00004,
		NonLinearMoveY=0x00008,
		NonLinearMove=NonLinearMoveX+NonLinearMoveY,
		MovementX=LinearMoveX+NonLinearMoveX,
		MovementY=LinearMoveY+NonLinearMoveY
	}
	/// <summary>
	/// Numbering starts at 1, so the default value 0 matches no named member.
	/// </summary>
	public enum SegmentOrientation
	{
		Horizontal=1,
		Vertical=2,
		NonOrthogonal=3
	}
	/// <summary>
	/// TryFindLabel and AddLabel return success and hand back the label through an out parameter.
	/// BeginEdit then starts editing it with the given text editor mode.
	/// </summary>
	public interface ILabelEditHandler
	{
		bool TryFindLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		bool AddLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		void BeginEdit([NotNull] IInputModeContext context, [NotNull] 
			TextEditorInputMode mode, [NotNull] ILabel label);
	}
	/// <summary>
	/// Receives the dragged node and the layout it would get in the graph, and returns a node as
	/// the drop result.
	/// </summary>
	public delegate INode NodeDropHandler([NotNull] IInputModeContext context, [NotNull] IGraph graph, [NotNull] 
		INode draggedNode, RectD newNodeLayout);
	public enum CompassDirection
	{
		North,
		East,
		South,
		West
	}
	public interface IPortParameterProvider
	{
		[NotNull]
		System.Collections.Generic.IEnumerable<IPortLocationModelParameter> GetParameters([NotNull] IPort port, [NotNull] IPortLocationModel model);
	}
	public interface IPortCandidateProvider
	{
		[NotNull]
		IEnumerable<IPortCandidate> GetCandidates([NotNull] IInputModeContext context);
		[NotNull]
		IEnumerable<IPortCandidate> GetAlternateCandidates([NotNull] IInputModeContext context);
	}
	public enum ReparentGesture
	{
		AddChild,
		InsertBefore,
		InsertAfter,
		Invalid
	}
	public enum NavigationDirection
	{
		None,
		Left,
		Right,
		Up,
		Down,
		Parent,
		Child
	}
	/// <summary>
	/// The annotation marks the located node as possibly null, so callers must handle a location
	/// with no node.
	/// </summary>
	[CanBeNull]
	public delegate INode NodeLocator([NotNull] IInputModeContext context, [NotNull] IGraph graph, 
		PointD location);
	public interface IItemHandler
	{
		void Handle([NotNull] SnappingContext context, [NotNull] CollectSnapResultsEventArgs args, [NotNull] IModelItem item);
	}
	public interface IPortLocationSuggester
	{
		void SuggestLocation([NotNull] SnappingContext context, [NotNull] InputModeEventArgs args, PointD suggestedLocation, [NotNull] 
			IPort port);
	}
	public interface IBendIndexProvider
	{
		int GetBendIndex(IInputModeContext context, IGraph graph, IEdge edge
			, PointD location);
	}
	public interface IEdgeHandleProvider
	{
		[CanBeNull]
		IHandle GetEdgeHandle([NotNull] IInputModeContext context, [NotNull] IEdge edge
			, bool sourceHandle);
	}
	/// <summary>
	/// Stripe reparenting carries an index and a gesture, so a stripe can be added as a child or
	/// inserted before or after a sibling.
	/// </summary>
	public interface IStripeReparentHandler
	{
		bool CanReparent([NotNull] IInputModeContext context, [NotNull] IStripe stripe);
		bool IsValidParent([NotNull] IInputModeContext context, [NotNull] IStripe 
			stripe, [NotNull] IStripe newParent, int index, ReparentGesture gesture);
		void Reparent([NotNull] IInputModeContext context, [NotNull] IStripe movedStripe
			, [NotNull] IStripe newParent, int index, ReparentGesture gesture);
	}
	/// <summary>
	/// Dynamic marks a candidate whose validity is not fixed, as opposed to plainly valid or
	/// invalid.
	/// </summary>
	public enum CandidateValidity
	{
		Valid,
		Invalid,
		Dynamic
	}
	public enum AutoAttachMode
	{
		Never,
		Union,
		Always
	}
}
