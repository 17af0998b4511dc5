/*
 * Builds two change-signature models, one with an unchanged signature and one that adds a
 * parameter, after starting a shell whose only component is a UI application. It creates the
 * in-place view for each model by reflection, then compares the two views' sizes and checks that
 * the longer one draws green pixels. A signature is a flat item list: the leaves come first, and
 * the last item lists their indexes as its children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Icons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The in-place change signature view that the view registry makes for the model of a signature's change.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class ChangeSignatureViewTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>
    /// The third argument is true exactly when the state is not Normal; a leaf has no children.
    /// </summary>
    private static ChangeSignatureItem Leaf(string text, ChangeSignatureState state = ChangeSignatureState.Normal) =>
      new ChangeSignatureItem(text, state, state != ChangeSignatureState.Normal, false, new List<int>());

    /// <summary>A signature's items: its leaves, then the whole signature made of them.</summary>
    private static List<ChangeSignatureItem> Signature(params ChangeSignatureItem[] leaves)
    {
      var items = new List<ChangeSignatureItem>(leaves);
      var children = new List<int>();
      for (var i = 0; i < leaves.Length; i++) children.Add(i);
      // The children are the leaf indexes 0 to n-1, so for three leaves the whole-signature item
      // is index 3 with children 0, 1 and 2.
      items.Add(new ChangeSignatureItem(null, ChangeSignatureState.Normal, false, true, children));
      return items;
    }

    /// <summary>
    /// The view type is looked up by name in the assembly of SizedControl and created through its
    /// constructor, public or not, with an icon manager and the model.
    /// </summary>
    private static Control View(ApplyChangeSignatureModel model) =>
      (Control) Activator.CreateInstance(typeof(CommonUI.CommonControls.SizedControl).Assembly.GetType(
          "JetBrains.PsiFeatures.UIInteractive.Refactorings.Inplace.ChangeSignature.InplaceChangeSignaturePageView", true),
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null,
        new object[] {new ThemedIconManager(), model}, null);

    [Test]
    public void ViewOfTheChangeIsAsWideAsTheLongerSignatureAndDrawsBoth()
    {
      using (var lifetime = new LifetimeDefinition())
      {
        Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(new UIApplication()));
        var old = Signature(Leaf("void Draw("), Leaf("int x"), Leaf(")"));
        var added = Signature(Leaf("void Draw("), Leaf("int x"), Leaf(", "), Leaf("bool fill", ChangeSignatureState.Added), Leaf(")"));
        var same = new ApplyChangeSignatureModel(old, Signature(Leaf("void Draw("), Leaf("int x"), Leaf(")")), new List<ChangeSignatureArrows>());
        var longer = new ApplyChangeSignatureModel(old, added, new List<ChangeSignatureArrows> {new ChangeSignatureArrows(1, 1)});

        using (var sameView = View(same))
        using (var longerView = View(longer))
        {
          // The added ", " and "bool fill" make the new signature longer, so its view is wider;
          // both views have the same height, and it is above zero.
          Assert.That(longerView.Width, Is.GreaterThan(sameView.Width));
          Assert.That(longerView.Height, Is.EqualTo(sameView.Height).And.GreaterThan(0));

          using (var bitmap = new Bitmap(longerView.Width, longerView.Height))
          {
            longerView.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            var green = 0;
            for (var x = 0; x < bitmap.Width; x++)
              for (var y = 0; y < bitmap.Height; y++)
              {
                var pixel = bitmap.GetPixel(x, y);
                // A pixel counts as green when G is over 100 and both R and B are under 80.
                if (pixel.G > 100 && pixel.R < 80 && pixel.B < 80) green++;
              }
            Assert.That(green, Is.GreaterThan(0), "the added parameter is drawn in green");
          }
        }
      }
    }
  }
}
