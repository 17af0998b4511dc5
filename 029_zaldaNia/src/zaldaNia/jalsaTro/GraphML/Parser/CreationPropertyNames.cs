using System;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Names of the keys in a node's, edge's or port's property map that carry values to apply when
  /// the element is created. Readers and writers must use exactly the same strings.
  /// </summary>
  public static class CreationPropertyNames
  {
		/// <summary>
		/// This is a key for storing the grouping semantics of INodes in the <see cref="M:zaldaNia.Canvas.Graph.INode.SetProperty(System.Object,System.Object)">property map</see>
		/// of a node which is to be deserialized.
		/// </summary>
		/// <remarks>
		/// Usually, this key does not have to be used, as the actual grouping semantics depends on the grouping behavior of the graph
		/// and the grouping relationships as they are defined in the source document.
		/// </remarks>
		public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";

		/// <summary>
		/// This is a key for storing additional node labels in the <see cref="M:zaldaNia.Canvas.Graph.INode.SetProperty(System.Object,System.Object)">property map</see>
		/// of a node which is to be deserialized.
		/// </summary>
		/// <remarks>
		/// These labels will be added to the created node instance in addition to its default label instance. The type
		/// of the labels needs to be a subtype of <see cref="N:zaldaNia.Canvas.Graph.ILabel">ILabel</see> which is supported by zaldaNia.Canvas.Graph.
		/// </remarks>
		public const string Labels = "CreationPropertyKeys.Labels";

		/// <summary>
		/// This is a key for storing the geometric layout of a node which is to be deserialized in the
		/// <see cref="M:zaldaNia.Canvas.Graph.INode.SetProperty(System.Object,System.Object)">property map</see> of the associated <see cref="N:zaldaNia.Canvas.Graph.INode">node</see>.
		/// </summary>
		public const string Layout = "CreationPropertyKeys.Layout";

		/// <summary>
		/// This is a key for storing the style of a node which is to be deserialized in the
		/// <see cref="M:zaldaNia.Canvas.Graph.INode.SetProperty(System.Object,System.Object)">property map</see> of the target node.
		/// </summary>
		public const string Style = "CreationPropertyKeys.Style";

		/// <summary>
		/// This is a key for storing the tag of a node which is to be deserialized in the
		/// <see cref="M:zaldaNia.Canvas.Graph.INode.SetProperty(System.Object,System.Object)">property map</see> of the target node.
		/// </summary>
		public const string Tag = "CreationPropertyKeys.Tag";

		/// <summary>
		/// This is a key for storing additional edge end points in the <see cref="M:zaldaNia.Canvas.Graph.IEdge.SetProperty(System.Object,System.Object)">property map</see>
		/// of an edge which is to be deserialized.
		/// </summary>
		/// <remarks>
		/// By default, each edge has two end points in zaldaNia.Canvas.Graph - the source point and the target point. If required, further
		/// end points may be specified using this property key.
		/// </remarks>
		public const string Bends = "CreationPropertyKeys.Bends";

		/// <summary>
		/// This is a key for storing a view model definition for a port which is to be deserialized in the
		/// <see cref="M:zaldaNia.Canvas.Graph.IPort.SetProperty(System.Object,System.Object)">property map</see> of the
		/// target port.
		/// </summary>
		/// <seealso cref="M:zaldaNia.Canvas.Model.IPortLocationModelParameterFinder.getBestParameterM(zaldaNia.Canvas.Model.IPort)">IPortLocationModelParameterFinder</seealso>
		public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";

    }
}
