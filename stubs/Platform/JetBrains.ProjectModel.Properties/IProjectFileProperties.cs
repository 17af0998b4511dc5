// Stand-in for the platform's properties of a file of a project.
namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectFileProperties
  {
    BuildAction BuildAction { get; set; }

    /// <summary>The GUID of the factory that makes file properties of this kind again
    /// (ProjectFilePropertiesFactory.GetFactory).</summary>
    System.Guid OwnerFactoryGuid { get; }

    /// <summary>Writes what the owner factory reads back; the context is for the caller's use.</summary>
    void WriteProjectFileProperties(JetBrains.Serialization.UnsafeWriter writer, object context);
  }
}
