// Stand-in for the navigation engine's account of how an item found matches the text typed (an engine, not rebuilt);
// the stand-ins' searches find nothing, so there is nothing to tell.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI
{
  public class MatchingInfo
  {
  }
}
