/*
 * An MSBuild task that filters Items down to those whose full path is not inside Directory, and
 * hands the result back through the same Items property.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace JetBrains.MelbeTra.PsiGen.Targets {
  public class RemoveItemsInFolder:Task {
    [Required]
    public ITaskItem Directory { get; set; }

    [Output]
    [Required]
    public ITaskItem[] Items { get; set; }

    public override bool Execute() {
      var directory = new DirectoryInfo(Directory.GetMetadata("FullPath"));
      string dir = directory.FullName;

      // This walks up the parent folders, comparing each one without regard to case. For example,
      // with dir C:\Out, the path C:\Out\a\b.cs matches at C:\Out and is dropped. The loop stops
      // at the root, where GetDirectoryName returns null.
      Func<ITaskItem, bool> outside_dir = item =>
        {
          string path = item.GetMetadata("FullPath");
          while (!string.IsNullOrEmpty(path)) {
            if (String.Compare(path, dir, StringComparison.OrdinalIgnoreCase) == 0)
              return false;
            path = Path.GetDirectoryName(path);
          }
          return true;
        };

      Items = Items.Where(outside_dir).ToArray();

      return true;
    }
  }
}
