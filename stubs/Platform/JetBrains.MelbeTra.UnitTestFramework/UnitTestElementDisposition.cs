// Stand-in for the unit test framework's places of a test's source: the files and ranges it is declared in.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public class UnitTestElementDisposition
  {
    public UnitTestElementDisposition(IEnumerable<UnitTestElementLocation> locations)
    {
      Locations = new List<UnitTestElementLocation>(locations);
    }

    public IList<UnitTestElementLocation> Locations { get; }
  }
}
