/*
 * Serializable carrier for one build diagnostic: its kind, message, project file, source file,
 * subcategory, code, and start and end line and column. A list wrapper lets many diagnostics be
 * sent as one object. The parameterless constructor and the public setters let a serializer create
 * and fill instances. The full constructor copies each argument into the property of the same
 * name, without any checks.
 */
using System;
using System.Collections.Generic;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder
{
  [Serializable]
  public class BugInfoTransmittingData
  {
    /// <summary>
    /// Every property keeps its default value: null strings and zero positions.
    /// </summary>
    public BugInfoTransmittingData() { }

    public BugInfoTransmittingData(
      BugTypeTransmittingData bugType, 
      string message, 
      string projectFile, 
      string file,
      string subcategory, 
      int lineNumber, 
      int endLineNumber, 
      int columnNumber, 
      int endColumnNumber,
      string code)
    {
      this.BugType = bugType;
      this.Message = message;
      this.ProjectFile = projectFile;
      this.File = file;
      this.Subcategory = subcategory;
      this.LineNumber = lineNumber;
      this.EndLineNumber = endLineNumber;
      this.ColumnNumber = columnNumber;
      this.EndColumnNumber = endColumnNumber;
      this.Code = code;
    }

    public BugTypeTransmittingData BugType { get; set; }
    public string Message { get; set; }
    public string ProjectFile { get; set; }
    public string File { get; set; }
    public string Subcategory { get; set; }
    public int LineNumber { get; set; }
    public int EndLineNumber { get; set; }
    public int ColumnNumber { get; set; }
    public int EndColumnNumber { get; set; }
    public string Code { get; set; }

    /// <summary>
    /// Prints all ten properties in declaration order, each one labelled with its name.
    /// </summary>
    public override string ToString()
    {
      return string.Format( $"{nameof(BugType)}: {{0}}, {nameof(Message)}: {{1}}, {nameof(ProjectFile)}: {{2}}, {nameof(File)}: {{3}}, {nameof(Subcategory)}: {{4}}, {nameof(LineNumber)}: {{5}}, {nameof(EndLineNumber)}: {{6}}, {nameof(ColumnNumber)}: {{7}}, {nameof(EndColumnNumber)}: {{8}}, {nameof(Code)}: {{9}}", BugType, Message, ProjectFile, File, Subcategory, LineNumber, EndLineNumber, ColumnNumber, EndColumnNumber, Code);
    }
  }

  [Serializable]
  public class BugInfoTransmittingDatas
  {
    /// <summary>
    /// Datas starts as an empty list, so a new wrapper reports no diagnostics instead of null.
    /// </summary>
    public BugInfoTransmittingDatas()
    {
      Datas = new List<BugInfoTransmittingData>();
    }
    
    public List<BugInfoTransmittingData> Datas { get; set; }
  }
}
