// Stand-in for the platform's registration of a highlighter's attributes by its id: its group, layer, effect and colour.
using System;

namespace JetBrains.TextControl.DocumentMarkup
{
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RegisterHighlighterAttribute : Attribute
  {
    public RegisterHighlighterAttribute(string attributeId)
    {
      AttributeId = attributeId;
    }

    public string AttributeId { get; }

    public string GroupId { get; set; }

    public int Layer { get; set; }

    public EffectType EffectType { get; set; }

    public string ForegroundColor { get; set; }

    /// <summary>The id of the attributes that this one takes what it doesn't set from.</summary>
    public string FallbackAttributeId { get; set; }

    /// <summary>Whether Visual Studio gets a classification of its own for the highlighter.</summary>
    public JetBrains.TextControl.DocumentMarkup.VisualStudio.VsGenerateDefinition VsGenerateClassificationDefinition { get; set; }

    public System.Drawing.FontStyle FontStyle { get; set; }

    /// <summary>The foreground in a dark theme; null to keep ForegroundColor.</summary>
    public string DarkForegroundColor { get; set; }

    public string BackgroundColor { get; set; }

    /// <summary>The background in a dark theme; null to keep BackgroundColor.</summary>
    public string DarkBackgroundColor { get; set; }

    /// <summary>The kind of mark shown in the gutter beside the highlighter's lines; null for none.</summary>
    public Type GutterMarkType { get; set; }
  }
}
