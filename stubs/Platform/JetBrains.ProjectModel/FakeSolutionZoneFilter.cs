// Stand-in for the platform's zone that a fake solution's container turns on: the zone's interface.
using System;
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel
{
  public sealed class FakeSolutionZoneFilter
  {
    private FakeSolutionZoneFilter(Type zone)
    {
      Zone = zone;
    }

    public Type Zone { get; }

    /// <summary>The zone itself.</summary>
    public static FakeSolutionZoneFilter Self<TZone>() where TZone : IZone => new FakeSolutionZoneFilter(typeof(TZone));
  }
}
