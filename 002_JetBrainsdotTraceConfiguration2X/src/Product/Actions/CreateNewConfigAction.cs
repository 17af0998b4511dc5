/*
 * Ctrl+N action that asks the ConfigurationManager found in the data context to open a fresh,
 * empty configuration.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotTrace.Configuration2Xml.Product.Components;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Actions
{
  [Action("Create New Config", Id = 1243, IdeaShortcuts = new[] { "Control+N" }, VsShortcuts = new[] { "Control+N" })]
  public class CreateNewConfigAction : IExecutableAction
  {
    public const string Id = "CreateNewConfig";

    // The action is available only when a ConfigurationManager can be resolved from the context.
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.TryGetComponent<ConfigurationManager>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call makes Execute do nothing if the manager is missing.
      context.TryGetComponent<ConfigurationManager>()?.CreateNewConfig();
    }
  }
}
