/*
 * Checks before a run that the paths in the options are usable. The output file must open for
 * exclusive writing, and the working, workspace and temp directories are created when missing. Any
 * failure becomes an ExitException with the Failure exit code and a message that holds the option
 * name and the underlying error text. Each option is passed as an expression tree, so one
 * expression both reads the value and gives the name through the formatter.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.dotMemoryUnit.Server.Properties;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;

namespace JetBrains.dotMemoryUnit.Server
{
  public static class DotMemoryUnitOptionsExtension
  {
    public static void EnsureFilesAndDirectories(this DotMemoryUnitOptions options, IOptionFormatter formatter)
    {
      CreateFileOrFail(options, x => x.OutputFile, formatter);
      CreateDirectoryOrFail(options, x => x.WorkingDir, formatter);
      CreateDirectoryOrFail(options, x => x.WorkspaceDir, formatter);
      CreateDirectoryOrFail(options, x => x.TempDir, formatter);
    }

    private static void CreateFileOrFail(DotMemoryUnitOptions options, Expression<Func<DotMemoryUnitOptions, FileSystemPath>> optionGetter, IOptionFormatter formatter)
    {
      // Compiling the expression gives the getter, and the tree itself is kept for FormatName.
      var fileSystemPath = optionGetter.Compile()(options);
      if (fileSystemPath == null) return;

      try
      {
        // Opening and closing at once creates the file where needed and shows it can be opened for
        // exclusive writing.
        fileSystemPath.OpenFileForWritingExclusive().Close();
      }
      catch (Exception exception)
      {
        throw new ExitException(
          new StringBuilder()
            .AppendFormat(Resources.InvalidPath_Template, formatter.FormatName(optionGetter))
            .AppendLine()
            .Append(exception.Message)
            .ToString(),
            DotMemoryUnitServiceConstants.ExitCode.Failure);
      }
    }

    private static void CreateDirectoryOrFail(DotMemoryUnitOptions options, Expression<Func<DotMemoryUnitOptions, FileSystemPath>> optionGetter, IOptionFormatter formatter)
    {
      var fileSystemPath = optionGetter.Compile()(options);
      // A null or empty path, or an existing directory, needs nothing. A path that exists as a
      // file goes on to CreateDirectory, and its error becomes the exit message.
      if (fileSystemPath == null || fileSystemPath.IsEmpty || fileSystemPath.Exists == FileSystemPath.Existence.Directory)
        return;

      try
      {
        fileSystemPath.CreateDirectory();
      }
      catch (Exception exception)
      {
        throw new ExitException(new StringBuilder()
            .AppendFormat(Resources.InvalidDirectoryPath_Template, formatter.FormatName(optionGetter))
            .AppendLine()
            .Append(exception.Message)
            .ToString(),
            DotMemoryUnitServiceConstants.ExitCode.Failure);
      }
    }
  }
}
