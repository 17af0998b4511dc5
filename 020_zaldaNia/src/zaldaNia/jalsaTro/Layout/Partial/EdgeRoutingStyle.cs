/*
 * Five routing styles numbered 0 to 4; Orthogonal, being 0, is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
    public enum EdgeRoutingStyle:sbyte{Orthogonal,Straightline,Automatic,Organic,Octilinear}
}
