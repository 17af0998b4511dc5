// Stand-in for the zone of the coverage core's snapshot storage, which a program names to have it started.
namespace JetBrains.dotCover.DataAccess
{
  public interface IDotCoverDataAccessZone
  {
  }
}
