// Stand-in for the unit test framework's place of a test's source: its file and the range its name is at.
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public class UnitTestElementLocation
  {
    public UnitTestElementLocation(IProjectFile projectFile, TextRange navigationRange)
    {
      ProjectFile = projectFile;
      NavigationRange = navigationRange;
    }

    public IProjectFile ProjectFile { get; }

    public TextRange NavigationRange { get; }
  }
}
