// Stand-in for the feature services' helper of new items (a feature layer, not rebuilt): a name for a new file in a
// folder, the one given when the folder holds none of it, else with the first free number before its extension.
using System;
using System.IO;
using System.Linq;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public static class AddNewItemHelper
  {
    public static string SuggestDerivedName(IProjectFolder folder, string name)
    {
      var taken = folder?.GetSubItems().Select(item => item.Name).ToList();
      bool IsTaken(string candidate) => taken != null && taken.Any(item => string.Equals(item, candidate, StringComparison.OrdinalIgnoreCase));
      if (!IsTaken(name))
        return name;
      var extension = Path.GetExtension(name);
      var stem = Path.GetFileNameWithoutExtension(name);
      for (var number = 1;; number++)
        if (!IsTaken(stem + number + extension))
          return stem + number + extension;
    }
  }
}
