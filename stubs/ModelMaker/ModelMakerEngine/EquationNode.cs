// Stand-in for the host program's variable node: holds what the assistant writes into it.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public class EquationNode : IEquationNode
    {
        public string Name { get; set; }
        public IGroupNode Group { get; private set; }
        public string EquationLocal { get; set; }
        public string EquationOBXInternal => EquationLocal;
        public string Comment { get; set; }
        public Unit Units { get; set; }
        public bool HasUnits => Units != null;
        public bool IsInput { get; set; }
        public bool IsPlaceholder { get; set; }
        public bool IsConstant { get; set; }
        public virtual bool IsBalance => false;
        public bool IsReportLineItem { get; set; }
        public bool IsSumOfAbove { get; set; }
        public bool IsBuiltInTimeNode { get; set; }
        public bool HasDimensions => Dimensions.Count > 0;
        public List<MMDimension> Dimensions { get; } = new List<MMDimension>();
        public INodeMeaning StandardDescription { get; set; }
        public List<string> InputValues { get; } = new List<string>();

        public void MoveToGroup(IGroupNode group)
        {
            Group?.Children.Remove(this);
            Group = group;
            group?.Children.Add(this);
        }

        public void AddMultipleInputValues(MMElements elements, string[] values)
        {
            InputValues.AddRange(values);
        }

        public void AddMultipleInputValue(MMElements elements, string value)
        {
            InputValues.Add(value);
        }
    }
}
