/*
 * Two orientations: Vertical is 0 and the default, and Horizontal is 1.
 */
namespace zaldaNia.jalsaTro.Layout.Router {
    public enum SegmentOrientation:sbyte{Vertical,Horizontal}
}
