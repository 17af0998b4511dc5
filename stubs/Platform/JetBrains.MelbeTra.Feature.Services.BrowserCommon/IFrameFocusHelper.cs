// Stand-in for the product's helper that moves the focus between the frames of a browser (the host's windows).
namespace JetBrains.MelbeTra.Feature.Services.BrowserCommon
{
  public interface IFrameFocusHelper
  {
  }
}
