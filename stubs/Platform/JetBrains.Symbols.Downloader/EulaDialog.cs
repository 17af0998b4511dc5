// Stand-in for the IDE's dialog in which the user accepts a symbol server's licence agreement (a host window, not
// rebuilt); the download service only takes it.
namespace JetBrains.Symbols.Downloader
{
  public class EulaDialog
  {
  }
}
