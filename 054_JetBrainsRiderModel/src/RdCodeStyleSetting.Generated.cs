/*
 * Describes the code style for one RdLanguage: the language as a plain value, plus two reactive
 * properties for the indent size and whether to insert tabs. Only the two properties are bound in
 * Init and given ids in Identify. The language is neither bound nor identified, but it is printed
 * and serialized along with them. The public constructor creates fresh properties and Read
 * rebuilds them from the stream. Both go through the internal constructor, which checks for null
 * and sets OptimizeNested on each property.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  public class RdCodeStyleSetting : RdBindableBase
  {
      //fields
      [NotNull]
      public RdLanguage Language {get; private set;}
      [NotNull] private readonly RdProperty<Int32> _indentSize;
      [NotNull] private readonly RdProperty<Boolean> _insertTabs;
      [NotNull]
      public IRdProperty<Int32> IndentSize  {
        get {
          return this._indentSize;
        }
      }
      [NotNull]
      public IRdProperty<Boolean> InsertTabs  {
        get {
          return this._insertTabs;
        }
      }
      
      //publicct
      internal RdCodeStyleSetting([NotNull] RdLanguage language, [NotNull] RdProperty<Int32> indentSize, [NotNull] RdProperty<Boolean> insertTabs
      ) {
        if (language == null) throw new ArgumentNullException("language");
        if (indentSize == null) throw new ArgumentNullException("indentSize");
        if (insertTabs == null) throw new ArgumentNullException("insertTabs");
        Language = language;
        _indentSize = indentSize;
        _insertTabs = insertTabs;
        // Set here so that properties created by the public constructor and by Read get the same
        // flag.
        _indentSize.OptimizeNested = true;
        _insertTabs.OptimizeNested = true;
      }
      public RdCodeStyleSetting(RdLanguage language) : this (
        language,
        new RdProperty<Int32>(),
        new RdProperty<Boolean>()
      ){}
      protected override void Init(Lifetime lifetime)
      {
        // Each property is bound under its own name within this object. The order indentSize,
        // insertTabs is kept the same in Identify, Print, Read and Write.
        _indentSize.Bind(lifetime, this, "indentSize");
        _insertTabs.Bind(lifetime, this, "insertTabs");
      }
      
      //identify
      public override void Identify(IIdentities ids)
      {
        _indentSize.Identify(ids);
        _insertTabs.Identify(ids);
      }
      
      //pretty print
      public override void Print(PrettyPrinter printer)
      {
        printer.Println("RdCodeStyleSetting (");
        using (printer.IndentCookie())
        {
          printer.Print("language = "); Language.PrintEx(printer); printer.Println();
          printer.Print("indentSize = "); _indentSize.PrintEx(printer); printer.Println();
          printer.Print("insertTabs = "); _insertTabs.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static RdCodeStyleSetting Read(SerializationCtx ctx, UnsafeReader reader)
      {
        // Fields are read in the order Write emits them: language, indent size, tabs flag.
        // Changing the order on only one side would misread the stream.
        RdLanguage language = RdLanguage.Read(ctx, reader);
        RdProperty<Int32> indentSize = RdProperty<Int32>.Read(ctx, reader);
        RdProperty<Boolean> insertTabs = RdProperty<Boolean>.Read(ctx, reader);
        return new RdCodeStyleSetting(language, indentSize, insertTabs);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdCodeStyleSetting value)
      {
        RdLanguage.Write(ctx, writer, value.Language);
        RdProperty<Int32>.Write(ctx, writer, value._indentSize);
        RdProperty<Boolean>.Write(ctx, writer, value._insertTabs);
      }
  }
}
