/*
 * Declares the enums, interfaces and delegate that input code uses for alignment, edge
 * orientation, drop placement, port candidates, edge creation, edge handles and per-item actions.
 * Every member is an abstract contract, so behavior comes only from implementations.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
namespace zaldaNia.jalsaTro.UI.Input
{
	[Flags]
	public enum AlignmentFlags
	{
		None = 0,
		Top = 0x1,
		Bottom = 0x2,
		Left = 0x4,
		Right = 0x8,
		Center = 0x10,
		/// <summary>
		/// Vertical is Left | Right | Center, 0x4 | 0x8 | 0x10 = 0x1C.
		/// </summary>
		Vertical = 0x1C,
		/// <summary>
		/// Horizontal is Top | Bottom | Center, 0x1 | 0x2 | 0x10 = 0x13.
		/// </summary>
		Horizontal = 0x13,
		/// <summary>
		/// All sets every one of the five single bits, 0x1F.
		/// </summary>
		All = 0x1F
	}
	/// <summary>
	/// Numbering starts at 1 (Horizontal = 1, Vertical = 2, NonOrthogonal = 3), so
	/// default(EdgeOrientation), which is 0, matches no named member.
	/// </summary>
	public enum EdgeOrientation
	{
		Horizontal = 1,
		Vertical,
		NonOrthogonal
	}
	/// <summary>
	/// Numbering starts at 0, so default(AxisDirection) is Horizontal.
	/// </summary>
	public enum AxisDirection
	{
		Horizontal,
		Vertical
	}
	public enum DropPlacement
	{
		AddChild,
		InsertBefore,
		InsertAfter,
		Invalid
	}
	public interface IPortCandidate
	{
		[CanBeNull]
		object CandidateTag
		{
			get;
		}
		PortCandidateValidity Validity
		{
			get;
		}
		[NotNull]
		IPortCandidate CreateCandidateAt([NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD location);
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter LocationModelParameter
		{
			get;
		}
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IPortOwner Owner
		{
			get;
		}
		/// <summary>
		/// GetInstance may return null per its annotation, while CreateInstance below is annotated
		/// never to return null.
		/// </summary>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IPort GetInstance();
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
	}
	/// <summary>
	/// The returned edge may be null per the annotation; all five parameters are marked non-null.
	/// </summary>
	[CanBeNull]
	public delegate zaldaNia.jalsaTro.UI.Model.IEdge EdgeCreationCallback([NotNull] IInputModeContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [NotNull] zaldaNia.jalsaTro.UI.Model.IPort sourcePort, [NotNull] zaldaNia.jalsaTro.UI.Model.IPort targetPort, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style);
	public interface IEdgeHandleProvider
	{
		[CanBeNull]
		IHandle GetEdgeHandle([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, bool sourceHandle);
	}
	public interface ICandidateProvider
	{
		[NotNull]
		IEnumerable<IPortCandidate> GetCandidates([NotNull] IInputModeContext context);
		[NotNull]
		IEnumerable<IPortCandidate> GetAlternativeCandidates([NotNull] IInputModeContext context);
	}
	public interface IItemActionHandler
	{
		void ProcessItem([NotNull] IActionContext context, [NotNull] ItemActionEventArgs args, [NotNull] zaldaNia.Canvas.Model.IModelItem item);
	}
	public interface IReshapeHandler
	{
		void ReshapeNode([NotNull] IActionContext context, [NotNull] ReshapeEventArgs args, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [NotNull] IReshapeRectangleContext reshapeRectangleContext);
	}
}
