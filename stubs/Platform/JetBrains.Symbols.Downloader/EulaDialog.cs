// Stand-in for the IDE's dialog in which the user accepts a symbol server's licence agreement (a host window, not
// rebuilt), a shell component; the download service only takes it.
namespace JetBrains.Symbols.Downloader
{
  [JetBrains.Application.ShellComponent]
  public class EulaDialog
  {
  }
}
