/*
 * Declares the contracts, delegates and one flags enum that graph editing code is written against:
 * managing group nodes and their hierarchy, creating and removing nodes, edges, ports, bends and
 * labels, finding ports, placing labels and ports through parameter objects, registering tagged
 * mappers, clipboard handling, selection, table rows and columns, edge editing and folding. No
 * type here carries an implementation, so behaviour comes entirely from the implementers. Several
 * members return or accept each other's types: ITagRegistry stores IKeyValueTypes metadata beside
 * each mapper, and ILabelModelParameterProvider builds parameters from an ILabelLayoutModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Manages the grouping of nodes in a graph.
  /// </summary>
  public interface IGroupNodeManager {
    bool AutoAdjustGroupNodeBounds { get; set; }
    [NotNull] IHierarchy<INode> Hierarchy { get; }
    [NotNull] IGraph Graph { get; }
    [NotNull] INodeDefaults GroupNodeDefaults { get; set; }
    /// <summary>
    /// The parent parameter has no NotNull annotation, unlike node, so callers may pass null here.
    /// </summary>
    void SetParent([NotNull] INode node, INode parent);
    /// <summary>
    /// Here parent is unannotated and tag may be null, while CreateNode below requires a non-null
    /// parent.
    /// </summary>
    [NotNull] INode CreateGroupNode(
      INode parent,
      RectD bounds,
      [NotNull] INodeStyle style, [CanBeNull] object tag);
    [NotNull] INode CreateNode(
      [NotNull] INode parent, RectD bounds,
      [NotNull] INodeStyle style, object tag);
  }

  /// <summary>
  /// Receives the bend together with the location passed as oldLocation, so a handler can compare
  /// it against the bend's current location.
  /// </summary>
  public delegate void BendLocationChangedHandler(
    IBend bend,
    PointD oldLocation);

  /// <summary>
  /// Finds ports at a location or within a box.
  /// </summary>
  public interface IPortLocator {
    /// <summary>
    /// May return null when no port is found; GetPortsInBox is annotated never to return null, so
    /// an empty sequence stands for no hits.
    /// </summary>
    [CanBeNull] IPort GetPortAt(PointD location, [NotNull] ICanvasContext ctx);
    [NotNull] IEnumerable<IPort> GetPortsInBox(RectD box, [NotNull] ICanvasContext ctx);
  }

  public interface ILabelDescriptorProvider {
    [CanBeNull] IPlacementCandidate GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }

  public interface IVisualCreatorProvider {
    IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, DragRole type);
  }

  /// <summary>
  /// Describes the key and value types of a map.
  /// </summary>
  public interface IKeyValueTypes {
    /// <summary>
    /// These two types are what ITagRegistry.SetMetadata records for a tag, describing the K and V
    /// of the mapper registered under it.
    /// </summary>
    Type KeyType { get; }
    Type ValueType { get; }
  }

  public interface ILabelModelParameterProvider {
    [NotNull] ILabelModelParameter CreateLabelModelParameter(
      [NotNull] ILabel label, [NotNull] ILabelLayoutModel model,
      [NotNull] IAnchor labelLayout);
  }

  /// <summary>
  /// Values are bit flags meant to be combined with bitwise OR and tested with AND.
  /// </summary>
  [Flags]
  public enum StripeParts {
    None = 0,
    Stripe = 1,
    LeadingHeader = 2,
    TrailingHeader = 4,
    /// <summary>
    /// Header is 6, which is LeadingHeader (2) OR TrailingHeader (4), so testing against it matches
    /// either header.
    /// </summary>
    Header = 6,
    NearBorder = 8,
    FarBorder = 16,
    /// <summary>
    /// All is 31, the sum 1 + 2 + 4 + 8 + 16 of every single part, and None is 0 for no part.
    /// </summary>
    All = 31,
  }

  public interface IGraphModel {
    ICollection<INode> Nodes { get; }
    ICollection<IEdge> Edges { get; }
    /// <summary>
    /// Creating and adding are separate calls for nodes, edges, bends and labels; AddEdge also
    /// takes the source and target ports the edge connects.
    /// </summary>
    INode CreateNode();
    void AddNode(INode node);
    IEdge CreateEdge();
    void AddEdge(
      IEdge edge,
      IPort sourcePort,
      IPort targetPort);
    void RemoveNode(INode node);
    void RemoveEdge(IEdge edge);
    IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, AdjacencyType adjacencyType);
    IListEnumerable<IEdge> GetAdjacentEdges(IPort port, AdjacencyType adjacencyType);
    void SetStyle(INode node, INodeStyle style);
    void SetStyle(IPort port, IPortStyle style);
    void SetStyle(IEdge edge, IEdgeStyle style);
    void SetStyle(ILabel label, ILabelStyle style);
    IPort GetPort(IPortOwner forOwner);
    void AddPort(
      IPortOwner owner, IPort port,
      IPortLocationModelParameter locationParameter);
    void RemovePort(IPort port);
    /// <summary>
    /// One overload accepts any IModelItem; the others take each concrete item kind.
    /// </summary>
    bool Contains(IModelItem item);
    bool Contains(INode node);
    bool Contains(IEdge edge);
    bool Contains(IPort port);
    bool Contains(ILabel label);
    bool Contains(IBend bend);
    IBend CreateBend(IEdge forEdge);
    void AddBend(IEdge forEdge, int index, IBend bend);
    void RemoveBend(IBend bend);
    ILabel CreateLabel(ILabelOwner owner, ILabelModelParameter modelParameter);
    void AddLabel(ILabelOwner owner, ILabel label);
    void RemoveLabel(ILabel label);
    void SetLabelText([NotNull] ILabel label, [NotNull] string text);
    void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);
    void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort);
    void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationModelParameter);
  }

  public delegate void LabelSizeChangedHandler(
    ILabel label,
    SizeD oldPreferredSize);

  /// <summary>
  /// Registers mappers and their metadata by tag.
  /// </summary>
  public interface ITagRegistry {
    /// <summary>
    /// Annotated to return null when no mapper is registered under the tag; the K and V used to
    /// fetch should match those given to RegisterMapper.
    /// </summary>
    [CanBeNull] IRemovableMap<K, V> GetMapper<K, V>([NotNull] object tag);
    void RegisterMapper<K, V>([NotNull] object tag, [NotNull] IRemovableMap<K, V> mapper);
    void UnregisterTag([NotNull] object tag);
    [NotNull] IEnumerable<object> RegisteredTags { get; }
    [CanBeNull] IKeyValueTypes GetMetadata([NotNull] object tag);
    void SetMetadata([NotNull] object tag, [NotNull] IKeyValueTypes metadata);
  }

  /// <summary>
  /// An owner of <see cref="IPort"/>s.
  /// </summary>
  public interface IPortOwner : IModelItem {
    /// <summary>
    /// A collection that contains all <see cref="IPort"/> instances available
    /// at this instance.
    /// </summary>
    [NotNull] IListEnumerable<IPort> Ports { get; }
  }

  /// <summary>
  /// Each CanCopy, CanCut and CanPaste query pairs with the action of the same name; context may be
  /// null in every method, while item may not.
  /// </summary>
  public interface IClipboardHandler {
    bool CanCopy([CanBeNull] IClipboardContext context, [NotNull] object item);
    bool CanCut([CanBeNull] IClipboardContext context, [NotNull] object item);
    bool CanPaste([CanBeNull] IClipboardContext context, [NotNull] object item, [CanBeNull] object userData);
    object Copy([CanBeNull] IClipboardContext context, [NotNull] object item);
    object Cut([CanBeNull] IClipboardContext context, [NotNull] object item);
    void Paste([CanBeNull] IClipboardContext context, [NotNull] object item, object userData);
  }

  /// <summary>
  /// T is constrained to reference types.
  /// </summary>
  public delegate void ItemEventHandler<T>(object source, ItemEventArgs<T> eventArgs) where T : class;

  /// <summary>
  /// Exposes the combined selection plus one typed selection model for each item kind.
  /// </summary>
  public interface IGraphSelection : ISelectionModel<IModelItem> {
    [NotNull] ISelectionModel<INode> SelectedNodes { get; }
    [NotNull] ISelectionModel<ILabel> SelectedLabels { get; }
    [NotNull] ISelectionModel<IEdge> SelectedEdges { get; }
    [NotNull] ISelectionModel<IPort> SelectedPorts { get; }
    [NotNull] ISelectionModel<IBend> SelectedBends { get; }
  }

  public interface ITableNode2 : IContextLookup {
    /// <summary>
    /// DefaultValueAttribute with a type and a string lets component model tooling convert "0" to
    /// an InsetsD, and "0,0" below to a PointD, as the default.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    InsetsD Insets { get; set; }
    [DefaultValue(typeof(PointD), "0,0")]
    PointD RelativeLocation { get; set; }
    [NotNull] IBounds Layout { get; }
    /// <summary>
    /// The configuration values to use when adding new rows to the table
    /// </summary>
    [NotNull] INodeTemplate RowDefaults { get; set; }
    /// <summary>
    /// The configuration values to use when adding new columns to the table
    /// </summary>
    [NotNull] INodeTemplate ColumnDefaults { get; set; }
    [NotNull] IRow RootRow { get; }
    [NotNull] ITableNode RootColumn { get; }
    [NotNull] ILabel AddLabel([NotNull] INodeBase item, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, object tag);
    void SetLabelText([NotNull] ILabel label, [NotNull] string text);
    void Remove([NotNull] ILabel label);
    void SetLabelSize([NotNull] ILabel label, SizeD preferredSize);
    void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
    void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);
    event SelectionChangedHandler<ILabel> LabelAdded;
    event SelectionChangedHandler<ILabel> LabelRemoved;
    event SelectionChangedHandler<ILabel> LabelChanged;
    /// <summary>
    /// Rows nest under an IRow owner and columns under an ITableNode owner, each inserted at the
    /// given index with its size, minimum size, insets and style.
    /// </summary>
    [NotNull] IRow AddRow([NotNull] IRow owner, int index, double height, double minHeight, InsetsD insets, [NotNull] INodeStyle style, [CanBeNull] object tag);
    [NotNull] ITableNode AddColumn([NotNull] ITableNode owner, int index, double width, double minWidth, InsetsD insets, [NotNull] INodeStyle style, [CanBeNull] object tag);
    /// <summary>
    /// Stripe creation, removal and change are reported through SelectionChangedHandler delegates,
    /// as label events are above.
    /// </summary>
    event SelectionChangedHandler<INodeBase> StripeCreated;
    event SelectionChangedHandler<INodeBase> StripeRemoved;
    void SetStripeSize([NotNull] INodeBase stripe, double newSize);
    void SetStripeMinimumSize([NotNull] INodeBase stripe, double minimumSize);
    void SetStripeInsets([NotNull] INodeBase stripe, InsetsD insets);
    void SetStyle([NotNull] INodeBase stripe, [NotNull] INodeStyle style);
    event SelectionChangedHandler<INodeBase> StripeChanged;
    /// <summary>
    /// Moves a row under a new owner at the given index; the overload below does the same for
    /// columns.
    /// </summary>
    void SetParent([NotNull] IRow owner, [NotNull] IRow row, int index);
    void SetParent([NotNull] ITableNode owner, [NotNull] ITableNode column, int index);
    void Remove([NotNull] INodeBase stripe);
  }

  public interface ILabelLayoutModel : IContextLookup {
    /// <summary>
    /// Turns a parameter into an anchor for the label's layout, while CreateDefaultParameter
    /// supplies a parameter when none is chosen.
    /// </summary>
    [NotNull] IAnchor GetLabelLayout([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);
    [NotNull] ILabelModelParameter CreateDefaultParameter();
    [NotNull] IContextLookup GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }

  public interface IPortLocationModel : IContextLookup {
    /// <summary>
    /// Maps a port and its parameter to a point; CreateParameter goes the other way, from an owner
    /// and a point to a parameter.
    /// </summary>
    PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
    [NotNull] IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);
    [NotNull] IContextLookup GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
  }

  public interface IEdgeEditor : ILabelManager {
    void SetStyle([NotNull] IEdgeStyle edgeStyle);
    /// <summary>
    /// Inserts a bend at the given index along the edge and returns it.
    /// </summary>
    [NotNull] IBend AddBend(int index, PointD location);
    void SetBendLocation([NotNull] IBend bend, PointD location);
    void RemoveBend([NotNull] IBend bend);
    void ClearBends();
    void SetSourceLocationParameter([NotNull] IPortLocationModelParameter locationParameter);
    void SetTargetLocationParameter([NotNull] IPortLocationModelParameter locationParameter);
    void SetSourcePortStyle([NotNull] IPortStyle portStyle);
    void SetTargetPortStyle([NotNull] IPortStyle portStyle);
    void SetTag([CanBeNull] object newTag);
    void SetSourceTag([CanBeNull] object newTag);
    void SetTargetTag([CanBeNull] object newTag);
  }

  /// <summary>
  /// Receives the port with the parameter passed as oldParameter.
  /// </summary>
  public delegate void PortLocationChangedHandler(
    IPort port,
    IPortLocationModelParameter oldParameter);

  public interface IFoldingHandler {
    void ApplyFolding(INodeEditor callback, IFoldingView foldedGraph, INode dummyNode, INode masterNode);
    /// <summary>
    /// Takes the same arguments as ApplyFolding, but all four are annotated NotNull here.
    /// </summary>
    void ApplyFoldingChecked([NotNull] INodeEditor callback, [NotNull] IFoldingView foldedGraph, [NotNull] INode dummyNode, [NotNull] INode masterNode);
  }

  public interface IEdgeDescriptor {
    [NotNull] IPortDefaults Ports { get; set; }
    [NotNull] ILabelDefaults Labels { get; set; }
    [NotNull] IEdgeStyle Style { get; set; }
    [NotNull] IEdgeStyle CloneStyle();
    /// <summary>
    /// Sits beside Style and CloneStyle; implementers decide from this flag whether the style
    /// instance is shared or cloned.
    /// </summary>
    bool ShareStyleInstance { get; set; }
  }

  public interface ITableSelection : ISelectionModel<INodeBase> {
    [NotNull] ISelectionModel<IRow> SelectedRows { get; }
    [NotNull] ISelectionModel<ITableNode> SelectedColumns { get; }
    /// <summary>
    /// These two flags govern whether rows and columns may be selected together and whether stripes
    /// of different tables may be selected at once.
    /// </summary>
    bool MixedSelectionAllowed { get; set; }
    bool CrossTableSelectionAllowed { get; set; }
    [NotNull] IStripeSelection<INodeBase> SelectedStripes { get; }
  }
}
