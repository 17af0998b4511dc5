// Stand-in for the platform's path interface: what absolute and relative paths share.
namespace JetBrains.Util
{
  public interface IPath
  {
    bool IsEmpty { get; }

    string FullPath { get; }
  }
}
