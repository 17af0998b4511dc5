// Stand-in for DevExpress's description of an in-place editor of a cell (not served): its look and whether its height
// follows its content; its settings are made between BeginInit and EndInit.
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItem
  {
    public bool AutoHeight { get; set; } = true;

    public bool AllowFocused { get; set; } = true;

    public AppearanceObject Style { get; } = new AppearanceObject();

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }
}
