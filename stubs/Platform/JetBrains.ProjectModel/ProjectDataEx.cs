// Stand-in for the platform's data that a project holds under keys.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class ProjectDataEx
  {
    private static readonly ConditionalWeakTable<IProject, Dictionary<object, object>> ourData = new ConditionalWeakTable<IProject, Dictionary<object, object>>();

    /// <summary>The data that the project holds under the key; default when none.</summary>
    public static T GetData<T>(this IProject project, Key<T> key)
    {
      var data = ourData.GetOrCreateValue(project);
      lock (data)
        return data.TryGetValue(key, out var value) ? (T) value : default(T);
    }

    public static void PutData<T>(this IProject project, Key<T> key, T value)
    {
      var data = ourData.GetOrCreateValue(project);
      lock (data)
        data[key] = value;
    }
  }
}
