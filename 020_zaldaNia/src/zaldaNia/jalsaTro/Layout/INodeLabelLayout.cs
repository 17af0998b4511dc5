/*
 * Label layout that also exposes the INodeLabelModel governing its placement.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public interface INodeLabelLayout : ILabelLayout
  {
    INodeLabelModel LabelModel { get; }
  }
}
