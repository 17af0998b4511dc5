// Stand-in for the platform's GUIDs of a project's types, read from its properties.
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.ProjectModel
{
  public static class ProjectTypeGuidsEx
  {
    extension(IProjectProperties properties)
    {
      /// <summary>None for properties that don't tell them.</summary>
      public ICollection<Guid> ProjectTypeGuids => (properties as ProjectPropertiesBase)?.ProjectTypeGuids ?? new Guid[0];
    }
  }
}
