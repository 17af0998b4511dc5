// Stand-in for the platform's culture of the application host: the culture the product formats and parses in.
using System.Globalization;

namespace JetBrains.Application.Shell
{
  [ShellComponent]
  public class HostCulture
  {
    public virtual CultureInfo Culture => CultureInfo.CurrentCulture;
  }
}
