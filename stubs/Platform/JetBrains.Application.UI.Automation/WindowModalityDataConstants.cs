// Stand-in for the platform's key of the modality that an action shows its window with.
using JetBrains.Application.DataContext;
using JetBrains.Util.dataStructures;

namespace JetBrains.Application.UI.Automation
{
  public static class WindowModalityDataConstants
  {
    public static readonly DataConstant<Boxed<WindowModality>> ShowDialogModality = new DataConstant<Boxed<WindowModality>>("ShowDialogModality");
  }
}
