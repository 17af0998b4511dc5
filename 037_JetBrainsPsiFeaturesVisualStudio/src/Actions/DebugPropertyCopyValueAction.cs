/*
 * Menu action that copies the value string of each selected debug property to the clipboard, one
 * value per line.
 */
using System;
using System.Text;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.CopyValue", typeof(Strings), "CopyValueActionText",
    DescriptionResourceName = "CopyValueActionText")]
  public class DebugPropertyCopyValueAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled only when the data context supplies a non-empty property list.
      return !context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES).IsNullOrEmpty();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var data = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (data == null)
        return;
      Lifetime.Using(lifetime =>
      {
        var value = new StringBuilder();
        foreach (var debugProperty2 in data)
          value.AppendLine(debugProperty2.GetValue());
        // An empty character array makes TrimEnd remove trailing whitespace, so the newline after
        // the last value is dropped.
        context.GetComponent<Clipboard>().SetText(value.ToString().TrimEnd(Array.Empty<char>()));
      });
    }
  }
}
