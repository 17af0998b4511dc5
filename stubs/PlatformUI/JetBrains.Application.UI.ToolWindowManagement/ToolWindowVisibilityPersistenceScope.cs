// Stand-in for the platform's scopes in which a tool window's visibility is kept.
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public enum ToolWindowVisibilityPersistenceScope
  {
    Solution,
    Global,
    Layout
  }
}
