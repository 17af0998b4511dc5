// Stand-in for the platform's factory of file properties: the kind of properties follows the project's kind (C++ files
// carry the compiler's settings).
using System;
using JetBrains.Application;
using JetBrains.ProjectModel.Properties.VCXProj;

namespace JetBrains.ProjectModel.Properties
{
  [ShellComponent]
  public class ProjectFilePropertiesFactory
  {
    /// <summary>The properties of the project's own file.</summary>
    public IProjectFileProperties CreateProjectFileProperties(IProjectProperties projectProperties) =>
      CreateFilePropertiesProvider(projectProperties).CreateProjectFileProperties();

    public IProjectFilePropertiesProvider CreateFilePropertiesProvider(IProjectProperties projectProperties) =>
      new Provider(projectProperties is VCXProjectProperties
        ? () => new VCProjectFileProperties()
        : (Func<IProjectFileProperties>) (() => new ProjectFileProperties()));

    private sealed class Provider : IProjectFilePropertiesProvider
    {
      private readonly Func<IProjectFileProperties> myCreate;

      public Provider(Func<IProjectFileProperties> create)
      {
        myCreate = create;
      }

      public IProjectFileProperties CreateProjectFileProperties() => myCreate();
    }

    /// <summary>The factory that reads back file properties of the class whose GUID it is.</summary>
    public ProjectFilePropertiesReader GetFactory(Guid ownerFactoryGuid) => new ProjectFilePropertiesReader(
      ownerFactoryGuid == typeof(VCProjectFileProperties).GUID ? typeof(VCProjectFileProperties) :
      ownerFactoryGuid == typeof(ProjectFileProperties).GUID ? typeof(ProjectFileProperties) :
      throw new ArgumentException("No file properties of the factory " + ownerFactoryGuid, nameof(ownerFactoryGuid)));
  }
}
