// Stand-in for the platform's process helpers.
using System.Diagnostics;
using System.IO;

namespace JetBrains.Util
{
  public static class ProcessUtil
  {
    public static Process GetProcessById(uint processId) => Process.GetProcessById((int) processId);

    /// <summary>The process that started the given one, read from /proc; null where that is not known or the parent is gone.</summary>
    public static Process GetParent(this Process process)
    {
      var stat = "/proc/" + process.Id + "/stat";
      if (!File.Exists(stat))
        return null;
      // The fields after the command name, which is in parentheses: state, then the parent's id.
      var text = File.ReadAllText(stat);
      var fields = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
      try
      {
        return Process.GetProcessById(int.Parse(fields[1]));
      }
      catch (System.ArgumentException)
      {
        return null;
      }
    }
  }
}
