/*
 * Three starting modes numbered 0 to 2; Random, being 0, is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
    public enum InitialPlacement:sbyte{Random,Zero,AsIs}
}
