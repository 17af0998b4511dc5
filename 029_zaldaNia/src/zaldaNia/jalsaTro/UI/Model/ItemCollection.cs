using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support;
using Point = System.Windows.Point;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Describes the score of a label placement.
  /// </summary>
  public interface ILabelPlacementScore {

    /// <summary>
    /// Gets a rough estimation of the preferred, externally placed labeling approach for the given label.
    /// Within this estimation, it may or may not be neccessary to consider the
    /// current owner and implicitly linked positioning models.
    /// </summary>
    bool ExternalCandidate { get; }

    /// <summary>
    /// Penalty for this placement overlapping edges. It lowers the Profit of the placement.
    /// </summary>
    double EdgeOverlapPenalty { get; }

    /// <summary>
    /// Penalty for this placement overlapping nodes. It lowers the Profit of the placement.
    /// </summary>
    double NodeOverlapPenalty { get; }

    /// <summary>
    /// Gets the absolute profit, i.e. the profit at its best parameter.
    /// </summary>
    /// <value>The profit.</value>
    double Profit { get; }
  }

  /// <summary>
  /// Registry of mappers and metadata for tags.
  /// </summary>
  /// <see cref="ITagRegistry.GetMapper{K,V}(object)"/>
  public interface ITagRegistry {

    /// <summary>
    /// Gets the element mapper that has been registered for the given tag.
    /// </summary>
    /// <typeparam name="K">The key type.</typeparam>
    /// <typeparam name="V">The value type.</typeparam>
    /// <param name="tag">The tag.</param>
    [CanBeNull]
    IMapper<K, V> GetMapper<K, V>([NotNull] object tag);

    /// <summary>
    /// Registers the given mapper for the given tag.
    /// </summary>
    /// <typeparam name="K">The key type.</typeparam>
    /// <typeparam name="V">The value type.</typeparam>
    /// <param name="tag">The tag.</param>
    /// <param name="mapper">The mapper.</param>
    /// <see cref="GetMapper{K,V}(object)"/>
    /// <see cref="UnregisterTag(object)"/>
    void SetMapper<K, V>([NotNull]object tag, [NotNull]IMapper<K, V> mapper);

    /// <summary>
    /// Removes the mapper for the given tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <see cref="GetMapper{K,V}(object)"/>
    /// <see cref="SetMapper{K,V}"/>
    void UnregisterTag([NotNull] object tag);

    /// <summary>
    /// Gets all tags, for which a mapper may be retrieved through <see cref="GetMapper{K,V}"/>.
    /// </summary>
    /// <value>The registered tags.</value>
    [NotNull]
    System.Collections.Generic.IEnumerable<object> RegisteredTags { get; }

    /// <summary>
    /// Gets the meta data artefact that stands for the given tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    [CanBeNull]
    ITagMetadata GetMetadata([NotNull] object tag);

    /// <summary>
    /// Registers the given descriptor to the given tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <param name="metadata">The descriptor.</param>
    void SetMetadata([NotNull] object tag, [NotNull] ITagMetadata metadata);
  }

  /// <summary>
  /// A factory that creates and finds edges.
  /// </summary>
  /// <seealso cref="IEdge"/>
  public interface IEdgeFactory {

    /// <summary>
    /// Creates a <see cref="IEdge"/> instance to be used as a dummy edge from the input values.
    /// </summary>
    /// <param name="sourcePort">The port to be used as source port of the new <see cref="IEdge"/> -
    /// might be <see langword="null"/>.</param>
    /// <param name="targetPort">The port to be used as target port of the new <see cref="IEdge"/> -
    /// might be <see langword="null"/>.</param>
    /// <returns>The instance, which can then be added to an <see cref="IFoldedGraph"/> instance.</returns>
    [NotNull]
    IEdge CreateEdge([CanBeNull]IPort sourcePort, [CanBeNull] IPort targetPort);

    /// <summary>
    /// A factory method that creates <see cref="IEdge"/> instances from the current instance.
    /// </summary>
    /// <param name="dummyEdge">The edge that serves as a prototype for this instance.</param>
    /// <returns>The instance, which can then be added to an <see cref="IFoldedGraph"/> instance.</returns>
    [NotNull]
    IEdge CreateEdgeLike([NotNull] IEdge dummyEdge);

    /// <summary>
    /// Finds the edge that belongs to this factory, if any.
    /// </summary>
    /// <returns>The edge or <see langword="null"/>.</returns>
    [CanBeNull]
    IEdge FindEdge();

    /// <summary>
    /// Queries all known source edges of this factory, if applicable.
    /// </summary>
    /// <param name="ignoreDirection">Whether the source of the edges may be mixed up with the targets</param>
    /// <returns>The edges.</returns>
    [NotNull]
    System.Collections.Generic.IEnumerable<IEdge> GetEdges(bool ignoreDirection);
  }

  /// <summary>
  /// Provides visual creators for a table node.
  /// </summary>
  public interface IVisualCreatorProvider
  {
    /// <summary>
    /// Returns the visual creator for the given kind of interaction on the table node. The result
    /// is not annotated, so callers should check it for null.
    /// </summary>
    zaldaNia.Canvas.Drawing.IVisualCreator GetVisualCreator(Canvas.Input.IInputModeContext context, INode tableNode, VisualCreatorKind type);
  }

  /// <summary>
  /// Handles the clipboard operations for items.
  /// </summary>
  /// <seealso cref="IPasteContext"/>
  public interface IClipboardHandler
  {

    /// <summary>
    /// Checks whether the given item can be copied to the clipboard.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">An item to check for copyability.</param>
    /// <returns><see langword="true" /> if the given item can be copied.</returns>
    bool CanCopy([CanBeNull] IPasteContext context, [NotNull] object item);

    /// <summary>
    /// Checks whether the given item can be cut to the clipboard.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">An item to check for cut-ability.</param>
    /// <returns><see langword="true" /> if the given item can be cut.</returns>
    bool CanCut([CanBeNull] IPasteContext context, [NotNull] object item);


    /// <summary>
    /// Checks whether the given item can be pasted from the clipboard.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">An item to check for paste-ability.</param>
    /// <param name="userData">The user data as returned from the operation handler.</param>
    /// <returns><see langword="true" /> if the given item can be pasted.</returns>
    bool CanPaste([CanBeNull] IPasteContext context, [NotNull] object item, [CanBeNull] object userData);


    /// <summary>
    /// Makes a copy of the given object.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">The item to copy.</param>
    /// <returns>The copied item.</returns>
    object Copy([CanBeNull] IPasteContext context, [NotNull] object item);

    /// <summary>
    /// Makes a copy of the given object and if it is part of the graph, remove it
    /// from the graph.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">The item to copy.</param>
    /// <returns>The copied item.</returns>
    object Cut([CanBeNull] IPasteContext context, [NotNull] object item);

    /// <summary>
    /// Performs a paste operation of the given interface and adds the result to the graph of the
    /// given context.
    /// </summary>
    /// <param name="context">The context. This can be <see langword="null" />.</param>
    /// <param name="item">An item to paste.</param>
    /// <param name="userData">The user data as returned from the operation handler.</param>
    void Paste([CanBeNull] IPasteContext context, [NotNull] object item, object userData);


  }

  /// <summary>
  /// Defines methods used to provide <see cref="IFoldedGraph"/> with the hierarchy model.
  /// </summary>
  public interface IChildrenProvider<T> where T : class {

    /// <summary>
    /// Gets all children of the specified parent.
    /// </summary>
    IEnumerable<T> GetChildren(T parent);
  }

  /// <summary>
  /// Encapsulates an event used for copies of a graph.
  /// </summary>
  /// <param name="original">The event source, the original instance.</param>
  /// <param name="copy">The created copy of the original instance.</param>
  public delegate void ItemCopiedHandler([NotNull] zaldaNia.Canvas.Model.IModelItem original, [NotNull] zaldaNia.Canvas.Model.IModelItem copy);

  /// <summary>
  /// This interface describes an <c>IModelItem</c> interface that has a list of <see cref="IPort"/>. This is a list of anchor
  /// points for incoming and outgoing edges.
  /// </summary>
  /// <see cref="IPort"/>
  /// <see cref="IEdge"/>
  public interface IPortOwner : zaldaNia.Canvas.Model.IModelItem {
    /// <summary>
    /// A collection of anchor points that are provided by the <see cref="IPortOwner"/> instance. This list defines where incoming edges can connect.
    /// </summary>
    /// <value>A collection of <see cref="IPort"/> instances for this object.</value>
    [NotNull]
    zaldaNia.Canvas.Model.IListEnumerable<IPort> Ports { get; }

  }

  /// <summary>
  /// The interface that defines the blueprint for an object describing a label location.
  /// </summary>
  public interface ILabelModelParameter : System.ICloneable {

    /// <summary>
    /// Gets the <see cref="ILabelModel"/> instance of this parameter.
    /// </summary>
    /// <value>The <see cref="ILabelModel"/> instance this parameter corresponds to.</value>
    [NotNull]
    ILabelModel Model { get; }

    /// <summary>
    /// Checks whether this parameter is valid for the given <see cref="ILabel"/>.
    /// </summary>
    /// <param name="label">The <see cref="ILabel"/> to check. This parameter cannot be <see langword="null"/>.</param>
    /// <returns><see langword="true"/> if this parameter instance is valid; otherwise, <see langword="false"/>.</returns>
    bool Supports([NotNull] ILabel label);
  }

  /// <summary>
  /// The interface that defines the blueprint for an object describing a port location.
  /// </summary>
  public interface IPortLocationModelParameter : System.ICloneable {

    /// <summary>
    /// Gets the <see cref="IPortLocationModel"/> instance of this parameter.
    /// </summary>
    /// <value>The <see cref="IPortLocationModel"/> instance this parameter corresponds to.</value>
    [NotNull]
    IPortLocationModel Model { get; }

    /// <summary>
    /// Gets a value indicating whether current port location model instance suppports the given port owner.
    /// </summary>
    /// <param name="portOwner">The <see cref="IPortOwner"/> to check. This parameter cannot be <see langword="null"/>.</param>
    /// <returns><see langword="true"/> if this parameter instance is valid; otherwise, <see langword="false"/>.</returns>
    bool Supports([NotNull] IPortOwner portOwner);
  }

  /// <summary>
  /// A <see cref="zaldaNia.Canvas.Model.IModelItem">IModelItem</see> interface that describes a bend of an <see cref="IEdge"/>.
  /// </summary>
  public interface IBend : zaldaNia.Canvas.Model.IModelItem {
    /// <summary>
    /// Gets the owner of this bend.
    /// </summary>
    /// <value>The owner of this bend.</value>
    IEdge Owner { get; }

    /// <summary>
    /// Gets the location of this bend.
    /// </summary>
    /// <value>The location of this bend instance.</value>
    [NotNull]
    zaldaNia.Canvas.Geometry.IPoint Location { get; }
  }

  /// <summary>
  /// A <see cref="zaldaNia.Canvas.Model.IModelItem">IModelItem</see> interface that describes a port of an <see cref="IPortOwner"/>.
  /// </summary>
  public interface IPort : Canvas.Model.IModelItem {

    /// <summary>
    /// Gets the owner of this port.
    /// </summary>
    /// <value>The owner of this port.</value>
    IPortOwner Owner { get; }

    /// <summary>
    /// Gets the location of this port.
    /// </summary>
    /// <value>The location of this port instance.</value>
    [NotNull]
    zaldaNia.Canvas.Geometry.IPoint Location { get; }

    /// <summary>
    /// Gets the style instance of this port.
    /// </summary>
    /// <value>The style of this instance.</value>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IPortStyle Style { get; }

    /// <summary>
    /// Gets the <see cref="IPortLocationModelParameter"/> instance of this port.
    /// </summary>
    /// <value>The location model.</value>
    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; }
  }


  /// <summary>
  /// Handler for changes of the location model parameter of a <see cref="IPort" />.
  /// </summary>
  public delegate void PortParameterChangedHandler(IPort port, IPortLocationModelParameter oldParameter);

  /// <summary>
  /// Describes whether and in which hierarchy direction a <see cref="IEdge">IEdge</see> can be navigated.
  /// </summary>
  [System.Flags]
  public enum EdgeDirections {

    /// <summary>
    /// The edge is not navigable on any direction.
    /// </summary>
    None = 0,

    /// <summary>
    /// The edge refers to its source port - the master edge is navigable "backwards" if applicable.
    /// </summary>
    Incoming = 1,

    /// <summary>
    /// The edge refers to its target port - the master edge is navigable "forwards" if applicable.
    /// </summary>
    Outgoing = 2,

    /// <summary>
    /// The edge is navigable on both directions.
    /// </summary>
    All = 3
  }
}
