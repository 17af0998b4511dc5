// Stand-in for the go-to engine's context of one go-to popup, that its searches share.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Misc
{
  public class GotoContext
  {
  }
}
