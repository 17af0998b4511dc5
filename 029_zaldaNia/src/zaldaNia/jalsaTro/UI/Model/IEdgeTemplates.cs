/*
 * Declares the builder that shapes an edge, a template that creates port styles and location
 * parameters, and the lookup passed to dummy-edge creation. IEdgeBuilder extends ILabelContainer,
 * so one builder edits bends, port parameters, port styles, tags and labels.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IEdgeBuilder : ILabelContainer
	{
		void SetStyle([NotNull] IEdgeStyle edgeStyle);
		/// <summary>
		/// Takes an index into the bend list and returns the new bend, the same IBend type
		/// SetBendLocation and RemoveBend accept.
		/// </summary>
		[NotNull]
		IBend InsertBend(int index, PointD location);
		void SetBendLocation([NotNull] IBend bend, PointD location);
		void RemoveBend([NotNull] IBend bend);
		void ClearBends();
		void SetSourceLocationParameter([NotNull] IPortLocationModelParameter locationParameter);
		void SetTargetLocationParameter([NotNull] IPortLocationModelParameter locationParameter);
		void SetSourcePortStyle([NotNull] IPortStyle portStyle);
		void SetTargetPortStyle([NotNull] IPortStyle portStyle);
		void SetTag([CanBeNull] object newTag);
		void SetSourcePortTag([CanBeNull] object newTag);
		void SetTargetPortTag([CanBeNull] object newTag);
	}
	public interface IPortTemplate
	{
		[NotNull]
		IPortStyle Style
		{
			get;
			set;
		}
		bool AutoCleanup
		{
			get;
			set;
		}
		bool ShareStyleInstance
		{
			get;
			set;
		}
		/// <summary>
		/// CreateStyle and CreateLocationModelParameter take the port owner, so their results can
		/// depend on the owner.
		/// </summary>
		[NotNull]
		IPortStyle CreateStyle([NotNull] IPortOwner owner);
		[NotNull]
		IPortLocationModelParameter LocationModelParameter
		{
			get;
			set;
		}
		bool ShareLocationModelParameterInstance
		{
			get;
			set;
		}
		[NotNull]
		IPortLocationModelParameter CreateLocationModelParameter([NotNull] IPortOwner owner);
	}
	public interface IDummyEdgeLookup
	{
		/// <summary>
		/// Either port may be null per the annotation; the returned edge is annotated non-null.
		/// </summary>
		[NotNull]
		IEdge CreateDummyEdge([CanBeNull] IPort sourcePort, [CanBeNull] IPort targetPort);
		[NotNull]
		IEdge GetOriginalEdge([NotNull] IEdge dummyEdge);
		/// <summary>
		/// May return null, unlike CreateDummyEdge and GetOriginalEdge.
		/// </summary>
		[CanBeNull]
		IEdge GetDummyEdge();
		[NotNull]
		IEnumerable<IEdge> GetAdjacentEdges(bool ignoreDirection);
	}
}
