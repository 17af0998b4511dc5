// Stand-in for the platform's options of a folder listing; a listing has the folder's own children, and
// files only where the caller asks for files.
namespace JetBrains.Util
{
  [System.Flags]
  public enum PathSearchFlags
  {
    IncludeFiles = 1,
    RecurseIntoSubdirectories = 2,
    ExcludeDirectories = 4,
    ExcludeHidden = 8
  }
}
