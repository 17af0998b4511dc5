/*
 * Presents Visual Studio debugger properties as rich-text tree nodes: DebugPropertyPresenter
 * registers renderers for DebugProperty2 and DebugEnumerableProperty that fill each node's name,
 * value, tooltip, reevaluation flag and icons. Values are reformatted using per-property settings
 * for highlighted and hexadecimal children. Type names found in the context node's symbol scope
 * become links that navigate to the type. DebugPropertyNode creates a DebugPropertyNodeViewModel,
 * whose shared reevaluate command runs DebugPropertyReevaluateAction with the node placed in a
 * data context. DebugPropertyPresenterColors picks the palette once, and the presenter turns it
 * into text styles in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.I18n;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.VsIntegration.Shell.EnvDte;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Actions;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Application.UI.Components.Theming;


namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// View model for a debug property row; the value text and tooltip start empty until
  /// DebugPropertyPresenter.Present fills them, and the editing and reevaluation flags start false.
  /// </summary>
  public class DebugPropertyNodeViewModel : RichTextTreeNodeViewModel
  {
    public DebugPropertyNodeViewModel()
    {
      ValueRichText = new BindableProperty<RichText>(JetBrains.UI.RichText.RichText.Empty);
      NameAndTypeTooltip = new BindableProperty<RichText>(JetBrains.UI.RichText.RichText.Empty);

      EditingMode = new Property<bool>("EditingMode", false);
      EditingFinishedRequest = new Signal<string>("EditingFinishedRequest");
      CanBeReevaluated = new Property<bool>("CanBeReevaluated", false);
      ReevaluateCommand = DebugPropertyReevaluateCommand.Instance;
    }

    /// <summary>
    /// Name and type information. Shown on mouse hover. 
    /// </summary>
    public IBindable<RichText> NameAndTypeTooltip { get; }

    /// <summary>
    /// Value information. 
    /// </summary>
    public IBindable<RichText> ValueRichText { get; }
    public Property<bool> EditingMode { get; }

    public ISignal<string> EditingFinishedRequest { get; }
    
    /// <summary>
    /// For tree nodes representing function evaluation results - whether node can be reevaluated
    /// </summary>
    public Property<bool> CanBeReevaluated { get; }

    /// <summary>
    /// Shared across all view models; whether a node can actually be reevaluated is checked when
    /// the command runs, not in CanExecute.
    /// </summary>
    public ICommand ReevaluateCommand { get; }
    
    /// <summary>
    /// Stateless command, so one static instance serves every node. CanExecute is always true, and
    /// Execute does nothing unless its parameter is a DebugPropertyNode whose view model has
    /// CanBeReevaluated set.
    /// </summary>
    private class DebugPropertyReevaluateCommand : ICommand
    {
      public static readonly DebugPropertyReevaluateCommand Instance = new DebugPropertyReevaluateCommand();

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public void Execute(object parameter)
      {
        if (parameter is not DebugPropertyNode node || !node.ViewModel.CanBeReevaluated.Value)
          return;

        // Runs the action under the action manager's reentrancy guard and a read lock, passing a
        // data context built for the node.
        var actionManager = Shell.Instance.GetComponent<IActionManager>();

        actionManager.Locks.ReentrancyGuard.Execute("DebugPropertyReevaluateCommand.Execute", () =>
        {
          using var cookie = ReadLockCookie.Create();

          ActionManagerEx.ExecuteAction<DebugPropertyReevaluateAction>(actionManager, CreateDataContext(actionManager, node));
        }
        );
      }

      public event EventHandler CanExecuteChanged;

      /// <summary>
      /// Layers the global context and a data rule that answers DEBUG_DATATIP_POPUP_NODE with this
      /// node onto the active control's context, so the action can reach the node through that
      /// constant. The contexts are tied to the node's tree model lifetime.
      /// </summary>
      private IDataContext CreateDataContext(IActionManager actionManager, DebugPropertyNode node)
      {
        var dataContexts = actionManager.DataContexts;
        return dataContexts.CreateOnActiveControl(((LiveTreeNode<IRichTextLiveTreeNode>)node).Model.Lifetime,
          dataContexts.CreateGlobal(),
          dataContexts.CreateWithDataRules(((LiveTreeNode<IRichTextLiveTreeNode>)node).Model.Lifetime,
            new DataRule<DebugPropertyNode>(
              "DebugDataTipPopupNode",
              DebugObjectExplorerDataConstants.DEBUG_DATATIP_POPUP_NODE,
              context => node)));
      }
    }

    
    public IconId ReevaluateIcon => CommonThemedIcons.Refresh.Id;
  }

  public class DebugPropertyNode : NodeWithAsyncChildren
  {
    private readonly RichTextLiveTreeModel myModel;

    public DebugPropertyNode(RichTextLiveTreeModel model, WrappedNodeValue dataItem, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent)
      : base(model, dataItem, throttlingGroupingEvent)
    {
      myModel = model;
      // Evaluates the Children collection as soon as the node is constructed.
      Children.Evaluate();
    }

    protected override IRichTextTreeNodeViewModel CreateViewModel()
    {
      return new DebugPropertyNodeViewModel();
    }

    /// <summary>
    /// Hides the base property with a typed view; the cast relies on CreateViewModel returning a
    /// DebugPropertyNodeViewModel.
    /// </summary>
    public new DebugPropertyNodeViewModel ViewModel => (DebugPropertyNodeViewModel)base.ViewModel;

    /// <summary>
    /// Null when the node's meaningful data value is not an IDebugProperty.
    /// </summary>
    public IDebugProperty Value => TreeModelNodeUtil.GetMeaningfulDataValue(this) as IDebugProperty;
  }

  /// <summary>
  /// Palette for rendering debug properties, computed once at construction from the solution's
  /// theming and editor painter components.
  /// </summary>
  public class DebugPropertyPresenterColors
  {
    public JetRgbaColor ValueTextColor;
    public JetRgbaColor TextColor;
    public JetRgbaColor GrayColor;
    public JetRgbaColor ErrorColor;
    public JetRgbaColor TypeColor;

    public DebugPropertyPresenterColors([NotNull] ISolution solution, bool useTextEditorColors)
    {
      var theming = solution.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>();
      var painter = solution.GetComponent<ClrTypeElementPainter>();
      var theme = theming.ColorThemeManager.CurrentTheme.Value;
      // Editor mode takes string, data tip text, error and class identifier colors from the editor
      // painter. Otherwise text follows the theme's window text, and the other colors are fixed
      // pairs chosen by whether the theme is dark.
      if (useTextEditorColors)
      {
        ValueTextColor = painter.GetStringColor();
        TextColor = painter.GetDebuggerDataTipTextColor();
        ErrorColor = painter.GetErrorColor();
        TypeColor = painter.GetColor("MelbeTra Class Identifier");
      }
      else
      {
        TextColor = theme.GetColor(JetBrains.Application.UI.Components.Theming.ThemeColor.WindowText);
        if (theming.IsDarkTheme.Value)
        {
          ValueTextColor = JetRgbaColor.FromRgb(214, 157, 133);
          ErrorColor = JetRgbaColor.FromRgb(255, 51, 51);
          TypeColor = JetRgbaColors.LightBlue;
        }
        else
        {
          ValueTextColor = JetRgbaColor.FromRgb(163, 21, 21);
          ErrorColor = JetRgbaColors.Red;
          TypeColor = JetRgbaColors.DarkBlue;
        }
      }

      // Gray is derived from the chosen text color in both branches, with alpha 165 of 255 (about
      // 65% opacity), so secondary text follows either palette.
      GrayColor = TextColor.WithA(165);
    }
  }

  /// <summary>
  /// Renders debug properties into tree items; the fields hold the colors, a settings helper for
  /// highlighted and hexadecimal children, and text styles built once from the colors.
  /// </summary>
  public class DebugPropertyPresenter : TreeModelBrowserPresenter
  {
    private readonly ISolution mySolution;
    private readonly ITreeNode myContextNode;

    private readonly DebugPropertyPresenterColors myColors;
    /// <summary>
    /// Reads and writes per-property lists of highlighted and hexadecimal children in the solution
    /// settings.
    /// </summary>
    private readonly DebugVisualizerSettingHelper myContext;

    private readonly TextStyle myTextStyle;
    private readonly TextStyle myHighlightTextStyle;
    /// <summary>
    /// Gray style for punctuation, brackets and other secondary text.
    /// </summary>
    private readonly TextStyle myLolightStyle;
    private readonly TextStyle myValueTextStyle;
    private readonly TextStyle myErrorTextStyle;

    public DebugPropertyPresenter([NotNull] Lifetime lifetime, [NotNull] ISolution solution, [CanBeNull] ITreeNode contextNode, [NotNull] DebugPropertyPresenterColors colors)
    {
      mySolution = solution;
      myContextNode = contextNode;
      myColors = colors;
      myContext = new DebugVisualizerSettingHelper(solution.GetSettingsStore());

      myTextStyle = TextStyle.FromForeColor(myColors.TextColor);
      myLolightStyle = TextStyle.FromForeColor(myColors.GrayColor);
      myHighlightTextStyle = new TextStyle(JetFontStyles.Bold, myColors.TextColor);
      myValueTextStyle = TextStyle.FromForeColor(myColors.ValueTextColor);
      myErrorTextStyle = TextStyle.FromForeColor(myColors.ErrorColor);

      // Registers one renderer per property type; the generic argument selects the matching
      // Present overload.
      Present<DebugProperty2>(Present);
      Present<DebugEnumerableProperty>(Present);
    }

    private string ProcessTypeString(string type)
    {
      var index = type.IndexOf("<", StringComparison.Ordinal);
      if (index != -1)
        type = type.Substring(0, index);

      var parts = type.Split('.');
      var typeName = parts[parts.Length - 1];
      if (index != -1) typeName += "<...>";
      
      return typeName;
    }

    private string ProcessValueString(string value)
    {
      if (value == null) return "";
      return value.ReplaceNewLines(" ");
    }

    /// <summary>
    /// Renders a possibly qualified type name between gray begin and end markers, making it a link
    /// when the context node's symbols resolve it. A trailing numeric index is split off first and
    /// appended afterwards. For "Ns.Foo[5]", index becomes 5, the lookup uses "Ns.Foo", and the
    /// result ends with "[5]" and the end marker. A non-numeric suffix such as "Foo[abc]" leaves
    /// the text whole.
    /// </summary>
    private Annotation ProcessQualifiedTypeName(string text, TextStyle style, bool highlightType, string begin, string end)
    {
      long index = -1;
      var annotation = new Annotation(new RichText(begin, myLolightStyle));
      if (text.EndsWith("]"))
      {
        var from = text.LastIndexOf("[", StringComparison.Ordinal);
        // The length check requires at least one character between the brackets.
        if (from != -1 && text.Length - from - 2 > 0)
        {
          if (long.TryParse(text.Substring(from + 1, text.Length - from - 2), out index))
          {
            text = text.Substring(0, from);
          }
          else
          {
            index = -1;
          }
        }
      }

      try
      {

        IEnumerable<IClrDeclaredElement> symbols = EmptyList<IClrDeclaredElement>.Instance;
        IReferenceName refName = null;
        // Lookup is attempted only for text that starts like an identifier, is not a method
        // description, and has a context node. Only C# context nodes parse the text into a
        // reference name.
        if (!text.StartsWith("Method = {") && (text.Length > 0) && text[0].IsIdentifierStart() && myContextNode != null)
        {
          try
          {
            if (myContextNode.Language is CSharpLanguage)
            {
              refName = CSharpElementFactory.GetInstance(myContextNode).CreateReferenceName(text);
            }
          }
          catch (Exception ex)
          {
          }
          if (refName != null)
          {
            // Searches library symbols as well as source by the parsed qualified name.
            symbols = myContextNode.GetPsiServices().Symbols.GetSymbolScope(LibrarySymbolScope.FULL, true).GetElementsByQualifiedName(refName.QualifiedName);
          }
        }

        // The reference name must span the whole text, so only a complete parse of the text
        // becomes a link.
        if (!symbols.IsEmpty() && (refName != null) && (refName.GetTextLength() == text.Length))
        {
          var type = symbols.FirstNotNull();
          if (type != null)
          {
            var ret = new RichText();

            // Nested types are shown as Outer.Inner; without highlighting both parts use the type
            // color, otherwise the caller's style.
            var containingType = type.GetContainingType();
            if (containingType != null)
            {
              var typeColor = myColors.TypeColor;
              if (!highlightType)
                ret.Append(containingType.ShortName + ".", TextStyle.FromForeColor(typeColor));
              else
                ret.Append(containingType.ShortName + ".", style);
            }

            var typeColor2 = myColors.TypeColor;
            if (!highlightType)
              ret.Append(type.ShortName, TextStyle.FromForeColor(typeColor2));
            else
              ret.Append(type.ShortName, style);

            // Clicking the link navigates to the first non-null element found, holding the
            // solution read lock during navigation.
            annotation.Append(ret, () =>
            {
              using (mySolution.Locks.UsingReadLock())
              {
                type.Navigate();
              }
            });
          }
          else
          {
            annotation.Append(TrimIfLong(text, style));
          }
        }
        else
        {
          annotation.Append(TrimIfLong(text, style));
        }
      }
      catch (ElementFactoryException e)
      {
        // Text the element factory rejects falls back to plain, trimmed text.
        annotation.Append(TrimIfLong(text, style));
      }

      if (index != -1)
        annotation.Append("[" + index + "]", style);

      annotation.Append(end, myLolightStyle);

      return annotation;
    }

    /// <summary>
    /// Cuts text over 100 characters to its first 100, adds "..." in the error style, and re-closes
    /// a leading quote or brace. A 150-character string starting with a quote becomes 100
    /// characters, "..." and a closing quote. Text of 100 characters or fewer is returned whole.
    /// </summary>
    private RichText TrimIfLong(string text, TextStyle style)
    {
      if (text.Length > 100)
      {
        var ret = new RichText(text.Substring(0, 100), style).Append("...", myErrorTextStyle);
        if (text.StartsWith("\""))
        {
          ret.Append("\"", style);
        }
        else if (text.StartsWith("{"))
        {
          ret.Append("}", style);
        }

        return ret;
      }

      return new RichText(text, style);
    }

    /// <summary>
    /// Formats names of function return values by stripping " returned" and showing the last two
    /// dotted parts, or three when the last is "get", followed by "()". "Ns.Type.Method returned"
    /// gives gray "Type.", plain "Method", gray "()", and "Ns.Type.Prop.get returned" gives
    /// "Type.Prop.get()". A name without " returned" is shown as is; one that has it but contains
    /// no dot is shown without the suffix.
    /// </summary>
    public Annotation PresentPropertyName(DebugProperty2 value)
    {
      var displayText = value.GetName();
      var returnValue = " returned";
      if (displayText.EndsWith(returnValue))
      {
        displayText = displayText.Substring(0, displayText.Length - returnValue.Length);
        var parts = displayText.Split('.');
        if (parts.Length >= 2)
        {
          var ret = new Annotation();
          if (parts.Length >= 3 && parts[parts.Length - 1] == "get")
          {
            ret.Append(parts[parts.Length - 3] + ".", myLolightStyle);
          }

          ret.Append(parts[parts.Length - 2] + ".", myLolightStyle);
          ret.Append(parts[parts.Length - 1], myTextStyle);
          ret.Append("()", myLolightStyle);

          return ret;
        }
      }

      return new Annotation(new RichText(displayText, myTextStyle));
    }

    /// <summary>
    /// Builds the value text for a property, recursing into highlighted children. The steps run in
    /// order: display-expression rewrite, summary of highlighted children, hex or decimal
    /// conversion, object-ID or brace-wrapped type rendering, then plain trimmed text. A null value
    /// gives an empty annotation.
    /// </summary>
    public Annotation PresentObjectValue(DebugProperty2 value, bool showHex)
    {
      var v = value.GetValueSafe();
      if (v == null) return new Annotation();

      // When the value starts with a quoted internal expression, that part is swapped for its
      // display form and the whole value is shown in the error style; the first matching mapping
      // wins.
      if (value.Expression != null)
      {
        foreach (var mapping in value.Expression.ActualToDisplayExpressionMapping)
        {
          var quotted = "'" + mapping.Key + "'";
          if (v.StartsWith(quotted))
          {
            return new Annotation(new RichText("'" + mapping.Value + "'" + v.Substring(quotted.Length), myErrorTextStyle));
          }
        }
      }

      var highlightedChildren = myContext.GetHighlightedChildren(value);
      // For properties with children, highlighted children are summarized as {name=value, ...} in
      // place of the property's own value.
      if (!highlightedChildren.IsEmpty() && value.HasChildren)
      {
        if (!value.IsChildrenBuilt())
        {
          // Children are built synchronously only on the UI dispatcher thread. Elsewhere a failure
          // is logged, and because the children stay unbuilt, the plain value is shown.
          if (mySolution.Locks.Dispatcher.Thread == Thread.CurrentThread)
          {
            value.BuildChildren();
          }
          else
          {
            Logger.Fail("Can't build DebugProperty2 children on non-UI thread");
          }
        }

        if (value.IsChildrenBuilt())
        {
          var hexadecimalChildren = myContext.GetHexadecimalChildren(value);

          var ret = new Annotation();
          ret.Append("{", myLolightStyle);

          var first = true;
          // Each name is looked up among the built children; blank names and names with no
          // matching child are skipped, and each match is rendered recursively with its own hex
          // setting.
          foreach (var children in highlightedChildren)
          {
            if (!StringUtil.IsNullOrWhitespace(children))
            {
              var child = value.LookupChild(children);
              if (child != null)
              {
                if (!first)
                  ret.Append(", ", myLolightStyle);

                ret.Append(children + "=", myLolightStyle);

                var showChildHex = hexadecimalChildren.Contains(children);
                ret.Append(PresentObjectValue(child, showChildHex), myValueTextStyle);
                first = false;
              }
            }
          }

          ret.Append("}", myLolightStyle);

          // If no listed child matched, the stored highlight list is replaced by an empty one and
          // the plain value is shown instead of "{}".
          if (!first) return ret;

          myContext.SetHighlightedChildren(value, new List<string>());
        }
      }

      var annotation = new Annotation();
      
      v = ProcessValueString(v);
      // Hex mode turns a decimal value into lowercase hex padded to at least eight digits, so 255
      // becomes "0x000000ff"; values that do not parse as ulong stay as they are. Without hex
      // mode, a value given in hex is converted to decimal.
      if (showHex)
      {
        if (ulong.TryParse(v, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var ulongVal))
        {
          v = string.Format("0x{0:x8}", ulongVal);
        }
      }
      else if (v.StartsWith("0x"))
        v = ConvertToDecimalFormat(v, value.DebugPropertyInfo.bstrType);

      // For values with an object ID, the text before the last "{", minus the separating
      // character, is rendered as a type and the rest in bold. For "{Ns.Foo} {x}" the type is
      // "Ns.Foo" and "{x}" is bold.
      if (value.HasObjectID)
      {
        var index = v.LastIndexOf("{", StringComparison.Ordinal);
        if (index >= 0 && index < v.Length)
        {
          var typeStr = v.Substring(0, index - 1);
          annotation.Append(ProcessQualifiedTypeName(typeStr.Trim('{', '}'), myValueTextStyle, false, "{", "}"));
          annotation.Append(v.Substring(index), myHighlightTextStyle);

          return annotation;
        }
      }

      // Brace-wrapped values are treated as type names and may become links; other values are
      // shown as trimmed text.
      if (v.StartsWith("{") && v.EndsWith("}"))
      {
        var typeStr = v.Trim('{', '}');
        annotation.Append(ProcessQualifiedTypeName(typeStr, myValueTextStyle, false, "{", "}"));
      }
      else
      {
        annotation.Append(TrimIfLong(v, myValueTextStyle));
      }

      return annotation;
    }

    /// <summary>
    /// Parses the digits after "0x" as hex into the declared type, so the sign follows that type's
    /// width. "0xffffffff" with type "int" gives "-1", while an unlisted type reads it as ulong and
    /// gives "4294967295". Text that fails to parse is returned unchanged.
    /// </summary>
    private static string ConvertToDecimalFormat(string text, string type)
    {
      const NumberStyles numStyle = NumberStyles.HexNumber;
      var numFormat = CultureInfo.InvariantCulture;
      switch (type)
      {
        case "sbyte":
          if (sbyte.TryParse(text.Substring(2), numStyle, numFormat, out var sbyteVal))
            return string.Format("{0}", sbyteVal);
          break;
        case "short":
          if (short.TryParse(text.Substring(2), numStyle, numFormat, out var shortVal))
            return string.Format("{0}", shortVal);
          break;
        case "int":
          if (int.TryParse(text.Substring(2), numStyle, numFormat, out var intVal))
            return string.Format("{0}", intVal);
          break;
        case "long":
          if (long.TryParse(text.Substring(2), numStyle, numFormat, out var longVal))
            return string.Format("{0}", longVal);
          break;
        default:
          if (ulong.TryParse(text.Substring(2), numStyle, numFormat, out var ulongVal))
            return string.Format("{0}", ulongVal);
          break;
      }

      return text;
    }

    /// <summary>
    /// Bracket-wrapped names whose content starts like an identifier go through type-name rendering
    /// with bracket markers; all other names are plain text, bold when highlighted.
    /// </summary>
    private RichText ProcessName(string name, bool highlight)
    {
      if (name.StartsWith("[") && name.EndsWith("]"))
      {
        var insideText = name.Substring(1, name.Length - 2);
        if ((insideText.Length > 0) && insideText[0].IsIdentifierStart())
        {
          return ProcessQualifiedTypeName(insideText, highlight ? myHighlightTextStyle : myLolightStyle, highlight, "[", "]").Text;
        }
      }

      return new RichText(name, highlight ? myHighlightTextStyle : myTextStyle);
    }

    /// <summary>
    /// Fills a tree item for a DebugProperty2: the name and "=" as item text, then, for the debug
    /// view model, the value text, reevaluation flag, temporary highlight and tooltip, and finally
    /// icons unless the property has an error.
    /// </summary>
    private void Present(DebugProperty2 value, [NotNull] IPresentableItem item, [CanBeNull] TreeModelNode structureelement, PresentationState state)
    {
      var highlight = false;
      var showHex = false;

      // Highlight and hex flags come from the parent's settings lists and are looked up only when
      // the parent is a DebugProperty2 with a known type.
      if (value.Parent is DebugProperty2 parentValue && parentValue.DebugPropertyInfo.bstrType != null)
      {
        if (myContext.GetHighlightedChildren(parentValue).Contains(value.GetName()))
          highlight = true;

        if (myContext.GetHexadecimalChildren(parentValue).Contains(value.GetName()))
          showHex = true;
      }

      item.RichText = ProcessName(value.GetName(), highlight).NON_LOCALIZABLE();
      item.RichText.Append("=".NON_LOCALIZABLE(), myTextStyle);

      if (item is DebugPropertyNodeViewModel viewModel)
      {
        viewModel.ValueRichText.Value = PresentObjectValue(value, showHex).Text;
        viewModel.CanBeReevaluated.Value = value.CanBeReevaluated;
        
        if (structureelement != null && structureelement.DataValue is WrappedNodeValue wrapper)
        {
          // While the wrapper's highlight lifetime is alive, the value gets a translucent system
          // highlight background; when that lifetime ends, the previous background is restored on
          // the same rich text instance.
          var maybeHighlightedLifetime = wrapper.HighlightedLifetime;
          if (maybeHighlightedLifetime != null)
          {
            var dataValueRichText = viewModel.ValueRichText.Value;
            var oldColor = dataValueRichText.BackgroundColor;
            dataValueRichText.SetBackColor(JetSystemColors.Highlight.WithA(60));
            maybeHighlightedLifetime.Value.AddAction(() =>
            {
              dataValueRichText.SetBackColor(oldColor);
            });
          }
        }
        
        var typeName = value.DebugPropertyInfo.bstrType;
        // Tooltip reads "name : type", or just the name when the type is unknown.
        viewModel.NameAndTypeTooltip.Value = new RichText(value.GetName(), myTextStyle).Append(typeName != null ? " : " + typeName : "", myLolightStyle).NON_LOCALIZABLE();
      }

      // Properties with errors get no icons, not even the recursion marker.
      if (value.HasError) return;

      if (structureelement != null && (structureelement.Modifiers & StructureNodeModifiers.RecursionIndicator) != 0)
        item.Images.Add(ServicesThemedIcons.RecursionInFeatures.Id, Strings.RecursiveReference__ToolTip);

      // Attribute bits are tested in a fixed order and only the first set one adds a symbol icon;
      // with none set, no symbol icon is added.
      if (((long) value.DebugPropertyInfo.dwAttrib & 0x40000000000L) != 0)
      {
        item.Images.Add(PsiSymbolsThemedIcons.Property.Id);
      }
      else if (((long) value.DebugPropertyInfo.dwAttrib & 0x10000000000L) != 0)
      {
        item.Images.Add(PsiSymbolsThemedIcons.Field.Id);
      }
      else if (((long) value.DebugPropertyInfo.dwAttrib & 0x20000000000L) != 0)
      {
        item.Images.Add(PsiSymbolsThemedIcons.Method.Id);
      }
      else if (((long) value.DebugPropertyInfo.dwAttrib & 0x80000000000L) != 0)
      {
        item.Images.Add(PsiSymbolsThemedIcons.Class.Id);
      }
    }

    /// <summary>
    /// Shows a range of enumerable items with an inclusive end: Start 0 and Stop 100 display as "[0
    /// ... 99]".
    /// </summary>
    private void Present(DebugEnumerableProperty value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      item.RichText = new RichText("[" + value.Start + " ... " + (value.Stop - 1) + "]", myTextStyle).NON_LOCALIZABLE();
    }
  }


  /// <summary>
  /// Pairs a debugger stack frame with module, file, function and line data for it and for the
  /// previous position.
  /// </summary>
  public class FramePosition
  {
    public readonly IDebugStackFrame2 Frame;
    public readonly FrameProperties CurrentFramePropeties;
    public readonly FrameProperties PreviousFramePropeties;

    public readonly struct FrameProperties
    {
      public readonly string ModuleName;
      public readonly string FileName;
      public readonly string FunctionName;
      public readonly uint LineNumber;

      /// <summary>
      /// Never assigned, so it holds the default value: null strings and line zero.
      /// </summary>
      public static readonly FrameProperties Empty;

      public FrameProperties(IEnvDteStackFrame2 currentFrame)
      {
        ModuleName = currentFrame.Module;
        FileName = currentFrame.FileName;
        FunctionName = currentFrame.FunctionName;
        LineNumber = currentFrame.LineNumber - 1;
      }
    }

    public FramePosition(IEnvDteStackFrame2 currentFrame, IDebugStackFrame2 frame, FramePosition previous)
    {
      Frame = frame;
      CurrentFramePropeties = new FrameProperties(currentFrame);
      // Without a previous position, the previous properties are Empty.
      PreviousFramePropeties = previous?.CurrentFramePropeties ?? FrameProperties.Empty;
    }
  }
}
