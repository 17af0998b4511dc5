/*
 * Chooses a solution to open by adding one project location to the solution file path kept by
 * SolutionOpenStrategy. It is serialized as two strings, the project location first and then the
 * solution file path, and Read reads them back in that order. Read and Write are declared with
 * new, which hides the base class's static members of the same name, so the version that runs
 * depends on the type named at the call site.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Rider.Model;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;


namespace JetBrains.Rider.Model
{
  public class CreateNewSolutionWithExistingProject : SolutionOpenStrategy
  {
    [NotNull] public string AddProjectLocation { get; private set; }
    /// <summary>
    /// The base constructor receives solutionFilePath before addProjectLocation is null-checked
    /// here.
    /// </summary>
    public CreateNewSolutionWithExistingProject([NotNull] string addProjectLocation, [NotNull] string solutionFilePath) : base(solutionFilePath)
    {
      if (addProjectLocation == null) throw new System.ArgumentNullException("addProjectLocation");
      AddProjectLocation = addProjectLocation;
    }
    /// <summary>
    /// The printed block shows this class's own field followed by the solution file path inherited
    /// from the base class.
    /// </summary>
    public void Print(PrettyPrinter printer)
    {
      printer.Println("CreateNewSolutionWithExistingProject (");
      using (printer.IndentCookie())
      {
        printer.Print("addProjectLocation = "); AddProjectLocation.PrintEx(printer); printer.Println();
        printer.Print("solutionFilePath = "); SolutionFilePath.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static new CreateNewSolutionWithExistingProject Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The order must match Write exactly: the project location first, then the solution file
      // path.
      var addProjectLocation = reader.ReadString();
      var solutionFilePath = reader.ReadString();
      var res = new CreateNewSolutionWithExistingProject(addProjectLocation, solutionFilePath);
      return res;
    }

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, CreateNewSolutionWithExistingProject value)
    {
      writer.Write(value.AddProjectLocation);
      writer.Write(value.SolutionFilePath);
    }
  }
}
