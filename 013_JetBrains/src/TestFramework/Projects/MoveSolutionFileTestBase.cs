/*
 * Base for tests that move a solution file and compare gold output before and after the move.
 * DoTest opens the solution through DoTestSolution, runs an optional init callback, and writes a
 * '.before' dump. It then renames the solution file to the new location and writes an '.after'
 * dump. Each dump records the solution path and directory, the disk files of the personal and
 * shared solution settings layers, and the locations of the solution and misc-files projects. It
 * ends with the solution tree, so a gold diff shows which of these followed the move.
 */
using System;
using System.IO;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.impl;
using JetBrains.Util;

namespace JetBrains.TestFramework.Projects
{
  public abstract class MoveSolutionFileTestBase : ProjectModelTestBase
  {
    protected override string RelativeTestDataPath
    {
      get { return @"projectModel\moveSolutionFile"; }
    }

    protected void DoTest(
      string testName, Func<Lifetime, SolutionLocation> getSolutionPath, SolutionLocation newSolutionLocation,
      Action<Lifetime, ISolution> initSolution = null)
    {
      DoTestSolution(getSolutionPath, (lifetime, solution) =>
      {
        if (initSolution != null)
          initSolution(lifetime, solution);

        ExecuteWithGold(testName + ".before", writer => DumpSolutionAndCheckSolutionSettings((SolutionElement)solution, writer));

        // Both dumps run the same routine, so comparing the two gold files isolates the effect of
        // RenameSolutionFile.
        solution.RenameSolutionFile(newSolutionLocation);
          
        ExecuteWithGold(testName + ".after", writer => DumpSolutionAndCheckSolutionSettings((SolutionElement)solution, writer));
      });
    }

    private static FileSystemPath GetSettingsLayerPath(UserFriendlySettingsLayers settingsLayers,
      UserFriendlySettingsLayer.Identity layerIdentity)
    {
      var layer = settingsLayers.GetLayerById(layerIdentity);
      // Reads the layer's disk file path from its metadata; this is what shows whether the
      // settings files were relocated.
      var filePath = layer.Metadata.Get<FileSystemPath>(UserFriendlySettingsLayers.DiskFilePath);
      return filePath;
    }

    private static void DumpSolutionAndCheckSolutionSettings(SolutionElement solution, TextWriter writer)
    {
      writer.WriteLine("Solution path: {0}", solution.SolutionFilePath);
      writer.WriteLine("Solution directory: {0}", solution.SolutionDirectory);

      var personalLayersKeeper = solution.GetComponent<UserFriendlySettingsLayers>();
      var solutionSettings = solution.GetComponent<JetBrains.ProjectModel.Settings.Store.SolutionSettings>();
      writer.WriteLine("Solution personal settings: {0}",
        GetSettingsLayerPath(personalLayersKeeper, solutionSettings.SolutionPersonalLayerId));
      writer.WriteLine("Solution shared settings: {0}",
        GetSettingsLayerPath(personalLayersKeeper, solutionSettings.SolutionSharedLayerId));

      writer.WriteLine("Solution project location: {0}", solution.SolutionProject.Location);
      writer.WriteLine("Misc files project location: {0}", solution.MiscFilesProject.Location);
      solution.Dump(writer, DumpFlags.TreeHierarchy | DumpFlags.SolutionItems);
    }
  }
}
