// Stand-in for the platform's helpers of the heuristics' settings: a list of project ids is stored as their text, one
// after another, separated by semicolons.
using System;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  public static class SolutionBuilderNextSettingsUtil
  {
    /// <summary>The ids of the stored text; text that is no id is passed over.</summary>
    public static JetHashSet<Guid> GetIdListFromSettingsValue(string value)
    {
      var ids = new JetHashSet<Guid>();
      foreach (var part in (value ?? "").Split(';'))
        if (Guid.TryParse(part, out var id))
          ids.Add(id);
      return ids;
    }

    public static string GetSettingsValueFromIdList(JetHashSet<Guid> ids) =>
      string.Join(";", ids.Select(id => id.ToString()).OrderBy(text => text));
  }
}
