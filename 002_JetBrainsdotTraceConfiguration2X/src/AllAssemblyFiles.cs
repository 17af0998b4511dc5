/*
 * Declares the zone markers for three namespaces and the attribute that tags per-configuration
 * components. The root namespace depends on the Configuration2Xml environment zone, and Templates
 * depends on the shared common zone. Product depends on the profiler zones and the shared zone.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Profiler.Zones;

namespace JetBrains.dotTrace.Configuration2Xml
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<BuildScript.IConfiguration2XmlEnvironmentZone>
  {
  }
}

namespace JetBrains.dotTrace.Configuration2Xml.Templates
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<Common.Util.Shell.IDotCommonSharedZone>
  {
  }
}

namespace JetBrains.dotTrace.Configuration2Xml.Product
{
  /// <summary>
  /// ConfigurationManager registers the catalog of classes carrying this attribute into each
  /// configuration's own container. MeansImplicitUse keeps those classes from being reported as
  /// unused.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class), MeansImplicitUse]
  public class ConfigurationComponentAttribute : ComponentAttribute {}
  
  [ZoneMarker]
  public class ZoneMarker : IRequire<IPerformanceProfilerZone>,
                            IRequire<IWpfUIProfilerZone>,
                            IRequire<ITimelineProfilerZone>,
                            IRequire<IRemoteProfilerZone>,
                            IRequire<Common.Util.Shell.IDotCommonSharedZone>
  {
  }
}
