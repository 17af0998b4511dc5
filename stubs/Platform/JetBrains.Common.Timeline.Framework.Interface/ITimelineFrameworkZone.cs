// Stand-in for the zone of the timeline viewer's framework, turned on by a product's zone activator.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Common.Timeline.Framework.Interface
{
  public interface ITimelineFrameworkZone : IZone
  {
  }
}
