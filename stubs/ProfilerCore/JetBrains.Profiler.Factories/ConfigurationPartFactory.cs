// Stand-in for the profiler's factories of the parts of a configuration: one for each kind of part that this core
// knows, with its name and, for a target, how it is taken. A host kind is a group of its own.
using System;
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.HostParameters;
using JetBrains.UI.Icons;

namespace JetBrains.Profiler.Factories
{
  public sealed class ConfigurationPartFactory : IArgumentFactory, IHostParametersFactory, IHostParametersFactoryGroup, IInfoFactory, ICoreOptionsFactory, IHostOptionsFactory
  {
    public ConfigurationPartFactory(Type relatedType, string displayName, ProfileMode profileMode = ProfileMode.Profile)
    {
      RelatedType = relatedType;
      DisplayName = displayName;
      ProfileMode = profileMode;
      DisplayImage = new IconId(relatedType.Name);
    }

    public Type RelatedType { get; }

    public string DisplayName { get; }

    public IconId DisplayImage { get; }

    public ProfileMode ProfileMode { get; }

    /// <summary>A part of the kind made by its constructor without parameters.</summary>
    public IArgument CreateEmpty() => (IArgument) Activator.CreateInstance(RelatedType);

    public IEnumerable<DescriptionProperty> CreateDefaultPresentation(IHostParameters hostParameters) => ConfigurationParts.Describe(hostParameters);
  }
}
