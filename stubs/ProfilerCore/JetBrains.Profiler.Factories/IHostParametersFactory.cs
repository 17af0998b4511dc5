// Stand-in for the profiler's factory of one kind of host parameters of a configuration, which also describes them.
using System;
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.HostParameters;

namespace JetBrains.Profiler.Factories
{
  public interface IHostParametersFactory
  {
    Type RelatedType { get; }

    string DisplayName { get; }

    IEnumerable<DescriptionProperty> CreateDefaultPresentation(IHostParameters hostParameters);
  }
}
