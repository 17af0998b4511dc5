/*
 * Five penalty options numbered 0 to 4, with Balanced as the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling {
    public enum LabelOverlapPenalty:sbyte{Balanced,NodeOverlap,LabelOverlap,EdgeOverlap,None}
}
