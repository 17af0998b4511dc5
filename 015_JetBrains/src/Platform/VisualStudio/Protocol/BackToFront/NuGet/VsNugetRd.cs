/*
 * Declares the Rd models and RdRpc interface for Visual Studio NuGet operations on the
 * back-to-front side. Two get-only data classes carry package metadata and batch metadata. The
 * IVsNugetModel interface exposes availability and busy flags, signals for each stage of install
 * and uninstall and for references, and asynchronous install, uninstall and list calls, each
 * naming a project by a search descriptor.
 */
using System.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace Platform.VisualStudio.Protocol.BackToFront.NuGet
{
  /// <summary>
  /// Package metadata sent over the wire; the constructor sets every property and none has a
  /// setter.
  /// </summary>
  [RdModel]
  public class RdVsPackageMetadata
  {
    public RdVsPackageMetadata(
      string id,
      string title,
      string description,

      string[] authors,
      string installPath,
      string versionString,
      string licenseUrl)
    {
      Id = id;
      Title = title;
      Description = description;
      // The authors array is stored as passed.
      Authors = authors;
      InstallPath = installPath;
      VersionString = versionString;
      LicenseUrl = licenseUrl;
    }

    public string Id { get; }
    public string Title { get; }
    public string Description { get; }
    public string[] Authors { get; }
    public string InstallPath { get; }
    public string VersionString { get; }
    public string LicenseUrl { get; }
  }

  /// <summary>
  /// Pairs a batch id with a project name for the BatchStart and BatchEnd signals.
  /// </summary>
  [RdModel]
  public class RdVsPackageProjectMetadata
  {
    public RdVsPackageProjectMetadata(string batchId, string projectName)
    {
      BatchId = batchId;
      ProjectName = projectName;
    }

    public string BatchId { get; }
    public string ProjectName { get; }
  }

  [RdRpc]
  public interface IVsNugetModel
  {
    IViewableProperty<bool> IsAvailable { get; }

    /// <summary>
    /// Install and uninstall each have a signal before and after the operation, all carrying the
    /// full package metadata.
    /// </summary>
    ISignal<RdVsPackageMetadata> PackageInstalled { get; }
    ISignal<RdVsPackageMetadata> PackageInstalling { get; }

    ISignal<RdVsPackageMetadata> PackageUninstalling { get; }
    ISignal<RdVsPackageMetadata> PackageUninstalled { get; }

    ISignal<RdVsPackageMetadata> ReferenceAdded { get; }
    ISignal<RdVsPackageMetadata> ReferenceRemoved { get; }
    /// <summary>
    /// BatchStart and BatchEnd carry batch and project metadata rather than package metadata.
    /// </summary>
    ISignal<RdVsPackageProjectMetadata> BatchStart { get; }
    ISignal<RdVsPackageProjectMetadata> BatchEnd { get; }

    /// <summary>
    /// A viewable flag, separate from IsAvailable.
    /// </summary>
    IViewableProperty<bool> IsWorkingAsync { get; }

    /// <summary>
    /// Installs an exact version string from a source; InstallLatestPackage takes a prerelease flag
    /// instead of a version.
    /// </summary>
    Task InstallPackage(string source, IProjectSearchDescriptor project, string packageId, string version, bool ignoreDependencies);
    Task InstallLatestPackage(string source, IProjectSearchDescriptor project, string packageId, bool prerelease, bool ignoreDependencies);
    /// <summary>
    /// Uninstall names the package by id only, with no version or source.
    /// </summary>
    Task UninstallPackage(IProjectSearchDescriptor project, string id, bool removeDependencies);
    /// <summary>
    /// Returns an array of metadata for the project's installed packages.
    /// </summary>
    Task<RdVsPackageMetadata[]> GetInstalledPackagesAsync(IProjectSearchDescriptor project);
  }

  
}
