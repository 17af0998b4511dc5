/*
 * Exposes the static MultiCoreFibersPool.Strategy setting as a string property for an options
 * page. The constructor seeds the property from the current strategy. It then subscribes for the
 * lifetime, so each later edit is converted back to the enum and written straight to
 * MultiCoreFibersPool.Strategy. One shared EnumValueConverter does all enum and string
 * translation, so the shown value, the choice list and the search keywords use the same text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Internal.MelbeTra.Options.Swea;
using JetBrains.UI.RichText;
using JetBrains.UI.Wpf.Converters;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.MelbeTra.Options
{ 
  public class MultiCoreFibersPoolStrategyOptionsViewModel : AAutomation, IMultiCoreFibersPoolStrategyOptionsViewModel
  {
    public MultiCoreFibersPoolStrategyOptionsViewModel(Lifetime lifetime, string caption)
    {
      Caption = caption;
      MultiCoreFiberStrategyProperty = new Property<string>(lifetime, "MultiCoreFiberStrategyProperty");
      MultiCoreFiberStrategyProperty.Value = ourConverter.Convert(MultiCoreFibersPool.Strategy, typeof(MultiCoreFiberStrategy), null, CultureInfo.InvariantCulture).ToString();
      MultiCoreFiberStrategyProperty.Change.Advise_HasNew(lifetime, args => {
        // Edits take effect at once; there is no separate apply step.
        MultiCoreFibersPool.Strategy = (MultiCoreFiberStrategy)ourConverter.ConvertBack(args.New, typeof(MultiCoreFiberStrategy), null, CultureInfo.InvariantCulture);
      }); 
    }

    public RichText Caption { get; private set; }
    public IProperty<string> MultiCoreFiberStrategyProperty { get; private set; }
    /// <summary>
    /// Rebuilt on each access; it lists three strategies in a fixed order, as display strings.
    /// </summary>
    public IEnumerable<string> AllEnumValues => new[] { MultiCoreFiberStrategy.All, MultiCoreFiberStrategy.AllExceptFirst, MultiCoreFiberStrategy.NoAsyncPipeline }.Select(x=>ourConverter.Convert(x, typeof(MultiCoreFiberStrategy), null, CultureInfo.InvariantCulture).ToString()).ToList();


    public IEnumerable<OptionsPageKeyword> GetKeywords()
    {
      var result = new List<OptionsPageKeyword>();

      var captionKeyword = new OptionsPageKeyword(Caption.ToString(false));
      result.Add(captionKeyword);
      // Each strategy display string is added as a hidden keyword linked to the caption keyword.
      AllEnumValues.Select(x => new HiddenOptionsPageKeyword(x, captionKeyword)).ForEach(result.Add);
      return result;
    }

    private static readonly EnumValueConverter ourConverter = new EnumValueConverter(typeof(MultiCoreFiberStrategy));
  }
}
