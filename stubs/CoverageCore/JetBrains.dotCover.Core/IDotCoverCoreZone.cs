// Stand-in for the coverage core's zone, which a program names to have the core started.
namespace JetBrains.dotCover.Core
{
  public interface IDotCoverCoreZone
  {
  }
}
