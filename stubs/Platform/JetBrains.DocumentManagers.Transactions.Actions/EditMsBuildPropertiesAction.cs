// Stand-in for the platform's action that edits a project's MSBuild properties.
namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public abstract class EditMsBuildPropertiesAction
  {
    /// <summary>Null for a property that the project doesn't set.</summary>
    public abstract string TryGetValue(string propertyName);

    /// <summary>Whether the project set the property.</summary>
    public abstract bool TryRemoveProperty(string propertyName);

    /// <summary>Whether the property was set.</summary>
    public abstract bool SetProperty(string propertyName, string propertyValue);
  }
}
