using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// An item that owns labels.
    /// </summary>
    public interface ILabeledItem : zaldaNia.Canvas.Model.IModelItem
    {
        /// <summary>
        /// Never null, so an item without labels yields an empty list.
        /// </summary>
        [NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<ILabel> Labels
        {
            get;
        }
    }
}
