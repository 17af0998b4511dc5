// Stand-in for the language engine's services of a project file type: its icon.
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Psi
{
  public class ProjectFileTypeServices
  {
    public ProjectFileTypeServices(IconId icon)
    {
      Icon = icon;
    }

    public IconId Icon { get; }
  }
}
