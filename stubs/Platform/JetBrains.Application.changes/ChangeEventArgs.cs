// Stand-in for the platform's arguments of a change notification.
namespace JetBrains.Application.changes
{
  public class ChangeEventArgs
  {
    public ChangeEventArgs(ChangeMap changeMap)
    {
      ChangeMap = changeMap;
    }

    public ChangeMap ChangeMap { get; }
  }
}
