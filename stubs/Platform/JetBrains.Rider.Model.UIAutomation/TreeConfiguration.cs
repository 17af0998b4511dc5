// Stand-in for the IDE's UI model's configuration of a tree: its selection and the indent of its children.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class TreeConfiguration
  {
    public TreeConfiguration(BeTreeSelection selection, ChildOffsetSize childOffsetSize)
    {
      Selection = selection;
      ChildOffsetSize = childOffsetSize;
    }

    public BeTreeSelection Selection { get; }

    public ChildOffsetSize ChildOffsetSize { get; }
  }
}
