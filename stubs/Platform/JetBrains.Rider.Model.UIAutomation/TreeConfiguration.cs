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

    /// <summary>Also whether the root shows, the edges of its border, and whether it fits its content and can be
    /// searched.</summary>
    public TreeConfiguration(BeTreeSelection selection, ChildOffsetSize childOffsetSize, bool showRoot, BeShowBorders showBorders,
      bool fitContent, bool searchable) : this(selection, childOffsetSize)
    {
      ShowRoot = showRoot;
      ShowBorders = showBorders;
      FitContent = fitContent;
      Searchable = searchable;
    }

    public bool ShowRoot { get; }

    public BeShowBorders ShowBorders { get; }

    public bool FitContent { get; }

    public bool Searchable { get; }

    public BeTreeSelection Selection { get; }

    public ChildOffsetSize ChildOffsetSize { get; }
  }
}
