/*
 * Declares the contracts of an editable graph model and its helpers; none of them is implemented
 * in this code. IGraphModel holds typed collections of nodes, edges, ports, bends and labels, and
 * offers methods to create, connect, restyle and remove them, with one event per kind of change.
 * Edges are both port owners and label owners. A port's place comes from an IPortLocationParameter
 * whose Model computes a point, and a label's place comes from an ILabelModel parameter that an
 * ILabelModel2 turns into an oriented rectangle. The defaults interfaces give the styles and
 * parameters that new items start with, and the editor interfaces change the labels, bends and
 * ports of one node or edge.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// The graph is a set of typed collections plus the operations that change them. Almost every
    /// item argument is annotated NotNull, so null lies outside the contract rather than being a
    /// handled case.
    /// </summary>
    public interface IGraphModel : zaldaNia.Support.ILookup
    {
        /// <summary>
        /// The element type is IModelItem, which IEdge, IBend, ILabel, IPortOwner and ILabelOwner
        /// all extend here, so this collection can hold mixed kinds, while each collection below is
        /// typed to one kind.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<zaldaNia.Canvas.Model.IModelItem> CollectionModel { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<INode> Nodes { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IEdge> Edges { get; }
        /// <summary>
        /// Edge labels and node labels are kept apart although both have type ILabel; each label's
        /// Owner still leads back to its ILabelOwner.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<ILabel> EdgeLabels { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<ILabel> NodeLabels { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IPort> Ports { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IBend> Bends { get; }
        /// <summary>
        /// NodeDefaults and EdgeDefaults are settable but annotated NotNull, so a replacement must
        /// be an object, not null; IEdgeDefaults below also carries the port and label defaults for
        /// edges.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        IGroupNodeDefaults NodeDefaults { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        IEdgeDefaults EdgeDefaults { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        ITagRegistry Selection { get; }
        /// <summary>
        /// Bounds are given as a RectD, the same type SetNodeLayout takes; the style is required,
        /// while the tag carries no annotation and is passed through as given.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        INode CreateNode(zaldaNia.Canvas.Geometry.Structs.RectD bounds, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, object tag);
        /// <summary>
        /// Connect attaches an edge that already exists to two ports, whereas the CreateEdge
        /// overloads below produce a new edge.
        /// </summary>
        void Connect([zaldaNia.Support.Annotations.NotNull] IEdge edge, [zaldaNia.Support.Annotations.NotNull] IPort sourcePort, [zaldaNia.Support.Annotations.NotNull] IPort targetPort);
        /// <summary>
        /// The adjacency argument is a flags value: Incoming (1), Outgoing (2), or All (3) for both
        /// directions.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetPortEdges([zaldaNia.Support.Annotations.NotNull] IPort port, EdgeAdjacencyType adjacencyType);
        /// <summary>
        /// Because IEdge also implements IPortOwner, an edge can be passed here as well as any
        /// other port owner.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetOwnerEdges([zaldaNia.Support.Annotations.NotNull] IPortOwner portOwner, EdgeAdjacencyType adjacencyType);
        [zaldaNia.Support.Annotations.NotNull]
        IEdge CreateEdge([zaldaNia.Support.Annotations.NotNull] IPort sourcePort, [zaldaNia.Support.Annotations.NotNull] IPort targetPort, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag);
        /// <summary>
        /// This overload takes nodes instead of ports, so the caller does not name the ports at
        /// which the new edge ends.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        IEdge CreateEdge([zaldaNia.Support.Annotations.NotNull] INode source, [zaldaNia.Support.Annotations.NotNull] INode target, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag);
        /// <summary>
        /// Remove has five overloads (node, edge, bend, port, label). The compile-time type of the
        /// argument picks one, and no overload takes IModelItem, so an item held as IModelItem must
        /// be cast first.
        /// </summary>
        void Remove([zaldaNia.Support.Annotations.NotNull] INode node);
        void Remove([zaldaNia.Support.Annotations.NotNull] IEdge edge);
        /// <summary>
        /// Node and edge events are named Created, Removed and Changed, while bend, label and port
        /// events are named Added, Removed and Changed; all use the generic SelectionChangedHandler
        /// typed to the item kind.
        /// </summary>
        event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeCreated;
        /// <summary>
        /// DisplaysInvalidated is a plain EventHandler, and it pairs by name with the parameterless
        /// InvalidateDisplays method below it.
        /// </summary>
        event System.EventHandler DisplaysInvalidated;
        void InvalidateDisplays();
        event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeRemoved;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeChanged;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeCreated;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeRemoved;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeChanged;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendAdded;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendRemoved;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendChanged;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelAdded;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelRemoved;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelChanged;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortAdded;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortRemoved;
        event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortChanged;
        /// <summary>
        /// The four SetStyle overloads tie each item kind to its own style interface, so a node
        /// style cannot be given to an edge at compile time.
        /// </summary>
        void SetStyle([zaldaNia.Support.Annotations.NotNull] INode node, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style);
        void SetStyle([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);
        void SetStyle([zaldaNia.Support.Annotations.NotNull] IEdge edge, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style);
        void SetStyle([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle style);
        /// <summary>
        /// Contains takes any IModelItem and, unlike most members, has no NotNull annotation on its
        /// argument.
        /// </summary>
        bool Contains(zaldaNia.Canvas.Model.IModelItem item);
        /// <summary>
        /// The index places the new bend within the edge's ordered Bends list, and no range is
        /// stated for it here. MoveBend below changes the location of an existing bend rather than
        /// adding one.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        IBend CreateBend([zaldaNia.Support.Annotations.NotNull] IEdge edge, int index, zaldaNia.Canvas.Geometry.Structs.PointD location);
        void MoveBend([zaldaNia.Support.Annotations.NotNull] IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location);
        void Remove([zaldaNia.Support.Annotations.NotNull] IBend bend);
        /// <summary>
        /// IPortLocationParameter.Supports(owner), declared below, tells whether a given parameter
        /// suits the owner the port is being created on.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        IPort CreatePort([zaldaNia.Support.Annotations.NotNull] IPortOwner portOwner, [zaldaNia.Support.Annotations.NotNull] IPortLocationParameter locationModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle style, object tag);
        void Remove([zaldaNia.Support.Annotations.NotNull] IPort port);
        /// <summary>
        /// The arguments match the ILabel properties one to one (LabelModelParameter, Style, Text,
        /// PreferredSize), and the text must be a string, not null. The tag is optional.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        ILabel AddLabel([zaldaNia.Support.Annotations.NotNull] ILabelOwner item, [zaldaNia.Support.Annotations.NotNull] ILabelModel labelModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [zaldaNia.Support.Annotations.NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag);
        /// <summary>
        /// ILabel, IEdge and IBend expose only getters, so these Set methods are the route by which
        /// this interface changes a label, port or node after it has been created.
        /// </summary>
        void SetLabelText([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] string text);
        void Remove([zaldaNia.Support.Annotations.NotNull] ILabel label);
        void SetLabelPreferredSize([zaldaNia.Support.Annotations.NotNull] ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize);
        void SetLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModel parameter);
        void SetPortLocationParameter([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationParameter locationParameter);
        void SetNodeLayout([zaldaNia.Support.Annotations.NotNull] INode node, zaldaNia.Canvas.Geometry.Structs.RectD bounds);
    }
    /// <summary>
    /// Edits one node that is not passed as an argument; the label operations come from
    /// ILabelEditor.
    /// </summary>
    public interface INodeEditor : ILabelEditor
    {
        void SetStyle(zaldaNia.jalsaTro.UI.Drawing.INodeStyle nodeStyle);
        void SetLayout(zaldaNia.Canvas.Geometry.Structs.RectD bounds);
        /// <summary>
        /// Port operations name the port to change, unlike SetStyle and SetLayout, which apply to
        /// the edited node itself.
        /// </summary>
        void SetPortLocationParameter([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationParameter locationParameter);
        void SetPortStyle([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
    }
    /// <summary>
    /// Receives the bend and a second PointD named oldLocation.
    /// </summary>
    public delegate void BendLocationChangedHandler(IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD oldLocation);
    /// <summary>
    /// Given a label and the ILabelModel2 it uses, this yields candidate ILabelModel parameters;
    /// the annotation rules out null but not an empty sequence.
    /// </summary>
    public interface ILabelParameterProvider
    {
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<ILabelModel> GetParameters([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModel2 model);
    }
    /// <summary>
    /// Receives the label and a second SizeD named oldPreferredSize.
    /// </summary>
    public delegate void LabelSizeChangedHandler(ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD oldPreferredSize);
    /// <summary>
    /// The values are separate bits, so they combine: All = 1 | 2 = 3. To test a direction, use
    /// (value &amp; Outgoing) != 0; for All, 3 &amp; 2 = 2 gives true, and for Incoming, 1 &amp; 2
    /// = 0 gives false. Enum.HasFlag(None) is true for every value, so None cannot be tested that
    /// way.
    /// </summary>
    [System.Flags]
    public enum EdgeAdjacencyType
    {
        None = 0,
        Incoming = 1,
        Outgoing = 2,
        All = Incoming | Outgoing
    }
    /// <summary>
    /// A generic tree of reference-type items with one Root. Links are changed through AddChild,
    /// SetParent and Remove. Leaf state has its own setter, SetLeaf, alongside GetChildCount.
    /// </summary>
    public interface ITreeModel<T> : zaldaNia.Support.ILookup where T : class
    {
        T Root { get; }
        void PublishItemChanged(T item);
        bool Contains(T item);
        System.Collections.Generic.IEnumerable<T> GetChildren(T item);
        void AddChild(T parent, T child);
        void Remove(T child);
        T GetParent(T child);
        int GetChildCount(T parent);
        bool IsLeaf(T item);
        void SetLeaf(T item, bool leaf);
        void SetParent(T child, T parent);
    }
    /// <summary>
    /// Each of the three operations has a matching Can query. The context may be null in all six
    /// methods, while the item may not.
    /// </summary>
    public interface IClipboardHandler
    {
        /// <summary>
        /// Copy and Cut return an object. CanPaste and Paste take an extra userData argument next
        /// to the item.
        /// </summary>
        bool CanCopy([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item);
        bool CanCut([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item);
        bool CanPaste([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item, [zaldaNia.Support.Annotations.CanBeNull] object userData);
        object Copy([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item);
        object Cut([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item);
        void Paste([zaldaNia.Support.Annotations.CanBeNull] IGraphCopyContext context, [zaldaNia.Support.Annotations.NotNull] object item, object userData);
    }
    /// <summary>
    /// Style and location parameter each come as a settable template, a Share...Instance flag and a
    /// Create... method that takes the owner, so the value made can depend on which IPortOwner gets
    /// the new port.
    /// </summary>
    public interface IPortDefaults
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IPortStyle Style { get; set; }
        bool AutoCleanup { get; set; }
        bool ShareStyleInstance { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IPortStyle CreateStyle([zaldaNia.Support.Annotations.NotNull] IPortOwner owner);
        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationParameter LocationModelParameter { get; set; }
        bool ShareLocationModelParameterInstance { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationParameter CreateLocationModelParameter([zaldaNia.Support.Annotations.NotNull] IPortOwner owner);
    }
    /// <summary>
    /// Any item with an ordered list of ports; IEdge extends this interface, so edges can carry
    /// ports too.
    /// </summary>
    public interface IPortOwner : zaldaNia.Canvas.Model.IModelItem
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<IPort> Ports { get; }
    }
    /// <summary>
    /// No values are assigned, so Added = 0, Moved = 1, Removed = 2, Changed = 3, and
    /// default(ModelChangeType) is Added.
    /// </summary>
    public enum ModelChangeType
    {
        Added,
        Moved,
        Removed,
        Changed
    }
    /// <summary>
    /// Owner has no annotation, while Location is annotated NotNull and typed HandleLocation rather
    /// than PointD.
    /// </summary>
    public interface IBend : zaldaNia.Canvas.Model.IModelItem
    {
        IEdge Owner { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Geometry.HandleLocation Location { get; }
    }
    /// <summary>
    /// Groups the edge style with separate port and label defaults for an edge's ends and texts.
    /// Unlike the port and label versions, this CreateStyle takes no owner.
    /// </summary>
    public interface IEdgeDefaults
    {
        [zaldaNia.Support.Annotations.NotNull]
        IPortDefaults Ports { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        ILabelDefaults Labels { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CreateStyle();
        bool ShareStyleInstance { get; set; }
    }
    /// <summary>
    /// Receives the port and the parameter it had before the change.
    /// </summary>
    public delegate void PortParameterChangedHandler(IPort port, IPortLocationParameter oldParameter);
    /// <summary>
    /// Works in the opposite direction to ILabelModel2.GetLayout: from a label, a model and a
    /// rectangle it returns an ILabelModel parameter.
    /// </summary>
    public interface ILabelLayoutProvider
    {
        [zaldaNia.Support.Annotations.NotNull]
        ILabelModel CalculateLayout([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModel2 model, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Geometry.IOrientedRectangle labelLayout);
    }
    /// <summary>
    /// In these signatures ILabelModel2 acts as the model and ILabelModel as the parameter:
    /// GetLayout maps a parameter and a label to an oriented rectangle, and CreateDefaultParameter
    /// gives a starting parameter.
    /// </summary>
    public interface ILabelModel2 : zaldaNia.Support.ILookup
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Geometry.IOrientedRectangle GetLayout([zaldaNia.Support.Annotations.NotNull] ILabelModel parameter, [zaldaNia.Support.Annotations.NotNull] ILabel label);
        [zaldaNia.Support.Annotations.NotNull]
        ILabelModel CreateDefaultParameter();
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Support.ILookup GetContext([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModel parameter);
    }
    /// <summary>
    /// Receives the node and a RectD named oldLayout.
    /// </summary>
    public delegate void NodeLayoutChangedHandler(INode node, zaldaNia.Canvas.Geometry.Structs.RectD oldLayout);
    /// <summary>
    /// Extends a selection over all model items with one typed selection for each of the five item
    /// kinds.
    /// </summary>
    public interface ISelectionModel : zaldaNia.Canvas.Model.ISelectionModel<zaldaNia.Canvas.Model.IModelItem>
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<INode> SelectedNodes { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<ILabel> SelectedLabels { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<IEdge> SelectedEdges { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<IPort> SelectedPorts { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<IBend> SelectedBends { get; }
    }
    /// <summary>
    /// Both the old tag and the new tag are passed, so a handler need not read the owner to learn
    /// the new value.
    /// </summary>
    public delegate void TagChangedHandler(zaldaNia.Support.ITaggable owner, object oldTag, object newTag);
    /// <summary>
    /// The same template, share-flag and factory pattern as the port defaults, plus
    /// AutoAdjustPreferredSize for the size of new labels.
    /// </summary>
    public interface ILabelDefaults
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle Style { get; set; }
        bool AutoAdjustPreferredSize { get; set; }
        bool ShareLabelModelParameterInstance { get; set; }
        bool ShareStyleInstance { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CreateStyle([zaldaNia.Support.Annotations.NotNull] ILabelOwner owner);
        [zaldaNia.Support.Annotations.NotNull]
        ILabelModel LabelModelParameter { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        ILabelModel CreateLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabelOwner owner);
    }
    /// <summary>
    /// Any item with an ordered list of labels; IEdge implements it next to IPortOwner.
    /// </summary>
    public interface ILabelOwner : zaldaNia.Canvas.Model.IModelItem
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<ILabel> Labels { get; }
    }
    /// <summary>
    /// FindPort is annotated CanBeNull, so callers must handle a null result when no port is found
    /// at the point. FindPorts searches a box and is annotated NotNull.
    /// </summary>
    public interface IPortFinder
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        IPort FindPort(zaldaNia.Canvas.Geometry.Structs.PointD location, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.IHitTestContext ctx);
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPort> FindPorts(zaldaNia.Canvas.Geometry.Structs.RectD box, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.IHitTestContext ctx);
    }
    /// <summary>
    /// Owner is annotated CanBeNull, and child columns are listed in Columns, so columns can nest.
    /// </summary>
    public interface IColumn : IStripe
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        IColumn Owner { get; }
        /// <summary>
        /// DesignerSerializationVisibility.Content makes designer serialization write the items of
        /// the collection instead of the property reference.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        System.Collections.Generic.IEnumerable<IColumn> Columns { get; }
    }
    /// <summary>
    /// Keeps row and column selections apart. MixedSelectionAllowed and CrossTableSelectionAllowed
    /// are settable switches, and SelectedStripes is a collection of IStripe.
    /// </summary>
    public interface ITableSelection : zaldaNia.Canvas.Model.ISelectionModel<IStripe>
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<IRow> SelectedRows { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ISelectionModel<IColumn> SelectedColumns { get; }
        bool MixedSelectionAllowed { get; set; }
        bool CrossTableSelectionAllowed { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.ICollectionModel<IStripe> SelectedStripes { get; }
    }
    /// <summary>
    /// Size, MinimumSize and Insets are plain values, and no range or ordering between Size and
    /// MinimumSize is stated here.
    /// </summary>
    public interface IStripeDefaults
    {
        zaldaNia.Canvas.Geometry.Structs.InsetsD Insets { get; set; }
        double Size { get; set; }
        double MinimumSize { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        ILabelDefaults Labels { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style { get; set; }
        bool ShareStyleInstance { get; set; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.INodeStyle CreateStyle();
    }
    /// <summary>
    /// A single child query with the same shape as ITreeModel.GetChildren, but with no root or any
    /// way to change the tree.
    /// </summary>
    public interface IChildProvider<T> where T : class
    {
        System.Collections.Generic.IEnumerable<T> GetChildren(T parent);
    }
    /// <summary>
    /// GetLocation maps a port and a parameter to a point, and CreateParameter goes the other way,
    /// from an owner and a point to a parameter.
    /// </summary>
    public interface IPortLocationModel : zaldaNia.Support.ILookup
    {
        zaldaNia.Canvas.Geometry.Structs.PointD GetLocation([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationParameter parameter);
        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationParameter CreateParameter([zaldaNia.Support.Annotations.NotNull] IPortOwner portOwner, zaldaNia.Canvas.Geometry.Structs.PointD location);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Support.ILookup GetContext([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationParameter parameter);
    }
    /// <summary>
    /// Edits the labels of an owner that is not passed in, unlike IGraphModel.AddLabel, which takes
    /// the owner. SetSize takes width and height as two doubles, while AddLabel takes a SizeD.
    /// </summary>
    public interface ILabelEditor
    {
        [zaldaNia.Support.Annotations.NotNull]
        ILabel AddLabel([zaldaNia.Support.Annotations.NotNull] ILabelModel labelModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [zaldaNia.Support.Annotations.NotNull] string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, [zaldaNia.Support.Annotations.CanBeNull] object tag);
        void SetText([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] string text);
        void SetTag2([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.CanBeNull] object newTag);
        void SetModelParameter([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] ILabelModel parameter);
        void SetSize([zaldaNia.Support.Annotations.NotNull] ILabel label, double width, double height);
        void SetStyle([zaldaNia.Support.Annotations.NotNull] ILabel label, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);
        void RemoveLabel([zaldaNia.Support.Annotations.NotNull] ILabel label);
        void ClearLabels();
    }
    /// <summary>
    /// SourcePort and TargetPort have no annotation, while Bends and Style are annotated NotNull.
    /// </summary>
    public interface IEdge : IPortOwner, ILabelOwner
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<IBend> Bends { get; }
        IPort SourcePort { get; }
        IPort TargetPort { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style { get; }
    }
    /// <summary>
    /// Parameters implement ICloneable, and Supports checks a parameter against a particular port
    /// owner before use.
    /// </summary>
    public interface IPortLocationParameter : System.ICloneable
    {
        [zaldaNia.Support.Annotations.NotNull]
        IPortLocationModel Model { get; }
        bool Supports([zaldaNia.Support.Annotations.NotNull] IPortOwner portOwner);
    }
    /// <summary>
    /// Edits one edge. Bends are added by index into the edge's bend list, and each end has its own
    /// location, style and tag setter.
    /// </summary>
    public interface IEdgeEditor : ILabelEditor
    {
        void SetStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle edgeStyle);
        [zaldaNia.Support.Annotations.NotNull]
        IBend AddBend(int index, zaldaNia.Canvas.Geometry.Structs.PointD location);
        void MoveBend([zaldaNia.Support.Annotations.NotNull] IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location);
        void RemoveBend([zaldaNia.Support.Annotations.NotNull] IBend bend);
        void ClearBends();
        void SetSourceLocationParameter([zaldaNia.Support.Annotations.NotNull] IPortLocationParameter locationParameter);
        void SetTargetLocationParameter([zaldaNia.Support.Annotations.NotNull] IPortLocationParameter locationParameter);
        void SetSourcePortStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
        void SetTargetPortStyle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle);
        void SetTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
        void SetSourcePortTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
        void SetTargetPortTag([zaldaNia.Support.Annotations.CanBeNull] object newTag);
    }
    /// <summary>
    /// AddDummyEdge is annotated CanBeNull, so it may return no edge. The two bool flags mark, for
    /// each end, whether that local node is a dummy, and the two Configure methods take every
    /// master edge as a list.
    /// </summary>
    public interface IDummyEdgeFactory2
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        IEdge AddDummyEdge([zaldaNia.Support.Annotations.NotNull] IDummyEdgeFactory callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge masterEdge, [zaldaNia.Support.Annotations.NotNull] INode localSourceNode, bool sourceDummy, [zaldaNia.Support.Annotations.NotNull] INode localTargetNode, bool targetDummy);
        void ConfigureDummyEdge([zaldaNia.Support.Annotations.NotNull] IEdgeEditor callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge localDummyEdge, [zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
        void CreateDummyEdgeAppearance([zaldaNia.Support.Annotations.NotNull] IEdgeEditor callback, [zaldaNia.Support.Annotations.NotNull] IFoldingView foldedGraph, [zaldaNia.Support.Annotations.NotNull] IEdge localDummyEdge, [zaldaNia.Support.Annotations.NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
    }
    /// <summary>
    /// Every property is get-only; changes go through IGraphModel or an editor, so an ILabel
    /// reference shows the label's current state.
    /// </summary>
    public interface ILabel : zaldaNia.Canvas.Model.IModelItem
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Geometry.IOrientedRectangle Layout { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle Style { get; }
        zaldaNia.Canvas.Geometry.Structs.SizeD PreferredSize { get; }
        ILabelOwner Owner { get; }
        [zaldaNia.Support.Annotations.NotNull]
        string Text { get; }
        [zaldaNia.Support.Annotations.NotNull]
        ILabelModel LabelModelParameter { get; }
    }
}
