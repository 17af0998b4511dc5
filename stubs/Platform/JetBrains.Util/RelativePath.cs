// Stand-in for the platform's relative path: a path under a folder that is named elsewhere.
namespace JetBrains.Util
{
  public class RelativePath
  {
    private readonly string myPath;

    private RelativePath(string path)
    {
      myPath = path;
    }

    public static RelativePath Parse(string path) => new RelativePath(path);

    public static readonly RelativePath Empty = new RelativePath("");

    /// <summary>Empty for null, empty, malformed or rooted text.</summary>
    public static RelativePath TryParse(string path)
    {
      if (string.IsNullOrEmpty(path) || path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0 || System.IO.Path.IsPathRooted(path))
        return Empty;
      return new RelativePath(path);
    }

    /// <summary>The path as text.</summary>
    public string FullPath => myPath;

    public override string ToString() => myPath;
  }
}
