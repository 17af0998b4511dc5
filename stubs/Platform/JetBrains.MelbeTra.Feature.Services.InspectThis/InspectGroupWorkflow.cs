// Stand-in for the product's entry of the inspect menu: its title, the action it stands for, its group and place, and
// what it runs.
using System;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  public class InspectGroupWorkflow
  {
    public InspectGroupWorkflow(string title, string actionId, InspectGroup group, Action execute, int order, IconId icon, string description)
    {
      Title = title;
      ActionId = actionId;
      Group = group;
      Execute = execute;
      Order = order;
      Icon = icon;
      Description = description;
    }

    public string Title { get; }

    public string ActionId { get; }

    public InspectGroup Group { get; }

    public Action Execute { get; }

    /// <summary>The entry's place among the others.</summary>
    public int Order { get; }

    public IconId Icon { get; }

    public string Description { get; }
  }
}
