/*
 * Menu action that copies the full expression name of each selected debug property to the
 * clipboard, one name per line.
 */
using System.Text;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.CopyExpression", typeof(Strings), "CopyExpressionActionText",
    DescriptionResourceName = "CopyExpressionActionText")]
  public class DebugPropertyCopyExpressionAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled only when at least one property is available; Execute still rechecks for null.
      return !context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES).IsNullOrEmpty();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var data = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (data == null)
        return;
      var value = new StringBuilder();
      foreach (var debugProperty2 in data)
        value.AppendLine(debugProperty2.EvaluateFullName());
      // Trailing whitespace, including the last line break, is trimmed, so two properties give
      // their two names separated by one newline.
      context.GetComponent<Clipboard>().SetText(value.ToString().TrimEnd());
    }
  }
}
