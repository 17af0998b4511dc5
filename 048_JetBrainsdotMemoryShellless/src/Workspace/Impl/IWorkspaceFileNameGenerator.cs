using JetBrains.Annotations;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  /// <summary>
  /// Names workspace files after their workspace, with wildcards that find the files it names.
  /// </summary>
  public interface IWorkspaceFileNameGenerator
  {
    [NotNull]
    string AnyWorkspaceWildcard { get; }

    [NotNull]
    string GetWorkspaceWildcard ([NotNull] string workspaceName);

    [NotNull]
    string Generate ([NotNull] string workspaceName);
  }
}
