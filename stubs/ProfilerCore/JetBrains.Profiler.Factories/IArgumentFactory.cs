// Stand-in for the profiler's factory of one kind of target (argument) of a configuration.
using System;
using JetBrains.UI.Icons;

namespace JetBrains.Profiler.Factories
{
  public interface IArgumentFactory
  {
    Type RelatedType { get; }

    string DisplayName { get; }

    IconId DisplayImage { get; }

    ProfileMode ProfileMode { get; }

    /// <summary>A target of this kind with nothing filled in, for the user to fill.</summary>
    JetBrains.Profiler.Configuration.IArgument CreateEmpty();
  }
}
