/*
 * Builds a toolbar button description that, when clicked, shows the tool window registered for
 * descriptor type T. The breakpoints popup menu uses it to open its tool window.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Resources;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  public class ToolbarItemHelper
  {
    [NotNull]
    public static ToolbarItemInfo CreateActivateToolWindowDescriptor<T>(IDataContext context, string hint)
      where T : ToolWindowDescriptor
    {
      // The descriptor, the tool window manager and the solution are resolved once, when the
      // button is built, and captured by the click handler.
      var descriptor = context.GetComponent<T>();
      var toolWindowManager = context.GetComponent<ToolWindowManager>();
      var solution = context.GetComponent<ISolution>();
      
      // The key list gives the button two shortcuts: the numeric keypad Add key, and Shift+Enter.
      return new ToolbarItemInfo(new PresentableItem(IdeThemedIcons.SearchResults.Id), (RichText) hint, new[]
      {
        Keys.Add,
        Keys.Enter | Keys.Shift
      }, itemClicked: _ =>
        solution.Locks.ExecuteOrQueue("ToolobarItemHelper.CreateActivateToolWindowDescriptor",
          () => toolWindowManager.Classes[descriptor].Show()));
    }
  }
}
