/*
 * Resolves the help link for the inspection behind one selected issue and opens it. The severity
 * id comes first from the selected tree-model nodes and, failing that, from the errors view
 * selection. Either source yields an id only when its selected item is an IssueOccurrence. The id
 * is then looked up in each registered wiki data provider, and the first provider that knows it
 * supplies the URL. Update and Execute both run this lookup, so the action is hidden whenever
 * Execute would have nothing to open.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Explanatory
{
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Application.DataContext;
  using JetBrains.Application.UI.Actions;
  using JetBrains.Application.UI.ActionsRevised.Menu;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Icons.CommonThemedIcons;
  using JetBrains.Application.UI.TreeBrowser;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
  using JetBrains.MelbeTra.Feature.Services.Explanatory;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
  using JetBrains.Util;

  [Action(typeof (Strings), "ShowInspectionHelpActionText")]
  public class ShowInspectionHelpAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // With no URL the action is hidden, and returning false also reports it unavailable.
      if (GetWikiUrl(context) == null)
      {
        presentation.Visible = false;
        return false;
      }

      presentation.Text = Strings.ShowInspectionHelp_Text;
      presentation.Image = CommonThemedIcons.Question.Id;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute resolves the URL afresh instead of reusing Update's result, and simply returns
      // when it is null.
      string url = GetWikiUrl(context);
      if (url == null)
        return;

      context.GetComponent<IUIApplication>().OpenUri(url);
    }

    [CanBeNull]
    static string GetWikiUrl(IDataContext context)
    {
      var severityId = GetSeverityId(context);
      // Whitespace-only ids count as missing, so providers are never queried with them.
      if (string.IsNullOrWhiteSpace(severityId))
        return null;

      // Provider order decides which URL wins when more than one provider knows the id.
      foreach (var provider in context.GetComponents<ICodeInspectionWikiDataProvider>())
        if (provider.TryGetValue(severityId, out string url))
          return url;

      return null;
    }

    [CanBeNull]
    static string GetSeverityId(IDataContext context)
    {
      // The errors view is consulted only when the tree-model nodes give no id.
      return GetSeverityIdFromCodeIssues(context) ?? GetSeverityIdFromSwea(context);
    }

    [CanBeNull]
    static string GetSeverityIdFromCodeIssues(IDataContext context)
    {
      var nodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
        return null;

      // Only a node whose value is an IssueOccurrence yields an id; any other value gives null,
      // which lets GetSeverityId fall back to the errors view.
      var occurrence = nodes.SingleItem()?.DataValue as IssueOccurrence;
      return occurrence?.Issue.IssueType.ConfigurableSeverityId;
    }

    [CanBeNull]
    static string GetSeverityIdFromSwea(IDataContext context)
    {
      var errorsViewControl = context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT);
      if (errorsViewControl == null)
        return null;

      var occurrence = errorsViewControl.Selection.SingleItem() as IssueOccurrence;
      return occurrence?.Issue.IssueType.ConfigurableSeverityId;
    }
  }
}
