using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// How the automatic layout treats a label: the size limits of its layout, the weight of the edge side it is placed
    /// on, and whether its placement is mirrored when it faces down. Found in a label model's context, or handed out by
    /// a <see cref="LabelDescriptorProvider"/>.
    /// </summary>
    public class LabelDescriptor
    {
        public Dimension2D MinimumSize { get; set; }

        public Dimension2D MaximumSize { get; set; }

        public double EdgeSense { get; set; }

        public bool MirrorPlacementWhenFacingDown { get; set; }
    }
}
