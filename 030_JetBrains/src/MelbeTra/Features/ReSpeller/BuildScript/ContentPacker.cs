/*
 * Build step that collects the ReSpeller dictionary files and the native Hunspell libraries from
 * the NHunspell package, runs each file through the signing service, and wraps the results as
 * packaging entries of one subplatform. A local iterator yields the files lazily, so its logging
 * and its exceptions happen only when the signing pipeline enumerates it. Dictionaries keep a
 * relative path under the dictionaries folder, while library files are flattened to their bare
 * file names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Compile;
using JetBrains.Application.BuildScript.Compile.CodeSigning;
using JetBrains.Application.BuildScript.PreCompile.ManagedProjectsStuffing.DevKit;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Build;
using JetBrains.Diagnostics;
using JetBrains.Util;
using JetBrains.Util.Special;
using JetBrains.Util.Storage;
using JetBrains.Util.Storage.Packages;
using JetBrains.Util.Threading;

namespace JetBrains.MelbeTra.Features.ReSpeller.BuildScript;

public static class ContentPacker
{
  private static readonly RelativePath ourDictionariesRelPath = "dictionaries".AsRelativePath();

  [BuildStep]
  public static async Task<IEnumerable<SubplatformFileForPackaging>> GetDictionariesAndLibs(
    AllAssembliesOnSources allAssembliesOnSources, IEnumerable<RetrievedPackageReferenceArtifact> packageReferences,
    IAuthenticodeSigningService signer, BuildChainFlavor flavor, ILogger logger)
  {
    // The same name decides whether any work is done and labels every output entry.
    var subplatformName = new SubplatformName(@"Psi.Features\VisualStudio\ReSpeller".AsRelativePath());

    return
      (await EnumerateDictionaryLibs()
        .Select(fi => signer.SignIfNeededAsync(AuthenticodeSigningMode.None, fi, flavor, false, logger))
        .ContinueWhenCatchAll(logger))
      .Select(fi => new SubplatformFileForPackaging(subplatformName, fi, PackageFileRole.None));

    IEnumerable<ImmutableFileItem> EnumerateDictionaryLibs()
    {
      // When the sources lack this subplatform the step yields nothing, and the NHunspell package
      // is never looked up.
      if (!allAssembliesOnSources.Has(subplatformName))
        yield break;

      var dictsDir = allAssembliesOnSources.ProductHomeDir / subplatformName.RelativePath / ourDictionariesRelPath;
      var dictionaries = dictsDir.GetChildFiles();
      // An empty dictionary folder is only logged as an error, and the libraries are still yielded
      // after it.
      if (dictionaries.Count == 0)
        logger.Error(
          $"No ReSpeller dictionaries found in {dictsDir.QuoteIfNeeded()}.");
      else
        logger.Verbose(
          $"ReSpeller dictionaries found: {GeneralUtil.QuoteListIfNeeded(dictionaries)}.");

      foreach (var d in dictionaries)
        yield return ImmutableFileItem.CreateFromDisk(d).WithRelativePath(ourDictionariesRelPath / d.Name);

      // Unlike missing dictionaries, a missing package or a package with no content entries fails
      // the step.
      var untypedHunspellPackage =
        packageReferences.FirstOrDefault(artifact => artifact.Package.Manifest.Identity.Id == "NHunspell") ??
        throw new InvalidOperationException("NHunspell package not found among referenced packages");

      var nhunspellPackage = untypedHunspellPackage.Package;
      var libsFileItems = nhunspellPackage.WithEntriesUnfiltered(list =>
        list.Where(entry => entry.Paths.PartPath.StartsWith("content".AsRelativePath())).Select(entry =>
          entry.CreatePartPathFileItem()).ToList());
      if (libsFileItems.IsEmpty())
        throw new InvalidOperationException("No native Hunspell libs were found in NuGet package");

      foreach (var fileItem in libsFileItems)
      {
        // Drops the package folder structure, so an entry at content/sub/a.dll is packaged as just
        // a.dll.
        yield return fileItem.WithRelativePath(RelativePath.Parse(fileItem.RelativePath.Name));
      }
    }
  }
}
