/*
 * Two immutable protocol models. The first holds one package's metadata: id, install path and
 * optional title, description, authors, version string and license URL. The second pairs a batch
 * id with a project name.
 */
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Reflection;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet
{
  [RdModel]
  public class RdVsPackageMetadata
  {
    /// <summary>
    /// The NotNull and CanBeNull marks are annotations only; the constructor stores every value
    /// unchecked.
    /// </summary>
    public RdVsPackageMetadata([NotNull] string id, [CanBeNull] string title, [CanBeNull] string description, [CanBeNull] string[] authors, [NotNull] string installPath, [CanBeNull] string versionString, [CanBeNull] string licenseUrl)
    {
      Id = id;
      Title = title;
      Description = description;
      Authors = authors;
      InstallPath = installPath;
      VersionString = versionString;
      LicenseUrl = licenseUrl;
    }

    [NotNull]
    public string Id { get; }
    [CanBeNull]
    public string Title { get; }
    [CanBeNull]
    public string Description { get; }
    [CanBeNull]
    public string[] Authors { get; }
    [NotNull]
    public string InstallPath { get; }
    /// <summary>
    /// The version is kept as a raw string and is not parsed.
    /// </summary>
    [CanBeNull]
    public string VersionString { get; }
    [CanBeNull]
    public string LicenseUrl { get; }
  }

  [RdModel]
  public class RdVsPackageProjectMetadata
  {
    public RdVsPackageProjectMetadata([NotNull] string batchId, [NotNull] string projectName)
    {
      BatchId = batchId;
      ProjectName = projectName;
    }

    [NotNull]
    public string BatchId { get; }

    [NotNull]
    public string ProjectName { get; }
  }
}
