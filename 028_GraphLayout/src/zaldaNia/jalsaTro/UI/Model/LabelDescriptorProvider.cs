using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Hands out the <see cref="LabelDescriptor"/> of a label at a placement; the layout adapter looks it up in the graph
    /// and in the label model.
    /// </summary>
    public abstract class LabelDescriptorProvider
    {
        [CanBeNull]
        public abstract LabelDescriptor GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
    }
}
