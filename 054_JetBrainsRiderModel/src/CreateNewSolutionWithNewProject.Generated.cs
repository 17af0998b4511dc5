/*
 * Chooses a solution to open by creating a new project from a name and a template, on top of the
 * solution file path kept by SolutionOpenStrategy. On the wire the name string comes first, then
 * the template in ProjectTemplate's own nested format, then the solution path string. Read and
 * Write hide the base class's statics through new, so callers get this format only when they name
 * this type. The constructor rejects a null name or template, so both properties are always set.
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
  public class CreateNewSolutionWithNewProject : SolutionOpenStrategy
  {
    [NotNull] public string ProjectName { get; private set; }
    [NotNull] public ProjectTemplate ProjectTemplate { get; private set; }
    public CreateNewSolutionWithNewProject([NotNull] string projectName, [NotNull] ProjectTemplate projectTemplate, [NotNull] string solutionFilePath) : base(solutionFilePath)
    {
      // The solution path is passed to the base constructor before these checks run.
      if (projectName == null) throw new System.ArgumentNullException("projectName");
      if (projectTemplate == null) throw new System.ArgumentNullException("projectTemplate");
      ProjectName = projectName;
      ProjectTemplate = projectTemplate;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("CreateNewSolutionWithNewProject (");
      using (printer.IndentCookie())
      {
        printer.Print("projectName = "); ProjectName.PrintEx(printer); printer.Println();
        printer.Print("projectTemplate = "); ProjectTemplate.PrintEx(printer); printer.Println();
        printer.Print("solutionFilePath = "); SolutionFilePath.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static new CreateNewSolutionWithNewProject Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var projectName = reader.ReadString();
      // The template's nested encoding is read between the two strings, so any change to
      // ProjectTemplate's format moves where the solution path starts.
      var projectTemplate = ProjectTemplate.Read(ctx, reader);
      var solutionFilePath = reader.ReadString();
      var res = new CreateNewSolutionWithNewProject(projectName, projectTemplate, solutionFilePath);
      return res;
    }

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, CreateNewSolutionWithNewProject value)
    {
      writer.Write(value.ProjectName);
      // This line delegates to the template's own static writer and must stay between the two
      // string writes to match Read.
      ProjectTemplate.Write(ctx, writer, value.ProjectTemplate);
      writer.Write(value.SolutionFilePath);
    }
  }
}
