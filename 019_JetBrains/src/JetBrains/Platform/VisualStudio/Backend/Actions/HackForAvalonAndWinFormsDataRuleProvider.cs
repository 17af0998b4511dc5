/*
 * Supplies data rules for rd-driven actions. For a HackForAvalonAndWinFormsDataConstant it returns
 * the rules from FindActiveDataRules plus one extra rule that binds
 * ApplicationDataConstants.CurrentSelectionContext to the CurrentSelectionContext instance. Any
 * other constant gets an empty sequence.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Rider.Model;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class HackForAvalonAndWinFormsDataRuleProvider : IRdDataRuleProvider
  {
    [NotNull]
    readonly FindDataRules myFindDataRules;
    
    public HackForAvalonAndWinFormsDataRuleProvider([NotNull] FindDataRules findDataRules)
    {
      myFindDataRules = findDataRules;
    }
    
    public IEnumerable<IDataRule> GetDataRules(RdDataConstant constant)
    {
      // The extra rule comes after the found rules, and its value is a fixed instance rather than
      // something read from the data context.
      if (constant is HackForAvalonAndWinFormsDataConstant)
        return myFindDataRules.FindActiveDataRules()
          .Concat(new DataRule<CurrentSelectionContext>("HackForCurrentSelectionContext", ApplicationDataConstants.CurrentSelectionContext, CurrentSelectionContext.Instance));
      
      // Any other constant, including null, gets an empty sequence, never null.
      return EmptyList<IDataRule>.Enumerable;
    }
  }
}
