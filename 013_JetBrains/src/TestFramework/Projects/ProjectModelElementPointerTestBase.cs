/*
 * Base for project-model pointer tests. DoTest copies the 'test1' test data into a new temporary
 * folder, whose disposal is tied to the test lifetime, and opens 'test1.sln' from there. Because
 * that path is absolute and the file exists, DoTestSolution opens it rather than creating a new
 * solution.
 */
using System;
using System.IO;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.impl;
using JetBrains.Util;

namespace JetBrains.TestFramework.Projects
{
  public abstract class ProjectModelElementPointerTestBase : ProjectModelTestBase
  {
    protected override string RelativeTestDataPath
    {
      get { return @"projectModel\pointer"; }
    }

    protected void DoTest(Action<SolutionElement, FileSystemPath> action)
    {
      DoTestSolution(lifetime =>
      {
        var tempFolder = TemporaryDirectoryCookie.CreateFolder(UnitTestsRootTempFolder, "");
        FileSystemUtil.CopyFolders(GetTestDataFilePath2("test1"), tempFolder.Path);
        lifetime.AddDispose(tempFolder);

        var solutionLocation = SolutionLocation.CreateBySolutionFilePath(tempFolder.Path / "test1.sln");
        return solutionLocation;
      }, (lifetime, solution) =>
      {
        action(solution, solution.SolutionFilePath);
      });
    }

    protected void CheckDump(ProjectModelElementPointerManager pointerManager, FileSystemPath solutionFilePath, string fileName)
    {
      // Compares the pointer manager's dump, given the solution directory, against the gold file
      // named fileName.
      ExecuteWithGold(fileName, writer => pointerManager.Dump(writer, solutionFilePath.Directory));
    }

    protected class MyVisitor : RecursiveProjectVisitor
    {
      private readonly Action<IProjectModelElement> myAction;

      public MyVisitor(Action<IProjectModelElement> action)
      {
        myAction = action;
      }

      public MyVisitor(Action<IProjectModelElement> action, bool visitReferences) 
        : base(visitReferences)
      {
        myAction = action;
      }

      public override void VisitProjectModelElement(IProjectModelElement element)
      {
        // The action runs on each element before the base visit proceeds with that element.
        myAction(element);
        base.VisitProjectModelElement(element);
      }
    }
  }
}
