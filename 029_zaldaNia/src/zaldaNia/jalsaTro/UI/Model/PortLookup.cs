#pragma warning disable 109
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides lookup capabilities for <see cref="IPort"/>s using <see cref="ItemModel{T}"/>.
    /// </summary>
    public class PortLookup : ItemModel<IPort>
    {
        /// <summary>
        /// Creates a new instance of this provider with no port registered.
        /// </summary>
        public PortLookup() : this(null) { }

        /// <summary>
        /// Creates a new instance of this provider for the given port instance.
        /// </summary>
        /// <param name="port">The <see cref="IPort"/> to register at this lookup</param>
        public PortLookup(IPort port) : base(port) {}

        /// <summary>
        /// Gets or sets the <see cref="IPort"/> instance to register at this lookup provider.
        /// </summary>
        public IPort Port {
            get { return item; }
            set { this.Item = value; }
        }

        /// <summary>
        /// Provides lookup capabilities for <see cref="IPort"/>.
        /// </summary>
        /// <param name="port">The port to look up.</param>
        /// <param name="type">The type to look up.</param>
        /// <param name="nextLookup">The next lookup in the chain.</param>
        /// <param name="lastLookup">The last lookup in the chain.</param>
        /// <returns>The object for the give type or null.</returns>
        protected override object Lookup(IPort port, System.Type type, ILookupSource nextLookup, ILookupSource lastLookup)
        {
        	// Answered before the style's own context so the style cannot redirect a request for
        	// itself.
        	if (type == typeof (IPortStyle)) {
                return port.Style;
            }
            IPortStyle portStyle = port.Style;
            ILookupSource portLookup = portStyle.Renderer.GetContext(port, portStyle);
            // The renderer's context may override any of the defaults below, since it is consulted
            // first.
            object style = portLookup.Lookup(type);
            if (style != null) {
                return style;
            }
            if (type == typeof (IEdgePathCropper)) {
                return EdgeCropper.Instance;
            }
            if (type == typeof (IHandleSource)) {
                return new PortLookupResult(port);
            }
            if (type == typeof (IHandle)) {
                // The location model gets the first chance to supply a handle; the registry
                // factory is only the fallback.
                ILookupSource modelLookup = port.LocationModelParameter.Model.GetContext(port, port.LocationModelParameter);
                IHandle handle = LookupExtensions.Get<IHandle>(modelLookup);
                if (handle != null) {
                    return handle;
                }
                return ServiceRegistry.GetInstance().GetPortHandleFactory()(port);
            }
            if (type == typeof (CanvasItemModel)) {
                return new PointIndicator(port.Location);
            }
            if (type == typeof (IItemHandler)) {
                return ServiceRegistry.GetInstance().GetItemHandler();
            }
            if (type == typeof (IPortLocationHandler)) {
                return ServiceRegistry.GetInstance().GetPortLocationHandler();
            }
            // Unhandled types go to the end of the chain instead of the next lookup.
            return lastLookup.Lookup(type);
        }
    }
}
