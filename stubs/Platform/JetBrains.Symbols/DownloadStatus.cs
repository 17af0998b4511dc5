// Stand-in for the platform's outcome of downloading a file of the symbols subsystem: whether it succeeded, and why not.
namespace JetBrains.Symbols
{
  public sealed class DownloadStatus
  {
    public DownloadStatus(bool succeded, string error = null)
    {
      Succeded = succeded;
      Error = error;
    }

    public bool Succeded { get; }

    /// <summary>Why the download failed; null when it succeeded.</summary>
    public string Error { get; }

    public override string ToString() => Succeded ? "Succeeded" : "Failed: " + Error;
  }
}
