/*
 * Carries a project file's build action data: a plain list of build action names and two reactive
 * properties, the selected build action and its CopyAction. Read and Write use one fixed layout:
 * the list count, its strings, then buildAction, then copy. Changing either side means changing
 * both.
 */
namespace JetBrains.Rider.Model {
  using System;
  using System.Collections.Generic;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  public class ProjectFileContent : EditPropertiesSessionContent, IPrintable {
    /// <summary>
    /// Set only in the constructor and, unlike the two properties, never bound or identified.
    /// </summary>
    [NotNull] public List<string> BuildActions { get; private set; }
    
    [NotNull] private readonly RdProperty<string> _buildAction;
    
    [NotNull] public IRdProperty<string> BuildAction { get {return _buildAction;} }
    
    [NotNull] private readonly RdProperty<CopyAction> _copy;
    
    [NotNull] public IRdProperty<CopyAction> Copy { get {return _copy;} }
    
    /// <summary>
    /// Read passes deserialized properties here; the public constructor passes new empty ones. A
    /// null argument throws ArgumentNullException.
    /// </summary>
    internal ProjectFileContent(
    [NotNull] List<string> buildActions
    , [NotNull] RdProperty<string> buildAction
    , [NotNull] RdProperty<CopyAction> copy
    )
    {
      if (buildActions == null) throw new ArgumentNullException("buildActions");
      if (buildAction == null) throw new ArgumentNullException("buildAction");
      if (copy == null) throw new ArgumentNullException("copy");
      BuildActions = buildActions;
      _buildAction = buildAction;
      _copy = copy;
      
      _buildAction.OptimizeNested = true;
      _copy.OptimizeNested = true;
    }
    
    public ProjectFileContent(List<string> buildActions) : this(buildActions, new RdProperty<string>(), new RdProperty<CopyAction>())
    {
    }
    
    protected override void Init(Lifetime lifetime)
    {
      // Each property is bound with this object as parent under its own fixed name.
      _buildAction.Bind(lifetime, this, "buildAction");
      _copy.Bind(lifetime, this, "copy");
    }
    
    public override void Identify(IIdentities ids)
    {
      _buildAction.Identify(ids);
      _copy.Identify(ids);
    }

    public override void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectFileContent (");
      using (printer.IndentCookie())
      {
        printer.Print("buildActions = "); BuildActions.PrintEx(printer); printer.Println();
        printer.Print("buildAction = "); _buildAction.PrintEx(printer); printer.Println();
        printer.Print("copy = "); _copy.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public override string ToString()
    {
      // Renders through Print, so ToString and Print show the same three fields.
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    public static ProjectFileContent Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var buildActions = new List<string>();
      int buildActionsSize = reader.ReadInt();
      // Presetting capacity to the count avoids regrowth while adding. A negative count makes this
      // setter throw ArgumentOutOfRangeException, and zero gives an empty list.
      buildActions.Capacity = buildActionsSize;
      for (int buildActionsI = 0; buildActionsI < buildActionsSize; buildActionsI++)
      {
        buildActions.Add(reader.ReadString());
      }
      var buildAction = RdProperty<string>.Read(ctx, reader);
      var copy = RdProperty<CopyAction>.Read(ctx, reader);
      // Goes through the internal constructor so the properties just read are kept rather than
      // replaced by new ones.
      return new ProjectFileContent(buildActions, buildAction, copy);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectFileContent value)
    {
      // The count comes first so Read knows how many strings follow; for example, a list of two
      // writes 2 and then both strings.
      writer.Write(value.BuildActions.Count);
      foreach (var _xBuildActions  in value.BuildActions)
      {
        writer.Write(_xBuildActions);
      }
      RdProperty<string>.Write(ctx, writer, value._buildAction);
      RdProperty<CopyAction>.Write(ctx, writer, value._copy);
    }
  }
}
