using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Rd;
using JetBrains.Rd.Base;
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.MsBuildModel {
/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdAddImportLocation {
  Top, 
  Bottom
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdBuildEventType {
  /// <summary>
  /// None is the first member, so it is the default of an unset value.
  /// </summary>
  None, 
  Error, 
  Warning, 
  Message, 
  Status, 
  Console
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdConsoleColor {
  /// <summary>
  /// None is the first member, so an unset color means none.
  /// </summary>
  None, 
  Black, 
  DarkBlue, 
  DarkGreen, 
  DarkCyan, 
  DarkRed, 
  DarkMagenta, 
  DarkYellow, 
  Gray, 
  DarkGray, 
  Blue, 
  Green, 
  Cyan, 
  Red, 
  Magenta, 
  Yellow, 
  White
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdLoggingLevel {
  /// <summary>
  /// Ordered from least to most detailed, OFF first.
  /// </summary>
  OFF, 
  FATAL, 
  ERROR, 
  WARN, 
  INFO, 
  VERBOSE, 
  TRACE
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdMessageImportance {
  /// <summary>
  /// None is the first member, ahead of High, Normal and Low.
  /// </summary>
  None, 
  High, 
  Normal, 
  Low
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdOutputEventType {
  Error, 
  Warning, 
  Message
}

/// <summary>
/// <p>JSON model <code>MsBuild.Model.Enums.json</code> (see <a href="MsBuild.Model.Enums.Generated.kt">generated code in Kotlin</a>).</p>
/// </summary>
public enum RdVerbosityLevel {
  /// <summary>
  /// Ordered from least to most output.
  /// </summary>
  Quiet, 
  Minimal, 
  Normal, 
  Detailed, 
  Diagnostic
}
}
