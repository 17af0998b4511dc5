// Stand-in for the IDE's helper of drag and drop data: the solution explorer's formats of project items and project
// references, read as a list of paths (a DROPFILES block: its header gives the offset of the paths, UTF-16 strings
// each ended by a zero, the list ended by an empty one), or as the paths themselves.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using JetBrains.Application;

namespace JetBrains.UI.Utils
{
  [ShellComponent]
  public class DefaultDragDropHelper : IDragDropHelper
  {
    public const string CF_VSSTGPROJECTITEMS = "CF_VSSTGPROJECTITEMS";
    public const string CF_VSREFPROJECTS = "CF_VSREFPROJECTS";

    public IList<string> GetDroppedFiles(string format, IDataObject data)
    {
      var result = new List<string>();
      if (data == null || !data.GetDataPresent(format))
        return result;
      var value = data.GetData(format);
      if (value is string[] paths)
        result.AddRange(paths);
      else if (value is MemoryStream stream)
      {
        var bytes = stream.ToArray();
        if (bytes.Length < 4)
          return result;
        var offset = System.BitConverter.ToInt32(bytes, 0);
        var text = offset < bytes.Length ? Encoding.Unicode.GetString(bytes, offset, bytes.Length - offset) : "";
        foreach (var path in text.Split('\0'))
        {
          if (path.Length == 0)
            break;
          result.Add(path);
        }
      }
      return result;
    }
  }
}
