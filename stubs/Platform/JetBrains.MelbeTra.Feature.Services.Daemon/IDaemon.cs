// Stand-in for the daemon that analyses the open files in the background (an engine, not rebuilt): asked to analyse
// them again, for the reason given.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public interface IDaemon
  {
    void Invalidate(string reason);
  }
}
