// Stand-in for the product's helpers of go-to menus' items: the name shown of a module.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Misc
{
  public static class GotoMenuItemUtil
  {
    public static string GetModuleName(IModule module) => module.Name;
  }
}
