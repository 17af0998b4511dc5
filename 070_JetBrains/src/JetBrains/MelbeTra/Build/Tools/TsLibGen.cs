/*
 * MSBuild task that resolves the InputFile and OutputFile items to absolute paths and checks that
 * the input exists. It then hands both paths and the task's logger to TsLibGenerator. Any
 * exception, including a missing input, is turned into logged errors and a false result rather
 * than escaping to the build.
 */
using System;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using File = System.IO.File;

namespace JetBrains.MelbeTra.Build.Tools
{
  public class TsLibGen : Task
  {
    [Required]
    public ITaskItem InputFile
    {
      get;
      set;
    }
    [Required]
    public ITaskItem OutputFile
    {
      get;
      set;
    }

    /// <summary>
    /// Every failure is logged as an error and makes the task return false, including a false result
    /// from Generate, which logs its error itself.
    /// </summary>
    public override bool Execute()
    {
      try
      {
        // GetMetadata("FullPath") gives the item's absolute path, so an item whose spec yields no
        // path reaches the empty check below.
        string inputFile = InputFile.GetMetadata("FullPath");
        if (string.IsNullOrEmpty(inputFile))
        {
          throw new InvalidOperationException("The InputFile is required.");
        }
        if (!File.Exists(inputFile))
        {
          throw new InvalidOperationException(string.Format("The input file “{0}” could not be found.", inputFile));
        }

        // The output file need not exist yet, because Generate creates its directory and the file.
        string outputFile = OutputFile.GetMetadata("FullPath");
        if (string.IsNullOrEmpty(outputFile))
        {
          throw new InvalidOperationException("The OutputFile is required.");
        }

        var generator = new TsLibGenerator(inputFile, outputFile, Log);        
        if (!generator.Generate())
        {
          return false;
        }
      }
      catch (Exception exc)
      {
        Log.LogError("Exception:" + exc);
        Log.LogError(exc.StackTrace);
        return false;
      }
      return true;
    }
  }
}
