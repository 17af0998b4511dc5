// Stand-in for the commercial code editor's own layers of adornments that others are ordered by.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments
{
  public static class AdornmentLayerDefinitions
  {
    public static AdornmentLayerDefinition Squiggle { get; } = new AdornmentLayerDefinition("Squiggle");
    public static AdornmentLayerDefinition TextForeground { get; } = new AdornmentLayerDefinition("TextForeground");
    public static AdornmentLayerDefinition Caret { get; } = new AdornmentLayerDefinition("Caret");
  }
}
