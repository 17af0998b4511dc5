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

    public bool IsEmpty => myPath.Length == 0;

    /// <summary>The path without its last name; Empty for a single name.</summary>
    public RelativePath Parent
    {
      get
      {
        var cut = myPath.TrimEnd('/', '\\').LastIndexOfAny(new[] {'/', '\\'});
        return cut < 0 ? Empty : new RelativePath(myPath.Substring(0, cut));
      }
    }

    /// <summary>The last name of the path.</summary>
    public string Name => System.IO.Path.GetFileName(myPath.TrimEnd('/', '\\'));

    public string NameWithoutExtension => System.IO.Path.GetFileNameWithoutExtension(Name);

    /// <summary>The name's extension without its dot; empty for none.</summary>
    public string ExtensionNoDot => System.IO.Path.GetExtension(Name).TrimStart('.');

    /// <summary>Equal when the names are, with either separator.</summary>
    public override bool Equals(object obj) => obj is RelativePath other && Normalized == other.Normalized;

    public override int GetHashCode() => Normalized.GetHashCode();

    private string Normalized => myPath.Replace('\\', '/').Trim('/');

    public static explicit operator RelativePath(string path) => Parse(path);

    /// <summary>The path as text, where text is asked for.</summary>
    public static implicit operator string(RelativePath path) => path.myPath;

    /// <summary>The path with the name added under it.</summary>
    public static RelativePath operator /(RelativePath path, string name) => Parse(System.IO.Path.Combine(path.myPath, name));

    /// <summary>The names of the path, in order.</summary>
    public string[] GetPathComponents() => myPath.Split(new[] {'/', '\\'}, System.StringSplitOptions.RemoveEmptyEntries);
  }
}
