// Stand-in for the IDE's helper of drag and drop data: the files (or project items) that a drop carries in a format.
using System.Collections.Generic;
using System.Windows;

namespace JetBrains.UI.Utils
{
  public interface IDragDropHelper
  {
    /// <summary>The paths that the data holds in the format; none when it holds none.</summary>
    IList<string> GetDroppedFiles(string format, IDataObject data);
  }
}
