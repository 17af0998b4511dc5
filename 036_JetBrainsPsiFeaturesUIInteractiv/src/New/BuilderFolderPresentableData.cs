/*
 * Snapshot of a folder's look in the builder tree: the build icon, text style and dirty flag, all
 * set once in the constructor.
 */
#region

using JetBrains.UI.RichText;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public class BuilderFolderPresentableData
  {
    public BuilderFolderPresentableData(BuildIcon icon, TextStyle textStyle, bool dirty)
    {
      Icon = icon;
      TextStyle = textStyle;
      Dirty = dirty;
    }

    public BuildIcon Icon { get; private set; }
    public TextStyle TextStyle { get; private set; }

    public bool Dirty { get; private set; }
  }
}
