/*
 * Records a highlight for one tree view node and applies it to render parameters. UpdateParams
 * overrides the effect only when it is not None, and the foreground only when the color is not
 * Empty. Invalidate clears IsValid for good.
 */
using System.Drawing;
using JetBrains.UI;
using JetBrains.UI.RichText;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  internal class TreeModelViewHighlighter : ITreeModelViewHighlighter
  {
    private readonly TreeModelViewNode myViewNode;
    private readonly Color myForegroundColor;
    private readonly TextStyle.EffectStyle myEffect;
    private readonly Color myEffectColor;
    /// <summary>
    /// Starts true, and only Invalidate changes it.
    /// </summary>
    private bool myIsValid;

    public TreeModelViewHighlighter(TreeModelViewNode viewNode, Color foregroundColor, TextStyle.EffectStyle effect,
      Color effectColor)
    {
      myViewNode = viewNode;
      myForegroundColor = foregroundColor;
      myEffect = effect;
      myEffectColor = effectColor;

      myIsValid = true;
    }

    public TreeModelViewNode ViewNode
    {
      get { return myViewNode; }
    }

    public TextStyle.EffectStyle Effect
    {
      get { return myEffect; }
    }

    public Color EffectColor
    {
      get { return myEffectColor; }
    }

    public bool IsValid
    {
      get { return myIsValid; }
    }

    public void Invalidate()
    {
      myIsValid = false;
    }

    /// <summary>
    /// Settings left at None or Color.Empty keep whatever renderParams already had.
    /// </summary>
    public void UpdateParams(RenderParams renderParams)
    {
      if (myEffect != TextStyle.EffectStyle.None)
      {
        renderParams.Effect = myEffect;
        renderParams.EffectColor = myEffectColor;
      }

      if (myForegroundColor != Color.Empty)
      {
        renderParams.OverrideForegroundColor = myForegroundColor;
      }
    }
  }
}
