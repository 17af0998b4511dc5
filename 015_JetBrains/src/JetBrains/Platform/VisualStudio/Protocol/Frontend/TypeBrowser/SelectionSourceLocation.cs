/*
 * Immutable source position for a type browser selection: a location string plus a line and
 * column, set once in the constructor and exposed read-only.
 */
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public class SelectionSourceLocation
  {
    private readonly string myLocation;
    private readonly int myLine;
    private readonly int myColumn;

    public SelectionSourceLocation(string location, int line, int column)
    {
      myLocation = location;
      myLine = line;
      myColumn = column;
    }

    public int Column => myColumn;

    public int Line => myLine;

    public string Location => myLocation;
  }
}
