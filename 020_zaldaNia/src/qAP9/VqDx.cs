// Stand-in for the layout library's hidden strings (VqDx), which are not in the repository: only the two licence
// file names that its licence provider reads, and neither holds a name. Each is a character that no file or resource
// name can hold, so no licence file or resource is ever found through them.
namespace qAP9
{
  internal static class VqDx
  {
    internal const string Pq82 = "\0";
    internal const string pq8e = "\0";
  }
}
