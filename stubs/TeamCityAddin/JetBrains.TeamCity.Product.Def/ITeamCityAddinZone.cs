// Stand-in for the TeamCity add-in's zone: the part of the IDE product that the add-in's components belong to.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.TeamCity.Product.Def
{
  public interface ITeamCityAddinZone : IZone
  {
  }
}
