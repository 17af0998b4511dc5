/*
 * Menu action that copies the selected debug properties to the clipboard as they are displayed,
 * with the name followed by the value and one property per line.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;
using System.Text;
using JetBrains.Application.UI.Controls.TreeView;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Actions
{
  [Action("DebugProperty.Copy", typeof(Strings), "CopyActionText",
    DescriptionResourceName = "CopyActionText", Icon = typeof(CommonThemedIcons.Copy16x16))]
  public class DebugPropertyCopyAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled only when the context supplies at least one debug property.
      return !context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES).IsNullOrEmpty();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var children = context.GetData(DebugObjectExplorerDataConstants.DEBUG_PROPERTIES);
      if (children == null)
        return;
      // The presenter and its colors live only for this temporary lifetime, which ends once the
      // clipboard text is set.
      Lifetime.Using(lifetime =>
      {
        var solution = context.GetComponent<ISolution>();
        var nodeConverter = new DebugPropertyPresenter(lifetime, solution, null, 
          new DebugPropertyPresenterColors(solution, false));
        var value = new StringBuilder();
        foreach (var debugProperty2 in children)
        {
          var viewModel = new DebugPropertyNodeViewModel();
          // Each property is rendered into a fresh view model with no tree node, and the name and
          // value rich texts are joined with nothing between them.
          nodeConverter.UpdateItem(debugProperty2, null, viewModel, new PresentationState());
          value.AppendLine((viewModel.RichText.Value + viewModel.ValueRichText.Value).Text);
        }

        // TrimEnd drops the newline after the last line, so a single property is copied without a
        // line break.
        context.GetComponent<Clipboard>().SetText(value.ToString().TrimEnd());
      });
    }
  }
}
