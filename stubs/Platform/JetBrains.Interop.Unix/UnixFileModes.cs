// Stand-in for the platform's Unix file mode bits (as chmod takes them, octal).
namespace JetBrains.Interop.Unix
{
  [System.Flags]
  public enum UnixFileModes : uint
  {
    S_IXOTH = 1,
    S_IWOTH = 2,
    S_IROTH = 4,
    S_IXGRP = 8,
    S_IWGRP = 16,
    S_IRGRP = 32,
    S_IXUSR = 64,
    S_IWUSR = 128,
    S_IRUSR = 256,
    S_IRWXU = S_IRUSR | S_IWUSR | S_IXUSR
  }
}
