/*
 * Defines the update messages for settings. The abstract RdSettingUpdate base has a protected
 * constructor, so only subclasses are created. RdIndentSizeUpdate carries a language and a new
 * indent size. It is immutable after construction and rejects a null language. Read and Write move
 * the language first and then the size as an integer.
 */
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  public abstract class RdSettingUpdate
  {
      protected RdSettingUpdate()
      {
      }
  }
  
  public class RdIndentSizeUpdate : RdSettingUpdate, IPrintable
  {
      //fields
      [NotNull]
      public RdLanguage Language {get; private set;}
      /// <summary>
      /// Stored as given, since the constructor applies no range check, so zero or negative sizes
      /// are kept too.
      /// </summary>
      public int NewSize {get; private set;}
      
      //publicct
      public RdIndentSizeUpdate([NotNull] RdLanguage language, int newSize)
      {
        if (language == null) throw new ArgumentNullException("language");
        Language = language;
        NewSize = newSize;
      }
      
      //pretty print
      public void Print(PrettyPrinter printer)
      {
        printer.Println("RdIndentSizeUpdate (");
        using (printer.IndentCookie())
        {
          printer.Print("language = "); Language.PrintEx(printer); printer.Println();
          printer.Print("newSize = "); NewSize.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static RdIndentSizeUpdate Read(SerializationCtx ctx, UnsafeReader reader)
      {
        RdLanguage language = RdLanguage.Read(ctx, reader);
        // Read with ReadInt to match the plain int that Write emits after the language.
        var newSize = reader.ReadInt();
        return new RdIndentSizeUpdate(language, newSize);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdIndentSizeUpdate value)
      {
        RdLanguage.Write(ctx, writer, value.Language);
        writer.Write(value.NewSize);
      }
  }
}
