// Stand-in for the platform's factory of project properties as it reads them back from their written form.
using System;
using System.Collections.Generic;
using JetBrains.Serialization;

namespace JetBrains.ProjectModel.Properties
{
  /// <summary>Reads what IProjectProperties.WriteProjectProperties wrote, and makes the properties of that kind.</summary>
  public sealed class ProjectPropertiesReader
  {
    private readonly ProjectPropertiesFactory myFactory;
    private readonly Guid myProjectTypeGuid;

    public ProjectPropertiesReader(ProjectPropertiesFactory factory, Guid projectTypeGuid)
    {
      myFactory = factory;
      myProjectTypeGuid = projectTypeGuid;
    }

    /// <summary>The context is for the caller's use.</summary>
    public IProjectProperties Read(UnsafeReader reader, object context)
    {
      var guids = new List<Guid>();
      for (var count = reader.ReadInt32(); count > 0; count--)
        guids.Add(reader.ReadGuid());
      return myFactory.CreateProjectProperties(new ProjectPropertiesFactoryParameters(myProjectTypeGuid, guids, null, null, null, null));
    }
  }
}
