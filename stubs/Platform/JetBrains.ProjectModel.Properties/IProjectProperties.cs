// Stand-in for the platform's properties of a project: its kind, target platform, build settings and configurations.
using System.Collections.Generic;
using JetBrains.Application.platforms;

namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectProperties
  {
    /// <summary>Null for a project that is not built (a solution folder, a web site).</summary>
    IBuildSettings BuildSettings { get; }

    PlatformID PlatformId { get; }

    ProjectKind ProjectKind { get; }

    /// <summary>The language of the project's code.</summary>
    ProjectLanguage DefaultLanguage { get; }

    /// <summary>The configurations that the project is built in now, of the given kind.</summary>
    IEnumerable<T> GetActiveConfigurations<T>();

    /// <summary>The GUID of the factory that makes properties of this kind again (ProjectPropertiesFactory.GetFactory).</summary>
    System.Guid OwnerFactoryGuid { get; }

    /// <summary>Writes what the owner factory reads back; the context is for the caller's use.</summary>
    void WriteProjectProperties(JetBrains.Serialization.UnsafeWriter writer, object context);
  }
}
