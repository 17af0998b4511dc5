using zaldaNia.Controls;
using zaldaNia.Graph;
using zxGs.VG8S;
namespace zxGs
{
    /// <summary>
    /// Item manager for graph viewers that creates canvas objects using the configured styles.
    /// </summary>
    public class wg27 : ogVy<GxZi>
    {
        /// <summary>
        /// Gets or sets the style used for displaying nodes.
        /// </summary>
        [zxGs.CanBeNull]
        public Fxkm? NodeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying edges.
        /// </summary>
        [zxGs.CanBeNull]
        public ExDs? EdgeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying labels.
        /// </summary>
        [zxGs.CanBeNull]
        public WxZ6? rg22 { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying ports.
        /// </summary>
        [zxGs.CanBeNull]
        public uxZs? PortStyle { get; set; }

        /// <inheritdoc/>
        [zxGs.CanBeNull]
        protected override WVBZ? GetInstaller(GxZi a) =>
            a is zaldaNia.Graph.INode && NodeStyle != null ? new FVBL(new SVKj(NodeStyle)) :
            a is txO9 && EdgeStyle != null ? new FVBL(new fVK0(EdgeStyle, false)) :
            a is sxyv && rg22 != null ? new FVBL(new rVKG(rg22)) :
            a is YxZ2 && PortStyle != null ? new FVBL(new kVKa(PortStyle)) :
            PxaH.TxaJ<IxAe>(a);
    }
}
