/*
 * Compiles C# or Visual Basic source into a library. Each compile finds csc.exe or vbc.exe in a
 * .NET Framework platform's folders and runs it through RunCommand. RunCommand captures the child
 * process output and throws on a non-zero exit code unless told to ignore it. The overloads that
 * take source text write it to a temporary file tied to a lifetime, which ends once the compile
 * returns.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Utils;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public static class CompileUtil
  {
    /// <summary>
    /// Both streams are read asynchronously, so a full pipe buffer cannot block the child before
    /// exit. WaitForExit has no timeout. The result is trimmed stderr, a newline, then trimmed
    /// stdout.
    /// </summary>
    [NotNull]
    public static string RunCommand([NotNull] FileSystemPath cmd, [NotNull] string args, bool ignoreNonZeroCode)
    {
      using var process = new Process();
      process.StartInfo.FileName = cmd.FullPath;
      process.StartInfo.Arguments = args;
      process.StartInfo.UseShellExecute = false;
      process.StartInfo.RedirectStandardOutput = true;
      process.StartInfo.RedirectStandardError = true;
      process.StartInfo.CreateNoWindow = true;

      var output = new StringBuilder();
      var error = new StringBuilder();

      process.OutputDataReceived += (sender, e) => output.AppendLine(e.Data);
      process.ErrorDataReceived += (sender, e) => error.AppendLine(e.Data);

      process.Start();
      process.BeginOutputReadLine();
      process.BeginErrorReadLine();

      process.WaitForExit();

      var text = error.ToString().Trim() + Environment.NewLine + output.ToString().Trim();
      // When ignoreNonZeroCode is false, a non-zero exit code throws with the command and combined
      // output.
      if (!ignoreNonZeroCode && process.ExitCode != 0)
        throw new ApplicationException($"Non exit error code on {cmd} {args}: {text}");
      return text;
    }
    /// <summary>
    /// Deletes any old output first and defaults to .NET Framework 4.0. Throws if csc.exe is
    /// missing. Builds, for example, /TARGET:library /UNSAFE /OUT:"x.dll" /NOLOGO
    /// /reference:"a.dll" "src.cs", with the source path always last.
    /// </summary>
    public static void CompileCs([NotNull] IPlatformManager platformManager, [NotNull] FileSystemPath sourceFile,
      [NotNull] FileSystemPath outputFile, [CanBeNull] string[] references = null, bool generateXmlDoc = false,
      bool generatePdb = false, [CanBeNull] Version framework = null)

    {
      outputFile.Delete();
      var version = framework ?? new Version(4, 0);
      var platformInfo = platformManager.GetPlatformInfo(TargetFrameworkId.Create(FrameworkIdentifier.NetFramework, version));

      var csc = platformInfo.FindInPlatformFolders("csc.exe");
      if (csc.IsNullOrEmpty())
        throw new Exception($"csc.exe not found in platform {platformInfo}");
      var csBuilder = new StringBuilder().AppendFormat("/TARGET:library /UNSAFE /OUT:\"{0}\" /NOLOGO",
        outputFile.FullPath);
      if (generateXmlDoc)
        csBuilder.AppendFormat(" /DOC:\"{0}\"", outputFile.ChangeExtension(".xml").FullPath);
      if (generatePdb)
        csBuilder.AppendFormat(" /DEBUG");
      if (references == null)
        references = EmptyArray<string>.Instance;
      // The result selector appends the source file after all references.
      var builder = references.Aggregate(csBuilder,
        (builder1, reference) => builder1.AppendFormat(" /reference:\"{0}\"", reference),
        builder1 => builder1.AppendFormat(" \"{0}\"", sourceFile.FullPath));
      RunCommand(csc, builder.ToString(), false);
    }

    public static void CompileCs([NotNull] IPlatformManager platformManager, [NotNull] string text, [NotNull] FileSystemPath outputFile, string[] references = null, bool generateXmlDoc = false, bool generatePdb = false, [CanBeNull] Version framework = null)
    {
      Lifetime.Using(lt =>
      {
        // The temporary file is deleted when the lifetime ends, after CompileCs returns.
        var tempFileName = FileSystemDefinition.CreateTemporaryFile(lt, null, ".bin");
        tempFileName.WriteAllText(text);
        CompileCs(platformManager, tempFileName, outputFile, references, generateXmlDoc, generatePdb, framework);
      });
    }

    public static void CompileVb([NotNull] IPlatformManager platformManager, [NotNull] string text,
      [NotNull] FileSystemPath outputFile, Version framework = null, params string[] references)
    {
      outputFile.Delete();
      // Defaults to .NET Framework 3.5. A missing vbc.exe is only logged, not thrown.
      var version = framework ?? new Version(3, 5);
      var platformInfo = platformManager.GetPlatformInfo(TargetFrameworkId.Create(FrameworkIdentifier.NetFramework, version));

      var vbc = platformInfo.FindInPlatformFolders("vbc.exe");
      if (vbc.IsNullOrEmpty())
        Logger.LogError("vbc.exe not found in platform {0}", platformInfo);
      Lifetime.Using(lt =>
      {
        var tempFileName = FileSystemDefinition.CreateTemporaryFile(lt, null, ".bin");
        tempFileName.WriteAllText(text);
        var xml = outputFile.ChangeExtension(".xml");
        // Always emits an XML doc file beside the output, then the references, then the temporary
        // source path.
        var builder = references.Aggregate(
          new StringBuilder().AppendFormat("/TARGET:library /OUT:\"{0}\" /NOLOGO /DOC:\"{1}\"",
            outputFile.FullPath, xml.FullPath),
          (builder1, reference) => builder1.AppendFormat(" /reference:\"{0}\"", reference),
          builder1 => builder1.AppendFormat(" \"{0}\"", tempFileName));
        RunCommand(vbc, builder.ToString(), false);
      });
    }
  }
}
