/*
 * An MSBuild task that runs the grammar generator in-process on one grammar file, writing into one
 * output folder, and returns the generator's result. It first resets the generator's state and
 * sends the generator's error and warning text to the build log. Any exception is logged as a
 * build error, and the task then returns false.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.PsiGen.Generator;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace JetBrains.MelbeTra.PsiGen.Targets {

  public class ParserGen:Task {

    [Required]
    public ITaskItem InputFile { get; set; }
    [Required]
    public ITaskItem OutputFolder { get; set; }

    /// <summary>
    /// Each Write or WriteLine call becomes a separate build warning, so text written in pieces
    /// shows up as several warnings.
    /// </summary>
    class LogWriterWarnings:TextWriter {
      private readonly TaskLoggingHelper myLog;

      public LogWriterWarnings(TaskLoggingHelper log) {
        myLog = log;
      }

      public override void WriteLine() {
        myLog.LogWarning("\n");
      }

      public override void WriteLine(string value) {
        myLog.LogWarning(value);
      }

      public override void Write(string value) {
        myLog.LogWarning(value);
      }

      public override Encoding Encoding {
        get { return Encoding.Unicode; }
      }
    }

    /// <summary>
    /// This mirrors the warnings writer, but every call is logged as a build error.
    /// </summary>
    class LogWriterErrors:TextWriter {
      private readonly TaskLoggingHelper myLog;

      public LogWriterErrors(TaskLoggingHelper log) {
        myLog = log;
      }

      public override void WriteLine() {
        myLog.LogError("\n");
      }

      public override void WriteLine(string value) {
        myLog.LogError(value);
      }

      public override void Write(string value) {
        myLog.LogError(value);
      }

      public override Encoding Encoding {
        get { return Encoding.Unicode; }
      }
    }
    
    
    public override bool Execute() {
      try {
        // Static state is reset before each run, so values from an earlier run in the same process
        // do not carry over.
        EnvironmentNames.ResetValues();
        Program.ErrorWriter = new LogWriterErrors(Log);
        Program.WarningsWriter = new LogWriterWarnings(Log);

        var runner = new CommandLineArgs();
        runner.ImplementationPath = OutputFolder.GetMetadata("FullPath");
        runner.GrammarFile = InputFile.GetMetadata("FullPath");

        if (runner.GrammarFile == null) {
          Log.LogError("InputFile should be specified.");
          return false;
        }
        if (runner.ImplementationPath == null) {
          Log.LogError("OutputFolder should be specified.");
          return false;
        }

        // Program.Execute takes no arguments, so the writers and these arguments have to be set on
        // Program before it is called.
        Program.CommandLineArgs = runner;

        return Program.Execute();
      } catch (Exception e) {
        Log.LogErrorFromException(e);
        return false;
      }
    }
  }
}
