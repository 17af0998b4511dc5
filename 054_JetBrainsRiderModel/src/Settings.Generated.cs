/*
 * Groups the editor settings exchanged over the protocol: a plain list of RdCodeStyleSetting
 * entries, a signal of RdSettingUpdate commands, and reactive properties for the line separator
 * and the editorConfig flag. The public constructor takes the list and creates the signal and the
 * properties, while Read rebuilds all four from the stream. Both pass through the internal
 * constructor, which rejects nulls and sets OptimizeNested on the two properties but not on the
 * signal. Init, Identify, Print, Write and Read all handle the four members in the same order.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;
using System.Collections.Generic;


namespace JetBrains.Rider.Model
{
  public class Settings : RdBindableBase
  {
      //fields
      [NotNull]
      public List<RdCodeStyleSetting> CodeStyles {get; private set;}
      [NotNull] private readonly RdSignal<RdSettingUpdate> _command;
      [NotNull] private readonly RdProperty<LineSeparators> _lineSeparator;
      [NotNull] private readonly RdProperty<Boolean> _editorConfig;
      [NotNull]
      public ISource<RdSettingUpdate> Command  {
        get {
          return this._command;
        }
      }
      [NotNull]
      public IRdProperty<LineSeparators> LineSeparator  {
        get {
          return this._lineSeparator;
        }
      }
      [NotNull]
      public IRdProperty<Boolean> EditorConfig  {
        get {
          return this._editorConfig;
        }
      }
      
      //publicct
      internal Settings([NotNull] List<RdCodeStyleSetting> codeStyles, [NotNull] RdSignal<RdSettingUpdate> command, [NotNull] RdProperty<LineSeparators> lineSeparator, [NotNull] RdProperty<Boolean> editorConfig
      ) {
        if (codeStyles == null) throw new ArgumentNullException("codeStyles");
        if (command == null) throw new ArgumentNullException("command");
        if (lineSeparator == null) throw new ArgumentNullException("lineSeparator");
        if (editorConfig == null) throw new ArgumentNullException("editorConfig");
        CodeStyles = codeStyles;
        _command = command;
        _lineSeparator = lineSeparator;
        _editorConfig = editorConfig;
        _lineSeparator.OptimizeNested = true;
        _editorConfig.OptimizeNested = true;
      }
      /// <summary>
      /// This constructor does not check codeStyles itself; the internal constructor it chains to
      /// rejects null.
      /// </summary>
      public Settings(List<RdCodeStyleSetting> codeStyles) : this (
        codeStyles,
        new RdSignal<RdSettingUpdate>(),
        new RdProperty<LineSeparators>(),
        new RdProperty<Boolean>()
      ){}
      protected override void Init(Lifetime lifetime)
      {
        // The list is bound and identified through extension calls under the name codeStyles,
        // ahead of the other members.
        CodeStyles.Bind(lifetime, this, "codeStyles");
        _command.Bind(lifetime, this, "command");
        _lineSeparator.Bind(lifetime, this, "lineSeparator");
        _editorConfig.Bind(lifetime, this, "editorConfig");
      }
      
      //identify
      public override void Identify(IIdentities ids)
      {
        CodeStyles.Identify(ids);
        _command.Identify(ids);
        _lineSeparator.Identify(ids);
        _editorConfig.Identify(ids);
      }
      
      //pretty print
      public override void Print(PrettyPrinter printer)
      {
        printer.Println("Settings (");
        using (printer.IndentCookie())
        {
          printer.Print("codeStyles = "); CodeStyles.PrintEx(printer); printer.Println();
          printer.Print("command = "); _command.PrintEx(printer); printer.Println();
          printer.Print("lineSeparator = "); _lineSeparator.PrintEx(printer); printer.Println();
          printer.Print("editorConfig = "); _editorConfig.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static Settings Read(SerializationCtx ctx, UnsafeReader reader)
      {
        List<RdCodeStyleSetting> codeStyles = new List<RdCodeStyleSetting>();
        // Uses the length prefix written by Write. Example: a stream starting with 2 gives
        // capacity 2 and two RdCodeStyleSetting.Read calls, while 0 leaves an empty list. A
        // negative count makes the Capacity setter throw ArgumentOutOfRangeException.
        var codeStylesLength = reader.ReadInt();
        codeStyles.Capacity = codeStylesLength;
        for (int i = 0; i < codeStylesLength; i++)
        {
          codeStyles.Add(RdCodeStyleSetting.Read(ctx, reader));
        }
        
        RdSignal<RdSettingUpdate> command = RdSignal<RdSettingUpdate>.Read(ctx, reader);
        RdProperty<LineSeparators> lineSeparator = RdProperty<LineSeparators>.Read(ctx, reader);
        RdProperty<Boolean> editorConfig = RdProperty<Boolean>.Read(ctx, reader);
        return new Settings(codeStyles, command, lineSeparator, editorConfig);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, Settings value)
      {
        // The count is written first so Read can presize the list and know how many entries
        // follow. The entries come next, then the signal and both properties.
        writer.Write(value.CodeStyles.Count);
        foreach(var item  in value.CodeStyles) RdCodeStyleSetting.Write(ctx, writer, item);
        RdSignal<RdSettingUpdate>.Write(ctx, writer, value._command);
        RdProperty<LineSeparators>.Write(ctx, writer, value._lineSeparator);
        RdProperty<Boolean>.Write(ctx, writer, value._editorConfig);
      }
  }
}
