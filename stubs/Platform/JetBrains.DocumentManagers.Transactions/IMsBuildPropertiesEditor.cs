// Stand-in for the platform's editor of a project's MSBuild properties.

namespace JetBrains.DocumentManagers.Transactions
{
  public interface IMsBuildPropertiesEditor
  {
  }
}
