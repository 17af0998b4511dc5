// Stand-in for the platform's zone requirement: a zone marker implements it once for each zone it needs.
namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IRequire<TZone>
  {
  }
}
