// Stand-in for the platform's relative path whose parts are joined by backslashes, as the registry's keys are.
namespace JetBrains.Util
{
  public sealed class BackSlashSeparatedRelativePath
  {
    public BackSlashSeparatedRelativePath(string path)
    {
      FullPath = path.Trim('\\');
    }

    public string FullPath { get; }

    /// <summary>The root: no parts.</summary>
    public static readonly BackSlashSeparatedRelativePath Empty = new BackSlashSeparatedRelativePath("");

    public static BackSlashSeparatedRelativePath operator /(BackSlashSeparatedRelativePath path, string part) =>
      new BackSlashSeparatedRelativePath(path.FullPath + "\\" + part);

    public static BackSlashSeparatedRelativePath operator /(BackSlashSeparatedRelativePath path, BackSlashSeparatedRelativePath part) =>
      path / part.FullPath;

    public static explicit operator BackSlashSeparatedRelativePath(string path) => new BackSlashSeparatedRelativePath(path);

    public override string ToString() => FullPath;
  }
}
