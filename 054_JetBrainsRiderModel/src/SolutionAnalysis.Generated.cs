/*
 * Groups the solution-analysis errors found in one file under that file's name. The type can be
 * streamed as the name, then a count, then each SolutionAnalysisError in turn. It compares by name
 * and ordered error sequence, and its hash combines the same two parts.
 */
namespace JetBrains.Rider.Model {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Platform.RdFramework.Tasks;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  /// <summary>
  /// List of analysis errors for a file
  /// </summary>
  public class SolutionAnalysisErrorList : IEquatable<SolutionAnalysisErrorList>, IPrintable {
    /// <summary>
    /// Both the name and the list are required. The list is kept by reference, so later edits to it
    /// change this object's equality and hash.
    /// </summary>
    public SolutionAnalysisErrorList([NotNull] String fileName, [NotNull] List<SolutionAnalysisError> errors) {
      if (fileName == null) throw new ArgumentNullException("fileName");
      if (errors == null) throw new ArgumentNullException("errors");
      FileName = fileName;
      Errors = errors;
    }
    [NotNull]
    public String FileName {get; private set;}
    [NotNull]
    public List<SolutionAnalysisError> Errors {get; private set;}
    public void Print(PrettyPrinter printer) {
      printer.Println("SolutionAnalysisErrorList (");
      using (printer.IndentCookie()) {
        printer.Print("fileName = "); PrintableEx.PrintEx(FileName, printer); printer.Println();
        printer.Print("errors = "); PrintableEx.PrintEx(Errors, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// The file name comes first, then an int count, then that many errors. A count of 0 gives an
    /// empty Errors list, and a negative count throws when the capacity is set.
    /// </summary>
    public static SolutionAnalysisErrorList Read(SerializationCtx ctx, UnsafeReader reader) {
      String fileName = reader.ReadString();
      List<SolutionAnalysisError> errors = new List<SolutionAnalysisError>();
      int errorsAmount = reader.ReadInt();
      errors.Capacity = errorsAmount;
      for (int i = 0; i < errorsAmount; i++) {
        errors.Add(SolutionAnalysisError.Read(ctx, reader));
      }
      return new SolutionAnalysisErrorList(fileName, errors);
    }
    /// <summary>
    /// Mirrors Read: name, then Errors.Count, then each error in list order.
    /// </summary>
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionAnalysisErrorList value) {
      writer.Write(value.FileName);
      writer.Write(value.Errors.Count);
      foreach (var element_112 in value.Errors) {
        SolutionAnalysisError.Write(ctx, writer, element_112);
      }
    }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((SolutionAnalysisErrorList)obj);
    }
    public bool Equals(SolutionAnalysisErrorList other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The name is compared ordinally and the errors in order, so the same errors listed
      // differently make the lists unequal.
      return FileName == other.FileName && Errors.SequenceEqual(other.Errors);
    }
    /// <summary>
    /// Example: with a name hash of 3 and an error-collection hash of 5, the result is (3 * 397) ^
    /// 5 = 1191 ^ 5 = 1186.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        hash = (hash * 397) ^ FileName.GetHashCode();
        hash = (hash * 397) ^ CollectionUtil.GetHashCode(Errors);
        return hash;
      }
    }
  }
}
