// Stand-in for the platform's factory of project file properties as it reads them back from their written form.
using System;
using JetBrains.Serialization;

namespace JetBrains.ProjectModel.Properties
{
  /// <summary>Makes file properties of its class and reads into them what WriteProjectFileProperties wrote.</summary>
  public sealed class ProjectFilePropertiesReader
  {
    private readonly Type myType;

    public ProjectFilePropertiesReader(Type type)
    {
      myType = type;
    }

    /// <summary>The context is for the caller's use.</summary>
    public IProjectFileProperties ReadProjectFileProperties(UnsafeReader reader, object context)
    {
      var properties = (ProjectFileProperties) Activator.CreateInstance(myType);
      properties.ReadProjectFileProperties(reader);
      return properties;
    }
  }
}
