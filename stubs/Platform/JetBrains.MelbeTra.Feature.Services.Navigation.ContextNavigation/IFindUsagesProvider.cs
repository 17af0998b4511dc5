// Stand-in for the platform's provider of the find usages entries of the "navigate from here" menu.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public interface IFindUsagesProvider : INavigateFromHereProvider
  {
  }
}
