/*
 * Seven bend styles numbered 0 through 6 in declaration order, stored as sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Orthogonal {
    public enum BendStyle:sbyte{Normal,Uniform,Box,Mixed,NormalTree,FixedMixed,FixedBox}
}
