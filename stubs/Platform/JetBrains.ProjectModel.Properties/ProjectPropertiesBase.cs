// Stand-in for the platform's common part of project properties: the kind of project, its target platform, its build
// settings and one active configuration (the one that MSBuild evaluated).
using System;
using System.Collections.Generic;
using System.Linq;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties.CPP;

namespace JetBrains.ProjectModel.Properties
{
  public abstract class ProjectPropertiesBase : IProjectProperties, ISdkConsumerProperties
  {
    private readonly object[] myConfigurations;

    protected ProjectPropertiesBase(ICollection<Guid> projectTypeGuids, PlatformID platformId, TargetPlatformData targetPlatformData,
      IBuildSettings buildSettings, params object[] activeConfigurations)
    {
      ProjectTypeGuids = projectTypeGuids;
      PlatformId = platformId;
      TargetPlatformData = targetPlatformData;
      BuildSettings = buildSettings;
      myConfigurations = activeConfigurations;
    }

    public ICollection<Guid> ProjectTypeGuids { get; }

    public PlatformID PlatformId { get; }

    /// <summary>A regular project, unless the kind of properties says otherwise.</summary>
    public virtual ProjectKind ProjectKind => ProjectKind.REGULAR;

    public TargetPlatformData TargetPlatformData { get; }

    /// <summary>Unknown, unless the kind of properties says otherwise.</summary>
    public virtual ProjectLanguage DefaultLanguage => this is VCXProj.VCXProjectProperties ? ProjectLanguage.CPP : ProjectLanguage.UNKNOWN;

    public IBuildSettings BuildSettings { get; }

    public IEnumerable<T> GetActiveConfigurations<T>() => myConfigurations.OfType<T>();

    /// <summary>The active configurations by target framework: the one configuration, whatever the framework.</summary>
    public IProjectConfigurations ActiveConfigurations => new SingleConfiguration(myConfigurations.FirstOrDefault());

    private sealed class SingleConfiguration : IProjectConfigurations
    {
      private readonly object myConfiguration;

      public SingleConfiguration(object configuration) => myConfiguration = configuration;

      public object TryGetConfiguration(JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId targetFrameworkId) => myConfiguration;
    }

    /// <summary>The project's first type GUID, the one the factory chooses the kind of properties by.</summary>
    public Guid OwnerFactoryGuid => ProjectTypeGuids.FirstOrDefault();

    /// <summary>The project's type GUIDs; the platform, target platform and build settings have no written form in
    /// the stand-in, and are not carried.</summary>
    public void WriteProjectProperties(JetBrains.Serialization.UnsafeWriter writer, object context)
    {
      writer.Write(ProjectTypeGuids.Count);
      foreach (var guid in ProjectTypeGuids)
        writer.Write(guid);
    }
  }
}
