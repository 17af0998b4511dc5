/*
 * Collects what an MSBuild task logs through its BuildEngine: error and warning messages are kept
 * as strings for the tests to read, messages and custom events are dropped, nested project builds
 * are refused, and the task node's location is a fixed one.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Build.Framework;

namespace JetBrains.MelbeTra.PsiGen.Targets.Tests
{
  /// <summary>
  /// The build engine that MSBuild hands a task, keeping the errors and warnings it logs.
  /// </summary>
  internal class BuildLog : IBuildEngine
  {
    /// <summary>
    /// Only each event's Message is kept, in the order it was logged.
    /// </summary>
    public readonly List<string> Errors = new List<string>();
    public readonly List<string> Warnings = new List<string>();

    public void LogErrorEvent(BuildErrorEventArgs e) => Errors.Add(e.Message);
    public void LogWarningEvent(BuildWarningEventArgs e) => Warnings.Add(e.Message);
    public void LogMessageEvent(BuildMessageEventArgs e) { }
    public void LogCustomEvent(CustomBuildEventArgs e) { }
    /// <summary>
    /// Returns false, so a task that asks for a nested build sees it fail.
    /// </summary>
    public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) => false;
    public bool ContinueOnError => false;
    public int LineNumberOfTaskNode => 0;
    public int ColumnNumberOfTaskNode => 0;
    public string ProjectFileOfTaskNode => "test.proj";
  }
}
