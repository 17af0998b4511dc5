/*
 * Gives a fluent front end for adding per-item-type interface implementations to a graph's lookup
 * registry. DecorateGraph wraps an IGraph in a GraphDecorator2, whose properties each fetch the
 * graph's ILookupRegistry and hand it to a typed decorator for nodes, edges, labels, ports or
 * bends. Those decorators build on DecoratorBase and expose one property per interface, each
 * returning an ImplementationDecorator set up with two flags. The ImplementationDecorator wraps an
 * item, a predicate, a singleton or a factory in a ContextResolver or ExtensionOverride and adds
 * it to the registry. It returns the IChainedLookup link that Unregister can later remove. Apart
 * from that shared registry, nothing is kept between calls.
 */
namespace zaldaNia.jalsaTro.UI.Model {
    using System;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Support;
    using zaldaNia.Support.Extensions;
    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.jalsaTro.UI.Input;
    using zaldaNia.jalsaTro.UI.Drawing;

    /// <summary>
    /// Entry point for the fluent chain, used as
    /// graph.DecorateGraph().Nodes.SomeDecorator.Add(...).
    /// </summary>
    public static class GraphDecoratorExtensions {
        [NotNull]
        public static GraphDecorator2 DecorateGraph([NotNull] this IGraph graph) {
            // Fails before the constructor is reached, so the exception names the extension's own
            // parameter; the constructor repeats the same check.
            if(graph == null) {
                throw new ArgumentNullException("graph");
            }
            // A new wrapper is made on each call and nothing is cached, so calling it twice gives
            // two independent objects over the same graph.
            return new GraphDecorator2(graph);
        }
    }

    /// <summary>
    /// Holds only the graph. Each property below asks the graph for its ILookupRegistry again and
    /// wraps it in a new typed decorator each time it is read.
    /// </summary>
    public sealed class GraphDecorator2 {
        [NotNull]
        private readonly IGraph graph;

        public GraphDecorator2([NotNull] IGraph graph) {
            if(graph == null) {
                throw new ArgumentNullException("graph");
            }
            this.graph = graph;
        }

        /// <summary>
        /// Reading Nodes twice gives two NodeDecorator instances, but both write into the same
        /// registry, so registrations made through either one end up in one place.
        /// </summary>
        [NotNull]
        public NodeDecorator Nodes {
            get {
                // The registry is taken as returned. A null result is passed on, and DecoratorBase
                // accepts null.
                return new NodeDecorator(graph.Get<ILookupRegistry>());
            }
        }

        [NotNull]
        public EdgeDecorator Edges {
            get {
                return new EdgeDecorator(graph.Get<ILookupRegistry>());
            }
        }

        [NotNull]
        public LabelDecorator Labels {
            get {
                return new LabelDecorator(graph.Get<ILookupRegistry>());
            }
        }

        [NotNull]
        public PortDecorator Ports {
            get {
                return new PortDecorator(graph.Get<ILookupRegistry>());
            }
        }

        [NotNull]
        public BendDecorator Bends {
            get {
                return new BendDecorator(graph.Get<ILookupRegistry>());
            }
        }
    }

    /// <summary>
    /// Adds node-only entries to the interface properties inherited from DecoratorBase. A property
    /// without arguments uses the default flags of ForInterface, which are decorateNulls true and
    /// nullIsFallback false.
    /// </summary>
    public sealed class NodeDecorator : DecoratorBase<INode> {
        public NodeDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) : base(decorator) {
        }

        /// <summary>
        /// The arguments (false, true) set DecorateNulls false and NullIsFallback true. These flags
        /// are read only by the AddFactory overloads that pass them on.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.Canvas.Input.IHandleProvider> ReshapeHandleProviderDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.IHandleProvider>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Input.ILabelEditor> EditLabelHelperDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.ILabelEditor>();
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Drawing.IShapeGeometry> ShapeGeometryDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Drawing.IShapeGeometry>(false, true);
            }
        }

        public ImplementationDecorator<INode, zaldaNia.Canvas.Input.IItemSizeProvider<INode>> SizeConstraintProviderDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.IItemSizeProvider<INode>>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Drawing.IGroupBoundsCalculator> GroupBoundsCalculatorDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Drawing.IGroupBoundsCalculator>();
            }
        }

        /// <summary>
        /// Both flags are true here, so both the resolver-based and the override-based
        /// single-argument AddFactory pass true to the registry.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Drawing.IInsetsProvider<INode>> InsetsProviderDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Drawing.IInsetsProvider<INode>>(true, true);
            }
        }
       
        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider> PortCandidateProviderDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider>();
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Input.IItemHandler> SnapLineProviderDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IItemHandler>();
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Input.INodeLayoutHandler> NodeSnapResultProviderDecorator { 
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.INodeLayoutHandler>();
            }
        }

        [NotNull]
        public ImplementationDecorator<INode, zaldaNia.jalsaTro.UI.Input.INodeReshapeHandler> NodeReshapeSnapResultProviderDecorator {
            get {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.INodeReshapeHandler>();
            }
        }
    }

    /// <summary>
    /// Edge counterpart of NodeDecorator. Its properties follow the same pattern, and only the flag
    /// pairs passed to ForInterface differ.
    /// </summary>
    public sealed class EdgeDecorator : DecoratorBase<IEdge>
    {
        public EdgeDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) : base(decorator)
        {
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.ICandidateProvider> EdgePortCandidateProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.ICandidateProvider>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider> PortCandidateProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IEdgeHandleProvider> EdgePortHandleProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IEdgeHandleProvider>();
            }
        }

        /// <summary>
        /// Edge properties that give explicit flags use either (false, true) or (true, true). All
        /// the others take the (true, false) default.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IOrthogonalEdgeEditor> OrthogonalEdgeHelperDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IOrthogonalEdgeEditor>(true, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IEdgeSnapHandler> EdgeSnapResultProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IEdgeSnapHandler>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.ILabelEditor> EditLabelHelperDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.ILabelEditor>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IEdgeSegmentLocator> BendCreatorDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IEdgeSegmentLocator>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IBendFinder> BendSelectionTesterDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IBendFinder>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<IEdge, zaldaNia.jalsaTro.UI.Input.IItemHandler> SnapLineProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IItemHandler>();
            }
        }
    }

    /// <summary>
    /// Both label properties use the default flags from the argument-free ForInterface.
    /// </summary>
    public sealed class LabelDecorator : DecoratorBase<ILabel>
    {
        public LabelDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) : base(decorator)
        {
        }

        [NotNull]
        public ImplementationDecorator<ILabel, ILabelParameterFactory> LabelModelParameterFinderDecorator
        {
            get
            {
                return ForInterface<ILabelParameterFactory>();
            }
        }

        [NotNull]
        public ImplementationDecorator<ILabel, ILabelModelParameterProvider> LabelModelParameterProviderDecorator
        {
            get
            {
                return ForInterface<ILabelModelParameterProvider>();
            }
        }
    }

    /// <summary>
    /// Port properties all use the default flags. The port-specific interfaces are added on top of
    /// the common ones inherited from DecoratorBase.
    /// </summary>
    public sealed class PortDecorator : DecoratorBase<IPort>
    {
        public PortDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) : base(decorator)
        {
        }

        [NotNull]
        public ImplementationDecorator<IPort, zaldaNia.Canvas.Input.IHandle> HandleDecorator
        {
            get
            {
                return ForInterface<zaldaNia.Canvas.Input.IHandle>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IPort, zaldaNia.jalsaTro.UI.Drawing.IEdgePathCropper> EdgeIntersectionDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Drawing.IEdgePathCropper>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IPort, zaldaNia.jalsaTro.UI.Input.IItemHandler> SnapLineProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IItemHandler>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IPort, zaldaNia.jalsaTro.UI.Input.IPortLocationHandler> PortSnapResultProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IPortLocationHandler>();
            }
        }
    }

    /// <summary>
    /// Bend counterpart, exposing handle and placement interfaces with the default flags.
    /// </summary>
    public sealed class BendDecorator : DecoratorBase<IBend>
    {
        public BendDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) : base(decorator)
        {
        }

        [NotNull]
        public ImplementationDecorator<IBend, zaldaNia.Canvas.Input.IHandle> HandleDecorator
        {
            get
            {
                return ForInterface<zaldaNia.Canvas.Input.IHandle>();
            }
        }

        [NotNull]
        public ImplementationDecorator<IBend, zaldaNia.jalsaTro.UI.Input.IBendPlacer> BendSnapResultProviderDecorator
        {
            get
            {
                return ForInterface<zaldaNia.jalsaTro.UI.Input.IBendPlacer>();
            }
        }
    }

    /// <summary>
    /// Shares the properties common to every model item type. The registry it holds may be null and
    /// is handed unchanged to each ImplementationDecorator it creates, so every decorator made from
    /// one instance targets the same registry.
    /// </summary>
    public class DecoratorBase<TModelItem> where TModelItem : class, IModelItem {
        [CanBeNull]
        protected readonly zaldaNia.Support.ILookupRegistry decorator;

        public DecoratorBase([CanBeNull] zaldaNia.Support.ILookupRegistry decorator) {
            this.decorator = decorator;
        }

        /// <summary>
        /// Default flags: decorateNulls true and nullIsFallback false.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<TModelItem, TInterface> ForInterface<TInterface>() where TInterface : class {
            return ForInterface<TInterface>(true, false);
        }

        /// <summary>
        /// Creates a new ImplementationDecorator on every call. Changing the flags on the returned
        /// object does not affect later calls to this method or to the properties.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<TModelItem, TInterface> ForInterface<TInterface>(bool decorateNulls, bool nullIsFallback) where TInterface : class {
            return new ImplementationDecorator<TModelItem, TInterface>(decorator, decorateNulls, nullIsFallback);
        }

        /// <summary>
        /// Position handles, marquee testing and selection-related lookups are common to all item
        /// types and are defined once here, not in every subclass.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Input.IPositionHandle> PositionHandlerDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.IPositionHandle>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, IClipboardHandler> ClipboardHelperDecorator {
            get {
                return ForInterface<IClipboardHandler>();
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Drawing.IBoxHitTester> MarqueeTestableDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Drawing.IBoxHitTester>(false, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Support.IStateAccessor> MementoSupportDecorator {
            get {
                return ForInterface<zaldaNia.Support.IStateAccessor>(true, true);
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Model.CanvasItemModel> SelectionDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Model.CanvasItemModel>();
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Input.HighlightPaintableKey> HighlightDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.HighlightPaintableKey>();
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Input.FocusPaintableKey> FocusIndicatorDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.FocusPaintableKey>();
            }
        }

        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Input.IHandleSource> HandleProviderDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Input.IHandleSource>();
            }
        }

        /// <summary>
        /// Obstacle (gap path) lookups use (true, true), the same flags as the state accessor entry
        /// above.
        /// </summary>
        [NotNull]
        public ImplementationDecorator<TModelItem, zaldaNia.Canvas.Model.IGapPathProvider> ObstacleProviderDecorator {
            get {
                return ForInterface<zaldaNia.Canvas.Model.IGapPathProvider>(true, true);
            }
        }
    }

    /// <summary>
    /// Turns the Add, AddSingleton, AddFactory and AddNull calls into entries in the registry for
    /// TDecoratedType and TInterface. It owns no registry of its own. Each call adds a separate
    /// entry and returns the link for it, so adding the same item twice creates two entries.
    /// </summary>
    public sealed class ImplementationDecorator<TDecoratedType, TInterface> where TDecoratedType : class where TInterface : class {
        [CanBeNull]
        private readonly zaldaNia.Support.ILookupRegistry decorator;
        /// <summary>
        /// Passed by the AddFactory overloads that take an ExtensionOverride: the one with a
        /// predicate and the one without.
        /// </summary>
        private bool decorateNulls;
        private bool nullIsFallback;

        public ImplementationDecorator([CanBeNull] zaldaNia.Support.ILookupRegistry decorator, bool decorateNulls, bool nullIsFallback) {
            this.decorator = decorator;
            this.decorateNulls = decorateNulls;
            this.nullIsFallback = nullIsFallback;
        }

        [CanBeNull]
        public zaldaNia.Support.ILookupRegistry Decorator {
            get {
                return decorator;
            }
        }

        /// <summary>
        /// Changing this after construction affects only later AddFactory calls. Add, AddSingleton,
        /// AddNull and AddNullWhen never read either flag.
        /// </summary>
        public bool DecorateNulls {
            get {
                return decorateNulls;
            }
            set {
                decorateNulls = value;
            }
        }

        /// <summary>
        /// Read only by AddFactory(ContextResolver), which passes it straight to the registry. The
        /// other resolver-based methods always pass true in its place.
        /// </summary>
        public bool NullIsFallback {
            get {
                return nullIsFallback;
            }
            set {
                nullIsFallback = value;
            }
        }

        /// <summary>
        /// Targets a single item by reference equality. With a non-null implementation it adds a
        /// resolver. With a null implementation it adds an override that suppresses the interface
        /// for that item only.
        /// </summary>
        [CanBeNull]
        public IChainedLookup Add(TDecoratedType forItem, TInterface implementation) {
            if(implementation == null) {
                // Worked case: after Add(nodeA, null), a lookup for nodeB returns whatever the
                // preceding chain gives, while a lookup for nodeA returns null.
                return decorator.Add<TDecoratedType, TInterface>(new ExtensionOverride<TDecoratedType, TInterface>((_, preceding) => forItem != _ ? preceding : default(TInterface)));
            } else {
                // Items other than forItem get default, which is null, from this resolver. The
                // constant true takes the slot that AddFactory(ContextResolver) fills with
                // NullIsFallback.
                return decorator.Add<TDecoratedType, TInterface>(new ContextResolver<TInterface, TDecoratedType>(_ => _ == forItem ? implementation : default(TInterface)), true);
            }
        }

        /// <summary>
        /// Same two shapes as the item overload, but the predicate decides which items are
        /// affected, and it runs on each lookup rather than once at registration.
        /// </summary>
        [CanBeNull]
        public IChainedLookup Add(Predicate<TDecoratedType> predicate, TInterface implementation) {
            if(implementation == null) {
                // A null implementation makes this the same as AddNullWhen(predicate): items
                // matching the predicate get null, and all others keep the preceding result.
                return decorator.Add<TDecoratedType, TInterface>(new ExtensionOverride<TDecoratedType, TInterface>((_, preceding) => !predicate(_) ? preceding : default(TInterface)));
            } else {
                return decorator.Add<TDecoratedType, TInterface>(new ContextResolver<TInterface, TDecoratedType>(_ => !predicate(_) ? default(TInterface) : implementation), true);
            }
        }

        /// <summary>
        /// Registers one instance returned for every item of TDecoratedType, through the registry's
        /// AddResult. No predicate or flag is involved.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddSingleton(TInterface singletonImplementation) {
            return this.decorator.AddResult<TDecoratedType, TInterface>(singletonImplementation);
        }

        /// <summary>
        /// Items the predicate rejects get null. Items it accepts get whatever the factory builds
        /// for them, which can itself be null. The flag passed is fixed at true, not taken from
        /// NullIsFallback.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddFactory(Predicate<TDecoratedType> predicate, ContextResolver<TInterface, TDecoratedType> factory) {
            return decorator.Add<TDecoratedType, TInterface>(new ContextResolver<TInterface, TDecoratedType>(_ => !predicate(_) ? default(TInterface) : factory(_)), true);
        }

        /// <summary>
        /// Rejected items keep the preceding result unchanged. Accepted items get the factory's
        /// result, which receives both the item and the preceding result, so it can wrap or replace
        /// it.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddFactory(Predicate<TDecoratedType> predicate, ExtensionOverride<TDecoratedType, TInterface> factory) {
            return decorator.Add<TDecoratedType, TInterface>(new ExtensionOverride<TDecoratedType, TInterface>((_, preceding) => !predicate(_) ? preceding : factory(_, preceding)), decorateNulls);
        }

        /// <summary>
        /// The factory is registered unchanged, with no filtering. Whether a null result falls back
        /// is left to NullIsFallback.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddFactory(ContextResolver<TInterface, TDecoratedType> factory) {
            return decorator.Add<TDecoratedType, TInterface>(factory, nullIsFallback);
        }

        /// <summary>
        /// Override counterpart of the method above. It passes DecorateNulls, not NullIsFallback.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddFactory(ExtensionOverride<TDecoratedType, TInterface> factory) {
            return decorator.Add<TDecoratedType, TInterface>(factory, decorateNulls);
        }

        /// <summary>
        /// Registers null as the result for all items of TDecoratedType through AddResult, the same
        /// way AddSingleton does, so the interface is hidden for the whole type.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddNull() {
            return this.decorator.AddResult<TDecoratedType, TInterface>(default(TInterface));
        }

        /// <summary>
        /// Hides the interface only for items matching the predicate. All other items keep the
        /// preceding result.
        /// </summary>
        [CanBeNull]
        public IChainedLookup AddNullWhen(Predicate<TDecoratedType> predicate) {
            return decorator.Add<TDecoratedType, TInterface>(new ExtensionOverride<TDecoratedType, TInterface>((_, preceding) => !predicate(_) ? preceding : default(TInterface)));
        }

        /// <summary>
        /// Returns the link when it was removed, and null when the registry is null, the link is
        /// null, or the registry has no lookup for TDecoratedType.
        /// </summary>
        [CanBeNull]
        public IChainedLookup Unregister([CanBeNull] IChainedLookup link) {
            // The HasLookup check comes before RemoveLookup, so a type with no lookup is reported
            // through the null return instead of being passed on to removal.
            if(decorator != null && link != null && decorator.HasLookup(typeof(TDecoratedType))) {
                decorator.RemoveLookup(typeof(TDecoratedType), link);
                return link;
            } else {
                return null;
            }
        }
    }
}
