/*
 * Writes a temporary MSBuild project that loads the given task type from its assembly and runs it
 * in a single target, passing one property through. GetTaskProjectPath creates the .csproj file,
 * fills it with the text from GetFileContent and returns the file's full path.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.Util;

namespace JetBrains.MsBuildRunner.Protocol.Utils
{
  public class TaskProjectUtil
  {
    public static string GetTaskProjectPath(Type type, string propertyName)
    {
      FileSystemPath projectFilePath = FileSystemDefinition.CreateTemporaryFile(null, ".csproj", "", null);

      // Disposing the writer flushes and closes the file before its path is returned.
      using (var writer = new StreamWriter(projectFilePath.FullPath))
      {
        var content = GetFileContent(type, propertyName);
        writer.WriteLine(content);
      }

      return projectFilePath.FullPath;
    }

    private static string GetFileContent(Type type, string propertyName)
    {
      var sb = new StringBuilder();

      sb.AppendLine("<Project xmlns='http://schemas.microsoft.com/developer/msbuild/2003'>");
      // The assembly path is XML-escaped because it sits inside a single-quoted attribute.
      sb.Append(" <UsingTask AssemblyFile='").Append(System.Security.SecurityElement.Escape(FileSystemPathEx.GetPath(type.Assembly).FullPath)).Append("' TaskName='").Append(type.FullName).AppendLine("' />");
      sb.AppendLine(" <Target Name='ContollerTaskTarget'>");
      // Example: type Foo with property Bar writes <Foo Bar='$(Bar)'/>, so the task parameter
      // receives the MSBuild property of the same name.
      sb.Append("  <").Append(type.Name).Append(" ").Append(propertyName).Append("='$(").Append(propertyName).AppendLine(")'/>");
      sb.AppendLine(" </Target>");
      sb.AppendLine("</Project>");

      return sb.ToString();
    }
  }
}
