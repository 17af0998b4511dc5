// Stand-in for the platform's editor of a project's MSBuild properties.

namespace JetBrains.DocumentManagers.Transactions
{
  public interface IMsBuildPropertiesEditor
  {
    /// <summary>Null for a property that the project doesn't set.</summary>
    string TryGetValue(string propertyName);

    /// <summary>Whether the project set the property.</summary>
    bool TryRemoveProperty(string propertyName);

    /// <summary>Whether the property was set.</summary>
    bool SetProperty(string propertyName, string propertyValue);
  }
}
