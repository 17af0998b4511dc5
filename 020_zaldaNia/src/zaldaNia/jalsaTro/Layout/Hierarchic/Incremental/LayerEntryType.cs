/*
 * Four layer entry kinds; Normal is 0 and therefore the default for an uninitialized value.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{

    public enum LayerEntryType:sbyte{Normal, Label, SourceGroupNodes, TargetGroupNodes};
}
