// Stand-in for the product's navigation to a range of a file (the editor is the host's): each request is kept, the last
// one being where the editor shows.
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public static class NavigationRequests
  {
    private static readonly List<KeyValuePair<IProjectFile, TextRange>> ourRequests = new List<KeyValuePair<IProjectFile, TextRange>>();

    /// <summary>The files and ranges navigated to, in order.</summary>
    public static IList<KeyValuePair<IProjectFile, TextRange>> Requests
    {
      get
      {
        lock (ourRequests)
          return ourRequests.ToArray();
      }
    }

    /// <summary>False for no file.</summary>
    public static bool Navigate(IProjectFile projectFile, TextRange range, bool transferFocus)
    {
      if (projectFile == null)
        return false;
      lock (ourRequests)
        ourRequests.Add(new KeyValuePair<IProjectFile, TextRange>(projectFile, range));
      return true;
    }
  }
}
