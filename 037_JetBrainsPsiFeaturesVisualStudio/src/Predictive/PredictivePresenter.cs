/*
 * Renders each SavedEdge node of the predictive tree as rich text, either "name = value" for
 * primitives or "name = {Type}" otherwise, with an icon. The colour set is turned into text styles
 * once in the constructor, which also registers the handler for SavedEdge nodes. The root node
 * shows the name given to the constructor and a variable icon. Other nodes take the debugger
 * property's name, falling back to the edge's own name, and get a field or property icon from
 * their element.
 */
using System;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.UI.RichText;
using JetBrains.Util;
using System.Linq;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictivePresenter : TreeModelBrowserPresenter
  {
    readonly object myRootNode;
    readonly string myName;

    readonly TextStyle myTextStyle;
    readonly TextStyle myLolightStyle;
    readonly TextStyle myHighlightTextStyle;
    readonly TextStyle myValueTextStyle;
    readonly TextStyle myErrorTextStyle;
    readonly TextStyle myTypeTextStyle;

    public PredictivePresenter(DebugPropertyPresenterColors colors, object rootNode, string name)
    {
      myName = name;
      myRootNode = rootNode;
      
      myTextStyle = TextStyle.FromForeColor(colors.TextColor);
      myLolightStyle = TextStyle.FromForeColor(colors.GrayColor);
      myHighlightTextStyle = new TextStyle(JetFontStyles.Bold, colors.TextColor);
      myValueTextStyle = TextStyle.FromForeColor(colors.ValueTextColor);
      myErrorTextStyle = TextStyle.FromForeColor(colors.ErrorColor);
      myTypeTextStyle = TextStyle.FromForeColor(colors.TypeColor);

      Present<SavedEdge>(Present);
    }

    void Present(SavedEdge value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      if (Equals(value, myRootNode))
      {
        item.RichText = new RichText(myName);
      }
      else
      {
        // The debugger's display name comes first; the edge's name is used only when that is null
        // or empty.
        var name = (value.Evaluation as IVSPredictiveEvaluation)?.Property.GetName();
        if (string.IsNullOrEmpty(name))
          name = value.GetName();
        if (string.IsNullOrEmpty(name))
        {
          var evaluation = value.Evaluation as IVSPredictiveEvaluation;
          if (evaluation != null)
          {
            var property = evaluation.Property;
            item.RichText = new RichText(property.GetName(), myTextStyle);
          }
          else
          {
            // No name and no VS evaluation: shown as "Unnamed" in the error colour.
            item.RichText = new RichText("Unnamed", myErrorTextStyle);
          }
        }
        else
        {
          item.RichText = new RichText(name, myTextStyle);
        }
      }

      item.RichText.Append(" = ", myTextStyle);
      if (value.IsPrimitiveValue)
      {
        item.RichText.Append(value.Value, myValueTextStyle);
      }
      else
      {
        string type;
        // A VSPredictiveEvaluation gives the C# presentable type name, resolved in its context;
        // other evaluations use their displayed value.
        if (value.Evaluation is VSPredictiveEvaluation vsPredictiveEvaluation)
        {
          using (var cookie = CompilationContextCookie.GetOrCreate(vsPredictiveEvaluation.GetResolveContext()))
            type = value.Type.GetPresentableName(CSharpLanguage.Instance);
        }
        else
        {
          type = value.Evaluation.Value;
          
          // Outer braces are stripped so they can be re-added in the low-light style: "{Foo}"
          // becomes "Foo}" and then "Foo".
          if (type[0] == '{')
            type = type.Substring(1, type.Length - 1);

          if (type.Last() == '}')
            type = type.Substring(0, type.Length - 1);
        }
        item.RichText.Append('{', myLolightStyle).Append(type, myTypeTextStyle).Append('}', myLolightStyle);
      }

      if (myRootNode.Equals(value))
      {
        item.Images.Add(PsiSymbolsThemedIcons.Variable.Id);
      }
      else
      {
        // Elements other than fields and properties get no icon.
        switch (value.GetElement())
        {
          case IField _:
            item.Images.Add(PsiSymbolsThemedIcons.Field.Id);
            break;
          case IProperty _:
            item.Images.Add(PsiSymbolsThemedIcons.Property.Id);
            break;
        }
      }
    }
  }
}
