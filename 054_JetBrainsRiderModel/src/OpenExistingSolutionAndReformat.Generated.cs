/*
 * Describes a request to open a solution that carries a list of files to open, alongside the
 * solution path and package-restore switch kept by the base class. The class can print itself and
 * be sent over the wire. The static Read and Write delegates must visit the three fields in the
 * same order: file list, solution path, then the restore flag. Read rebuilds the object through
 * the public constructor, so that constructor's null check also covers lists that came from the
 * stream.
 */
using JetBrains.Annotations;

namespace JetBrains.Rider.Model
{
  public  class OpenExistingSolutionAndReformat : JetBrains.Rider.Model.SolutionOpenStrategy
  {
    /// <summary>
    /// The path and restore flag go to the base constructor before the list is checked, so a null
    /// list throws only after the base constructor has run.
    /// </summary>
    public OpenExistingSolutionAndReformat([NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.FileToOpen> filesToOpen, [NotNull] System.String solutionFilePath, System.Boolean restorePackages) : base(solutionFilePath, restorePackages)
    {
      if (filesToOpen == null) throw new System.ArgumentNullException("filesToOpen");
      FilesToOpen = filesToOpen;
    }
    
    [NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.FileToOpen> FilesToOpen {get; private set;}
    
    /// <summary>
    /// The class adds no reactive members of its own, so binding and identity assignment have
    /// nothing to act on here.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) {}
    
    /// <summary>
    /// Prints a multi-line block with one indented field per line; SolutionFilePath and
    /// RestorePackages are read from the base class.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("OpenExistingSolutionAndReformat (");
      using (printer.IndentCookie()) 
      {
        printer.Print("filesToOpen = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(FilesToOpen, printer); printer.Println();
        printer.Print("solutionFilePath = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(SolutionFilePath, printer); printer.Println();
        printer.Print("restorePackages = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(RestorePackages, printer); printer.Println();
      }
      printer.Print(")");
    }
    //toString
    public override System.String ToString()
    {
      // Reuses Print with a single-line printer, so ToString and Print list the same fields.
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    /// <summary>
    /// List codecs built once from FileToOpen's element Read and Write delegates, so Read and Write
    /// can process the whole list in one call each.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.FileToOpen>> ReadFileToOpenList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.FileToOpen>(JetBrains.Rider.Model.FileToOpen.Read ); 
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.OpenExistingSolutionAndReformat> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.OpenExistingSolutionAndReformat>((ctx, reader) => 
    {
      System.Collections.Generic.List<JetBrains.Rider.Model.FileToOpen> filesToOpen = ReadFileToOpenList(ctx, reader);
      System.String solutionFilePath = reader.ReadString();
      System.Boolean restorePackages = reader.ReadBool();
      return new JetBrains.Rider.Model.OpenExistingSolutionAndReformat(filesToOpen, solutionFilePath, restorePackages);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.FileToOpen>> WriteFileToOpenList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.FileToOpen>(JetBrains.Rider.Model.FileToOpen.Write ); 
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.OpenExistingSolutionAndReformat> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.OpenExistingSolutionAndReformat>((ctx, writer, value) => 
    {
      WriteFileToOpenList(ctx, writer, value.FilesToOpen);
      writer.Write(value.SolutionFilePath);
      writer.Write(value.RestorePackages);
    }
    );
  }
}
