namespace JetBrains.TestFramework.Utils
{
  using System;
  using JetBrains.Annotations;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Text;
  using JetBrains.Application.BuildScript;
  using JetBrains.Application.BuildScript.Solution;
  using Interop.WinApi;
  using JetBrains.Metadata.Utils;
  using JetBrains.Util;
  using JetBrains.Util.Logging;
  using JetBrains.Util.Special;
  using JetBrains.Util.Text;
  using NUnit.Framework;
  using Logger = JetBrains.Util.Logging.Logger;

  public static class TestUtil
  {
    #region Special file system

    /// <summary>
    /// We've met problems when waiting for file system events were too quick due to the fact, that operating systems
    /// seems to batch file system events together sometimes. E.g. write two files quickly, we will receive one event re both of them.
    /// Sleeping sufficient time after file changes helps to fix butch of tests, but artificial,
    /// especially on slow build machines, when 100ms is not enough to galnce file system events.
    /// Having in mind potential batching, 300ms timeout seems to be a trade off.
    /// If you know why problems like this still occur, feel free to correct this constant.
    /// </summary>
    public const int FILE_SYSTEM_NOTIFICATION_TIMEOUT = 300;

    #endregion

    #region Read/write file attributes

    private static void MakeReadOnlyOnePath([NotNull] FileSystemPath path)
    {
      var fileAttributes = path.GetAttributes();
      // The attribute is written only when it is not already set, which avoids a needless write.
      if ((fileAttributes & FileAttributes.ReadOnly) == 0)
        path.SetAttributes(fileAttributes | FileAttributes.ReadOnly);
    }

    public static void MakeReadOnly([NotNull] params FileSystemPath[] paths)
    {
      foreach (var path in paths)
      {
        MakeReadOnlyOnePath(path);
        // For a directory, only its direct child files are made read-only as well; subdirectories
        // are not walked.
        if (path.ExistsDirectory)
          foreach (var subItem in path.GetChildFiles())
            MakeReadOnlyOnePath(subItem);
      }
    }

    public static void TouchFile([NotNull] FileSystemPath path)
    {
      path.EnsureWritable();
      // Moving the timestamp forward one second makes the change visible even where the file
      // system records modification times coarsely.
      path.FileModificationTimeUtc = path.FileModificationTimeUtc.AddSeconds(1);
    }

    #endregion

    #region Comparisons

    /// <summary>
    /// WARN: NOT used at CI tests (leave for local comparing of test results)
    /// </summary>
    /// <returns>Exception is returned, if checks failed. Null if successfully checked.</returns>
    [CanBeNull, Obsolete]
    public static TestFailureException CheckTempFileAgainstGoldFile(
      [NotNull] string testResultPath, [NotNull] string goldTestResultPath,
      bool caseSensitive, bool throwOnError, Encoding encoding = null)
    {
      var bytes = FileSystemPath.Parse(testResultPath).ReadAllBytes();
      var goldPath = FileSystemPath.Parse(goldTestResultPath);
      return CheckDataAgainstGoldFile(bytes, goldPath, throwOnError, encoding ?? Encoding.UTF8, caseSensitive);
    }

    /// <summary>
    /// WARN: NOT used at CI tests (leave for local comparing of test results).
    /// </summary>
    [CanBeNull]
    public static TestFailureException CheckTextAgainstGoldFile(
      [NotNull] string text, [NotNull] FileSystemPath pathGold,
      bool caseSensitive, bool throwOnError, Encoding encoding = null)
    {
      var enc = encoding ?? Encoding.UTF8;
      return CheckDataAgainstGoldFile(
        enc.GetBytes(text), pathGold, throwOnError, enc, caseSensitive);
    }

    public static byte[] WriteToByteArray(Action<TextWriter> test, Encoding encoding)
    {
      byte[] result;
      using (var ms = new MemoryStream())
      {
        // The writer is disposed before ToArray so its buffered text is flushed into the stream.
        using (var writer = new StreamWriter(ms, encoding))
          test(writer);
        result = ms.ToArray();
      }
      return result;
    }

    [CanBeNull]
    public static TestFailureException CheckDataAgainstGoldFile(
      [NotNull] byte[] testData, [NotNull] FileSystemPath pathGold,
      bool throwOnError, [NotNull] Encoding encoding, bool caseSensitive = true,
      bool fullDiff = false, bool showDiff = true, bool compareLineEndings = false,
      [CanBeNull] FileSystemPath pathTemp = null)
    {
      // Any non-empty TEAMCITY_VERSION marks a TeamCity run, which gets only the basic data and no
      // local scripts.
      var isTeamCity =
        !StringUtil.IsEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION"));

      // In debug mode this action will be critical for fixing test issues, so it's safe to sacrifice
      // time to create the copy. Undoubtedly, this is helpful only if user debugs locally.
      bool isDebug;
      // A missing or unparsable DEBUG value leaves isDebug false.
      bool.TryParse(Environment.GetEnvironmentVariable("DEBUG"), out isDebug);

      // TeamCity doesn't fix gold files => no need to copy, saving disk I/O.
      Action<FileSystemPath, byte[]> writeInputText = isTeamCity && !isDebug
        ? ((_, __) => { })
        : (Action<FileSystemPath, byte[]>) WriteInputText;

      var platform = Environment.OSVersion.Platform;
      var isUnix = platform == PlatformID.MacOSX || platform == PlatformID.Unix;

      var pathTempSpecified = pathTemp;

      try
      {
        // An empty gold path means no gold file is expected: empty output passes and the temp file
        // is deleted, while any output fails. In this branch pathTemp must be non-null, because it
        // is used to name the missing gold file and is then deleted.
        if (pathGold == FileSystemPath.Empty)
        {
          string testText;
          using (var testReader = new StreamReader(new MemoryStream(testData, false), encoding))
            testText = testReader.ReadToEnd();
          if (!StringUtil.IsNullOrEmpty(testText))
            throw new IOException(
              "There is no gold file at {0}.".FormatEx(pathTemp.ChangeExtension("gold").QuoteIfNeeded()));
          pathTemp.Delete();
          return null;
        }

        // A missing gold file is reported through the IOException handler below, which writes the
        // output and offers a script to copy it into place as gold.
        if (!pathGold.ExistsFile)
          throw new IOException("There is no gold file at {0}.".FormatEx(pathGold.QuoteIfNeeded()));

        using (var goldReader = new StreamReader(pathGold.OpenFileForReadingDenyWrite(), encoding))
        using (var testReader = new StreamReader(new MemoryStream(testData, false), encoding))
        {
          var strGold = goldReader.ReadToEnd();
          var strTest = testReader.ReadToEnd();
          // Comparison is ordinal; the encoding given is used to decode both the gold file and the
          // test data.
          if (strGold.Equals(strTest,
            caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
          {
            pathTemp = pathTemp ?? pathGold.ChangeExtension("tmp");
            pathTemp.Delete();
          }
          else
          {
            string textDiff = null;
            if (showDiff)
            {
              textDiff = TestUtil.DiffTexts(strGold, strTest, caseSensitive, fullDiff);
              // DiffTexts compares line by line, so whole texts that differ only in line endings
              // give no diff. Such a result fails only when compareLineEndings is set and
              // otherwise counts as a pass.
              if (textDiff == null)
              {
                if (compareLineEndings)
                  textDiff = "Line endings differ";
                else
                  return null;
              }
            }

            // Case-correct paths are used for the scripts, since diff tools on case-sensitive
            // systems may fail to open a path with the wrong casing.
            pathGold = pathGold.TryGetCaseSensitivePath();
            pathTemp = pathTemp ?? pathGold.ChangeExtension("tmp");
            // The actual output is written next to the gold file (or to the given temp path) so
            // the comparison and update scripts have a file to open.
            writeInputText(pathTemp, testData);
            var exception = new TestFailureException("The test output differs from the gold file.");

            // Diff-tool scripts are made only for local runs; each tool is offered only when its
            // configuration or installation is found.
            if (!isTeamCity)
            {
              var kdiffPath = CreateKdiffComparisonScript(pathGold, pathTemp, isUnix);
              if (kdiffPath != null)
                exception.AddDataUnsafe("Compare(Kdiff)", PathFormatter(kdiffPath));

              var vimdiffPath = CreateVimdiffComparisonScript(pathGold, pathTemp, isUnix);
              if (vimdiffPath != null)
                exception.AddDataUnsafe("Compare(GVim)", PathFormatter(vimdiffPath));

              if (!isUnix)
              {
                var devenvPath = CreateDevenvComparisonScript(pathGold, pathTemp);
                exception.AddDataUnsafe("Compare(VS)", PathFormatter(devenvPath));
              }
              var rderPath = CreateRiderComparisonScript(pathGold, pathTemp, isUnix);
              if (rderPath != null)
                exception.AddDataUnsafe("Compare(Rider)", PathFormatter(rderPath));
            }

            AddBasicData(exception, pathGold, pathTemp);

            if (!isTeamCity)
            {
              AddLocalRunData(exception, pathGold, pathTemp);

              var pathTempGold = pathTemp.ChangeExtension("gold");
              // When the caller supplied a temp path whose gold-named sibling is not the gold file
              // used, the script moves the temp output into that sibling instead of overwriting
              // the gold file that was compared.
              if (!String.Equals(pathTempGold.FullPath, pathGold.FullPath, StringComparison.OrdinalIgnoreCase) && pathTempSpecified != null)
              {
                // copy gold to temp at "all" test run. Actually, we need diff a copy of actual gold, not used gold at "all" test run
                // so, we copy actual one to temp, and rename temp one to gold for future diff
                var copyTempToGoldPath = CreateMoveToGoldScript(pathTempGold, pathTemp, isUnix);
                exception.AddDataUnsafe("CopyToGold", PathFormatter(copyTempToGoldPath));
              }
              else
              {
                var updateGoldPath = CreateMoveToGoldScript(pathGold, pathTemp, isUnix);
                exception.AddDataUnsafe("UpdateGold", PathFormatter(updateGoldPath));
              }
            }

            if (textDiff != null)
              exception.AddDataUnsafe("Diff", textDiff);

            // The exception is built in either case; throwOnError only chooses between throwing it
            // and returning it.
            if (throwOnError)
              throw exception;
            return exception;
          }
        }
      }
      catch (IOException ex)
      {
        // The IOException path covers missing gold files and read errors. The gold path is
        // recomputed from the temp path, so the offered script copies the output to the place
        // where a gold file is expected.
        pathTemp = pathTemp ?? pathGold.ChangeExtension("tmp");
        // NOTE: first try to create temp path with proper casing. In Rider, on MacOS, we've experienced problems about 
        // that diff paths were failed. But, such fix doesn't breaking anything at all
        pathTemp = TryCreateTempPathWithProperCasing(pathTemp, ".tmp");
        pathGold = pathTemp.ChangeExtension("gold");
        writeInputText(pathTemp, testData);
        var exception = new TestFailureException(ex.Message);
        AddBasicData(exception, pathGold, pathTemp);

        if (!isTeamCity)
        {
          AddLocalRunData(exception, pathGold, pathTemp);
          var updateGoldPath = CreateMoveToGoldScript(pathGold, pathTemp, isUnix);
          exception.AddDataUnsafe("CopyToGold", PathFormatter(updateGoldPath));
        }

        if (throwOnError)
          throw exception;
        return exception;
      }
      return null;
    }

    [NotNull]
    private static FileSystemPath TryCreateTempPathWithProperCasing([NotNull] FileSystemPath pathGold, string extension)
    {
      var goldPath = pathGold.FullPath;
      // Strips the extension, resolves the real casing of the base file on disk, then adds the
      // extension back. If the path lacks the extension or the base file does not exist, the input
      // is returned unchanged.
      if (goldPath.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
      {
        var basePath = goldPath.Substring(0,goldPath.Length - extension.Length);
        var fsp = FileSystemPath.Parse(basePath);
        if (fsp.ExistsFile)
        {
          var p = fsp.TryGetCaseSensitivePath();
          return FileSystemPath.Parse(p.FullPath + extension);
        }
      }
      return pathGold;
    }

    [CanBeNull]
    private static FileSystemPath CreateVimdiffComparisonScript(
      [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp, bool isUnix)
    {
      var userProfile = Environment.SpecialFolder.UserProfile.ToFileSystemPath();
      // gvimdiff is offered only if a viminfo file exists in the user profile, which is taken as a
      // sign that Vim is in use.
      if (!userProfile.Combine("_viminfo").ExistsFile && !userProfile.Combine(".viminfo").ExistsFile)
        return null;

      // NOTE: in context menu on Windows we can use $parent and $child, and solution with label formats produces quotes after argument substitution
      // In command line we use both $parent and $child, and solution with label formats doesn't create premature quotes
      // So, avoid quotes on Windows, and use default formats on Unix.
      // NOTE: bat scripts are unacceptable to be used both on Unix & Windows - quotes are replicated in them when arguments are substituted
      var content = CreateDiffScript(temp, gold, "gvimdiff",
        "$parent $child",
        false, isUnix,
        "{0}", "{0}",
        false, true);

      FileSystemPath scriptPath;
      var extension = isUnix ? ".sh" : ".bat";
      scriptPath = FileSystemDefinition.CreateTemporaryFile(CompanySpecificFolderLocations.TempFolder,
        extension, "DiffVim");
      scriptPath.WriteAllText(content, Encoding.Default);
      return scriptPath;
    }

    [CanBeNull]
    private static FileSystemPath CreateKdiffComparisonScript(
      [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp, bool isUnix)
    {
      var kdiffRcPath = FileSystemPathEx.Combine(Environment.SpecialFolder.UserProfile, (RelativePath) ".kdiff3rc");
      // kdiff3 is offered only when its settings file exists in the user profile.
      if (!kdiffRcPath.ExistsFile)
        return null;

      // NOTE: in context menu on Windows we can use $parent and $child, and solution with label formats produces quotes after argument substitution
      // In command line we use both $parent and $child, and solution with label formats doesn't create premature quotes
      // So, avoid quotes on Windows, and use default formats on Unix.
      // NOTE: bat scripts are unacceptable to be used both on Unix & Windows - quotes are replicated in them when arguments are substituted
      var content = CreateDiffScript(temp, gold, "kdiff3",
        " --L1 $plabel1 --L2 $clabel $parent $child",
        true, isUnix,
        "{0}", "{0}",
        false, false);

      FileSystemPath scriptPath;
      var extension = isUnix ? ".sh" : ".bat";
      scriptPath = FileSystemDefinition.CreateTemporaryFile(CompanySpecificFolderLocations.TempFolder,
        extension, "DiffK3");
      scriptPath.WriteAllText(content, Encoding.Default);
      return scriptPath;
    }

    private static string CreateDiffScript(
      FileSystemPath temp, FileSystemPath gold,
      string diffToolPath, string commandLineArgs, bool hasLabels, bool isUnix,
      string labelFormatTemp = "{0}", string labelFormatGold = "{0}",
      bool skipFilenameQuotes = false, bool skipStartB = false)
    {
      if (isUnix)
        return CreateBashDiffScript(temp, gold, diffToolPath, commandLineArgs,
          hasLabels, labelFormatTemp,labelFormatGold, skipFilenameQuotes);
      else
        return CreateBatchDiffScript(temp, gold, diffToolPath, commandLineArgs,
          hasLabels, labelFormatTemp, labelFormatGold, skipFilenameQuotes, skipStartB);
    }

    private static string DoubleEscapeForBash(string str)
    {
      // The order matters: backslashes are doubled first so the slashes escaped next are not
      // doubled again, then everything is doubled once more because the script passes through one
      // extra eval.
      return str
        .Replace(@"\", @"\\") // Escape backslashes in filenames.
        .Replace(@"/", @"\/") // Turn Unix directory separators to Windows ones to protect against arbitrary expansion.
        .Replace(@"\", @"\\"); // Now do it again, because we're about to eval once.
    }

    private static string CreateBashDiffScript(
      FileSystemPath temp, FileSystemPath gold,
      string diffToolPath, string commandLineArgs, bool hasLabels,
      string labelFormatTemp, string labelFormatGold, bool skipFilenameQuotes)
    {
      return new StringBuilder()
        .AppendLine(@"#!/bin/bash")
        .AppendLine()
        .AppendLine(@"[ -z ""$DIFF"" ] && DIFF={0}",
          DoubleEscapeForBash(diffToolPath))
        .AppendLine(@"[ -z ""$DIFF_PARAMETERS"" ] && DIFF_PARAMETERS=' {0}'",
          commandLineArgs)
        .AppendLine(
          hasLabels ? @"DIFF_PARAMETERS=""${{DIFF_PARAMETERS/\$plabel1/\""" + labelFormatTemp + @"\""}}""" : string.Empty,
          DoubleEscapeForBash(temp.Name))
        .AppendLine(
          hasLabels ? @"DIFF_PARAMETERS=""${{DIFF_PARAMETERS/\$clabel/\""" + labelFormatGold + @"\""}}""" : string.Empty,
          DoubleEscapeForBash(gold.Name))
        .AppendLine(
          "DIFF_PARAMETERS=\"${{DIFF_PARAMETERS/\\$parent/{1}{0}{1}}}\"",
          DoubleEscapeForBash(temp.FullPath), skipFilenameQuotes ? string.Empty : "\"")
        .AppendLine(
          "DIFF_PARAMETERS=\"${{DIFF_PARAMETERS/\\$child/{1}{0}{1}}}\"",
          DoubleEscapeForBash(gold.FullPath), skipFilenameQuotes ? string.Empty : "\"")
        .AppendLine(
          @"eval ""$DIFF $DIFF_PARAMETERS""")
        .ToString();
    }

    private static string CreateBatchDiffScript(
      FileSystemPath temp, FileSystemPath gold,
      string diffToolPath, string commandLineArgs, bool hasLabels,
      string labelFormatTemp, string labelFormatGold, bool skipFilenameQuotes,
      bool skipStartB)
    {
      return new StringBuilder()
        .AppendLine(@"setlocal")
        .AppendLine(@"if not defined DIFF SET DIFF={0}",
          diffToolPath)
        .AppendLine(@"if not defined DIFF_PARAMETERS SET DIFF_PARAMETERS= {0}",
          commandLineArgs)
        .AppendLine(
          hasLabels ? @"set DIFF_PARAMETERS=%DIFF_PARAMETERS:$plabel1=" + labelFormatTemp + "%" : string.Empty,
          temp.Name)
        .AppendLine(
          hasLabels ? @"set DIFF_PARAMETERS=%DIFF_PARAMETERS:$clabel=" + labelFormatGold + "%" : string.Empty,
          gold.Name)
        .AppendLine(
          "set DIFF_PARAMETERS=%DIFF_PARAMETERS:$parent={1}{0}{1}%",
          temp, skipFilenameQuotes ? string.Empty : "\"")
        .AppendLine(
          "set DIFF_PARAMETERS=%DIFF_PARAMETERS:$child={1}{0}{1}%",
          gold, skipFilenameQuotes ? string.Empty : "\"")
        .AppendLine(skipStartB ? "%DIFF% %DIFF_PARAMETERS%" : @"start /B """" ""%DIFF%"" %DIFF_PARAMETERS%")
        .AppendLine(@"endlocal")
        .ToString();
    }

    [CanBeNull]
    private static FileSystemPath CreateRiderComparisonScript(
      [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp, bool isUnix)
    {
      var userProfile = Environment.SpecialFolder.UserProfile.ToFileSystemPath();
      if (!userProfile.ExistsDirectory)
        return null;

      // Takes the last matching Rider settings directory, whose system/.home file holds the
      // install folder.
      var riderPathDir = userProfile
        .GetChildDirectories(".Rider*.*")
        .LastOrDefault();
      if (riderPathDir == null || !riderPathDir.ExistsDirectory)
        return null;

      userProfile = riderPathDir.Combine("system/.home");
      if (!userProfile.ExistsFile)
        return null;

      // Read errors are swallowed, and an empty result makes Rider unavailable.
      var riderHome = Logger.CatchIgnore(() => userProfile.ReadAllText2().Text);
      if (string.IsNullOrEmpty(riderHome))
        return null;

      var binDir = FileSystemPath.TryParse(riderHome.Trim()).Combine("bin");
      if (!binDir.ExistsDirectory)
        return null;

      var relativePath = "rider.exe";
      if (isUnix)
        relativePath = Environment.OSVersion.Platform == PlatformID.MacOSX
          ? "rider"
          : "rider.sh";

      var riderPath = binDir.Combine(relativePath);
      if (!riderPath.ExistsFile)
      {
        if (isUnix)
          return null;
        // On Windows, rider64.exe is tried when rider.exe is missing; Unix has no such fallback.
        riderPath = binDir.Combine("rider64.exe");
        if (!riderPath.ExistsFile)
          return null;
      }

      // NOTE: in context menu on Windows we can use $parent and $child, and solution with label formats produces quotes after argument substitution
      // In command line we use both $parent and $child, and solution with label formats doesn't create premature quotes
      // So, avoid quotes on Windows, and use default formats on Unix.
      // NOTE: bat scripts are unacceptable to be used both on Unix & Windows - quotes are replicated in them when arguments are substituted
      var content = CreateDiffScript(temp, gold, riderPath.FullPath,
        "diff $parent $child",
        false, isUnix, "{0}", "{0}", true, false);

      FileSystemPath scriptPath;
      var extension = isUnix ? ".sh" : ".bat";
      scriptPath = FileSystemDefinition.CreateTemporaryFile(CompanySpecificFolderLocations.TempFolder,
        extension, "DiffRd");
      scriptPath.WriteAllText(content, Encoding.Default);
      return scriptPath;
    }

    [NotNull]
    private static unsafe FileSystemPath CreateDevenvComparisonScript(
      [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp)
    {
      FileSystemPath devenvPath = null;
      try
      {
        var isWow64Process = Kernel32Dll.Helpers.IsWow64Process(Kernel32Dll.GetCurrentProcess());
        // Walks up the parent processes to find a running devenv, so the diff opens in that
        // instance's installation. The walk stops at the first match.
        for (var p = Process.GetCurrentProcess(); p != null && devenvPath == null; p = p.GetParent())
        {
          // A 32-bit process under WOW64 skips parents outside WOW64, whose main module it may not
          // be able to read.
          if (isWow64Process && !Kernel32Dll.Helpers.IsWow64Process(p.Handle.ToPointer()))
            continue;
          // We should be able to find an ancestor process which is either us or some running devenv, etc.
          var fsp = FileSystemPath.TryParse(p.MainModule.FileName);
          if (string.Equals(fsp.NameWithoutExtension, "devenv", StringComparison.InvariantCultureIgnoreCase))
            devenvPath = fsp;
        }
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }

      var content = CreateDiffScript(temp, gold,
        FileSystemPathEx.IsNullOrEmpty(devenvPath) ? "devenv.exe" : devenvPath.FullPath,
        // devenv wants switch and arguments on a single line.
        // VS diff seems to work only if "/diff" separate from the paths.
        "/diff $parent $child $plabel1 $clabel",
        true, false, "\"TEMP:  {0}\"", "\"GOLD:  {0}\"");

      FileSystemPath scriptPath;
      scriptPath = FileSystemDefinition.CreateTemporaryFile(CompanySpecificFolderLocations.TempFolder, ".bat", "DiffVs");
      scriptPath.WriteAllText(content, Encoding.Default);
      return scriptPath;
    }

    [NotNull]
    private static FileSystemPath CreateMoveToGoldScript(
      [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp, bool isUnix)
    {
      var extension = isUnix ? ".sh" : ".bat";
      var scriptPath = FileSystemDefinition.CreateTemporaryFile(CompanySpecificFolderLocations.TempFolder,
        extension, "UpGold");
      // Overwrites the gold file with the temp output without a prompt.
      var content = string.Format("{2} \"{0}\" \"{1}\"", temp, gold, isUnix ? "mv -f" : "move /y");
      scriptPath.WriteAllText(content, Encoding.Default);
      return scriptPath;
    }

    [NotNull]
    public static Exception AddBasicData([NotNull] Exception exception, [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp)
    {
      exception.AddDataUnsafe("GoldUri", PathFormatter(gold, "select"));
      exception.AddDataUnsafe("GoldFile", gold.FileAccessPath);
      exception.AddDataUnsafe("Directory", gold.Directory.FileAccessPath);
      return exception;
    }

    private static void AddLocalRunData([NotNull] Exception exception, [NotNull] FileSystemPath gold, [NotNull] FileSystemPath temp)
    {
      exception.AddDataUnsafe("TempUri", PathFormatter(temp, "select"));
      exception.AddDataUnsafe("TempFile", temp.FileAccessPath);
      exception.AddDataUnsafe("CmdPrompt", PathFormatter(gold, "cmd"));
    }

    private static void WriteInputText([NotNull] FileSystemPath path, [NotNull] byte[] data)
    {
      try
      {
        path.WriteAllBytes(data);
      }
      catch (Exception e)
      {
        JetBrains.Util.Logging.Logger.DropException(e);
      }
    }

    [NotNull, Pure]
    public static string PathFormatter([NotNull] FileSystemPath path, [CanBeNull] string action = null)
    {
      // A relative path yields a relative URI, which cannot take a fragment, so it is returned as
      // is. Otherwise the action, such as "select" or "cmd", is added as the fragment.
      var uri = path.ToUri();
      if (!uri.IsAbsoluteUri)
        return uri.ToString();

      var uriBuilder = new UriBuilder(uri);
      if (!StringUtil.IsNullOrEmpty(action))
        uriBuilder.Fragment = action;
      return uriBuilder.Uri.AbsoluteUri;
    }

    /// <summary>
    ///   <para>
    ///     Creates a diff for two strings.
    ///   </para>
    ///   <para>
    ///     Also see <a href="http://en.wikipedia.org/wiki/Diff_utility">Diff utility</a>.
    ///   </para>
    /// </summary>
    /// <param name="goldText">
    ///   A <see cref="string"/>.
    /// </param>
    /// <param name="tempText">
    ///   A <see cref="string"/>.
    /// </param>
    /// <param name="isCaseSensitive">
    ///   <c>true</c> if strings are case sensitive, <c>false</c> if not.
    /// </param>
    /// <param name="isFullDiff">
    ///   <c>true</c> if full diff is displayed, <c>false</c>  if only the changed lines are displayed.
    /// </param>
    /// <returns>
    ///   The diff between the strings. Or <c>null</c> if strings are equal.
    /// </returns>
    [CanBeNull]
    public static string DiffTexts([NotNull] string goldText, [NotNull] string tempText, bool isCaseSensitive, bool isFullDiff)
    {
      if (goldText == null)
        throw new ArgumentNullException("goldText");
      if (tempText == null)
        throw new ArgumentNullException("tempText");

      var diff = LineByLineDiff.DiffText(goldText, tempText, isChunked: false, ignoreSpace: false,
        ignoreCase: !isCaseSensitive);
      // An empty segment list means the texts match under the chosen case rule, so null is
      // returned.
      if (diff.Length == 0)
        return null;
      var goldLines = StringUtil.SplitByNewLine(goldText);
      var tempLines = StringUtil.SplitByNewLine(tempText);
      // Column width for line numbers is the digit count of the larger line count plus one for the
      // sign. Example: 250 lines gives ceil(log10 250) = 3, plus 1 = 4. A count of exactly 100
      // gives only 2 + 1 = 3, one short of its three digits, so the column can be one character
      // narrow there.
      var maxWidth = Math.Ceiling(Math.Log10(Math.Max(goldLines.Length, tempLines.Length))) + 1; // Line numbers with padding.
      // Negative width left-aligns the number in the column; the doubled braces survive the first
      // Format as literal placeholders for the later AppendLine.
      var normalFormat = string.Format("{{0,{0}}} {{1}}", -maxWidth);
      // The custom format "+#;-#;#" prints positive numbers with "+", negative with "-" and zero
      // as empty, so inserted and deleted lines are told apart by sign.
      var deleteFormat = string.Format("{{0,{0}:+#;-#;#}} {{1}}", -maxWidth);
      var diffString = new StringBuilder();
      var tempLine = 0;
      foreach (var segment in diff)
      {
        // Emits the lines of the new text that lie before this segment; they are unchanged, so
        // they are printed only in full-diff mode, but the counter always advances so later
        // numbering stays aligned.
        for (; tempLine < segment.StartB && tempLine < tempLines.Length; tempLine++)
          if (isFullDiff)
            diffString.AppendLine(normalFormat, tempLine + 1, tempLines[tempLine]);

        if (!isFullDiff)
          diffString.AppendLine(); // blank line between hunks

        // Deleted gold lines carry a negative number, shown with a leading minus by the format,
        // pointing at the position in the new text where they would have been. Example: at
        // tempLine 4 the first deleted line shows as -5.
        for (var gold = 0; gold < segment.deletedA; gold++)
          diffString.AppendLine(deleteFormat, -1 * (tempLine + gold + 1), goldLines[segment.StartA + gold]);

        // End close the previous changes hunk with the last inserted and deleted lines.
        for (; tempLine < segment.StartB + segment.insertedB; tempLine++)
          diffString.AppendLine(deleteFormat, tempLine + 1, tempLines[tempLine]);
      }
      // Trailing unchanged lines after the last segment are shown only in full-diff mode.
      for (; tempLine < tempLines.Length; tempLine++)
        if (isFullDiff)
          diffString.AppendLine(normalFormat, tempLine + 1, tempLines[tempLine]);
      return diffString.ToString();
    }

    public static void AssertAreEqual(int[] array1, int[] array2)
    {
      // Lengths are checked first so the item loop never indexes past the end of array2.
      Assert.AreEqual(array1.Length, array2.Length, "Array length mismatch.");
      for (int i = 0; i < array1.Length; i++)
      {
        int a = array1[i];
        int b = array2[i];
        Assert.AreEqual(a, b, "Array item #" + i + " mismatch.");
      }
    }

    #endregion

    #region Test data path tracking

    public static readonly RelativePath DefaultTestDataPath = (RelativePath) Path.Combine("test", "data");

    [NotNull] private static readonly ILogger Logger = JetBrains.Util.Logging.Logger.GetLogger(typeof (TestUtil));

    private static Pair<Assembly, FileSystemPath> myLastDetectedTestDataPathBase;

    [NotNull] 
    public static FileSystemPath GetTestDataPathBase([NotNull] Assembly assembly)
    {
      if (assembly == null) 
        throw new ArgumentNullException("assembly");

      // This optimization is important to profile specific methods not paying outrageous overhead of 
      // our diligent search for the test data folder. Yay, let the user determine the test data folder
      // location to avoid silly quests on a filesystem wherein we don't know what we're looking for within it.
      if (Equals(myLastDetectedTestDataPathBase.First, assembly))
        return myLastDetectedTestDataPathBase.Second;

      var result = GetTestDataPathBase_Find(assembly);
      Logger.Verbose("Found the test data path base for the assembly {1} to be {0}.",
        result.QuoteIfNeeded(), assembly.GetNameInfo().QuoteIfNeeded());
      myLastDetectedTestDataPathBase = Pair.Of(assembly, result);
      return result;
    }

    [NotNull]
    private static FileSystemPath GetTestDataPathBase_Find([NotNull] Assembly assembly)
    {
      if (assembly == null) throw new ArgumentNullException("assembly");

      var productHome = AllAssembliesLocator.GetProductHomeDirOnSources(assembly.GetPath());
      var fromAttribute = GetTestDataPathBase_Find_FromAttr(assembly);

      if (!fromAttribute.IsNullOrEmpty()) // Use an explicit attribute.
      {
        var result = productHome / fromAttribute;
        if (!result.ExistsDirectory)
          Logger.Error("The test data path base directory {0} for assembly {1} does not exist on disk.",
            result.QuoteIfNeeded(), assembly.GetNameInfo().Name.QuoteIfNeeded());
        // An explicit attribute wins even if the directory is missing; that case is logged as an
        // error but still returned.
        return result; // This time we don't test whether it exists, in case the user knows better.
      }

      // When no attribute is specified on an assembly explicitly, search in unpredictable ways.
      var sourceAssembliesBySubplatform = AllAssembliesLocator.GetAllAssembliesOnSources(productHome);

      var subplatformOfAssemblySources = sourceAssembliesBySubplatform.FindSubplatformOfAssembly(assembly
        .GetNameInfo(), OnError.LogExceptionSilently);
      AllAssembliesOnPackages assembliesOnPackages = null;
      // If the sources layout does not know the assembly, the binaries folder next to the assembly
      // is searched instead.
      if (subplatformOfAssemblySources == null)
      {
        assembliesOnPackages =
          AllAssembliesLocator.GetAllAssembliesOnLocallyInstalledBinariesFlat(
            new ProductBinariesDirArtifact(assembly.GetPath().Directory));
        subplatformOfAssemblySources =
          assembliesOnPackages.FindSubplatformOfAssembly(assembly
            .GetNameInfo(), OnError.LogExceptionSilently);
      }

      if (subplatformOfAssemblySources == null)
      {
        Logger.Warn(
          "Could not find the subplatform for the assembly with tests {0}, which is required as a starting point for lookup of the test data folder. Known subplatforms: on sources {1}, on binaries {2}.",
          assembly.GetNameInfo().Name, sourceAssembliesBySubplatform.Subplatforms.QuoteSetIfNeeded(),
          assembliesOnPackages.Subplatforms.QuoteSetIfNeeded());
      }
      else
      {
        Logger.Verbose(
          "Looking for the default test data path in the subplatform of the assembly {0}, which is {1}, and up to the product home dir.",
          assembly.GetNameInfo().QuoteIfNeeded(), subplatformOfAssemblySources.Name.QuoteIfNeeded());
        // Walks from the subplatform folder up through its parents, returning the first one that
        // holds test/data. The product root itself is tried after the loop.
        for (var subplatformPath = subplatformOfAssemblySources.Name.RelativePath; !subplatformPath.IsEmpty; subplatformPath = subplatformPath.Parent)
        {
          var candidate = productHome / subplatformPath / DefaultTestDataPath;
          if (candidate.ExistsDirectory)
            return candidate;
        }
      }

      var rootTestDataPath = productHome / DefaultTestDataPath;
      if (rootTestDataPath.ExistsDirectory)
        return rootTestDataPath;

      // Fails when there is no attribute and no test/data folder exists anywhere from the
      // subplatform up to the product root.
      throw new NoTestDataException(string.Format(
        "Could not find the test data path for assembly {0}. There's no assembly attribute, and the well-known test data path folder {1} is not available in its subplatform folder or up to the product root.",
        assembly.GetNameInfo().Name.QuoteIfNeeded(), DefaultTestDataPath.QuoteIfNeeded()));
    }

    [CanBeNull]
    private static RelativePath GetTestDataPathBase_Find_FromAttr([NotNull] Assembly assembly)
    {
      if (assembly == null) throw new ArgumentNullException("assembly");

      var attrType = typeof (TestDataPathBaseAttribute);
      var attrs =
        assembly.GetCustomAttributes(attrType, false)
                .Cast<TestDataPathBaseAttribute>()
                .Select(attr => attr.TestDataPath)
                .Distinct()
                .ToList();
      // With conflicting attributes, an error is logged but the first distinct value is still
      // used.
      if (attrs.HasMultiple())
        Logger.Error("The assembly {0} has multiple {1} attributes which set up conflicting test data path base values {2}.",
          assembly.GetNameInfo().Name, attrType.Name, attrs.QuoteSetIfNeeded());
      else if (attrs.IsEmpty())
      {
        Logger.Verbose("The assembly {0} has no {1} attributes which set up its relative test data path base value.",
          assembly.GetNameInfo().Name, attrType.Name);
        return null;
      }
      var attr = attrs.First();
      if (attr.IsNullOrEmpty())
      {
        Logger.Error(
          "The assembly {0} has a {1} attribute which sets its relative test data path to an empty value.",
          assembly.GetNameInfo().Name, attrType.Name);
        return null;
      }
      Logger.Verbose("The assembly {0} has {1} attributes which set up its relative test data path base value {2}.",
        assembly.GetNameInfo().Name, attrType.Name, attr.QuoteIfNeeded());
      return attr;
    }

    public static void SetHomeDir(Assembly assembly)
    {
      var homeDir = assembly.GetPath().Parent;
      // The product home is set only when none can be found from the assembly folder. It is
      // derived as the folder above, which holds the test data path, and is published through the
      // environment variable.
      if (AllAssembliesLocator.TryGetProductHomeDirOnSources(homeDir).IsNullOrEmpty())
      {
        var testDataPathBase = GetTestDataPathBase_Find_FromAttr(assembly) ?? DefaultTestDataPath;
        var newHomeDir = FileSystemUtil.GetDirectoryNameOfItemAbove(homeDir, testDataPathBase);

        Environment.SetEnvironmentVariable(AllAssembliesLocator.ProductHomeDirEnvironmentVariableName, newHomeDir.FullPath);
      }
    }

    public static FileSystemPath GetCurrentDirectory()
    {
      // A trailing separator is appended so that the path is parsed as a directory.
      return FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory + "\\");
    }

    public static FileSystemPath GetCurrentDirectoryBase()
    {
      return GetCurrentDirectory();
    }

    #endregion
  }
}
