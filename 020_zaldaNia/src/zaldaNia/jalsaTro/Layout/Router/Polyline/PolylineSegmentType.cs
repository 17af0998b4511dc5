/*
 * Five segment shapes numbered 0 through 4, from Straight to End.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
    public enum PolylineSegmentType:sbyte{Straight,StraightBending,Bending,UTurn,End}
}
