// Stand-in for the platform's id of a help topic.

namespace JetBrains.Application.Help
{
  public class HelpId
  {
  }
}
