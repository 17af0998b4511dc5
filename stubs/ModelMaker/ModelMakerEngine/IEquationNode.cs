// Stand-in for the host program's equation node (a variable with a formula, an input or a placeholder).
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public interface IEquationNode : INode
    {
        string EquationOBXInternal { get; }
        string EquationLocal { get; set; }
        string Comment { get; set; }
        Unit Units { get; set; }
        bool HasUnits { get; }
        bool IsInput { get; }
        bool IsPlaceholder { get; }
        bool IsConstant { get; set; }
        bool IsBalance { get; }
        bool IsReportLineItem { get; }
        bool IsSumOfAbove { get; }
        bool IsBuiltInTimeNode { get; }
        bool HasDimensions { get; }
        List<MMDimension> Dimensions { get; }
        INodeMeaning StandardDescription { get; }
        void AddMultipleInputValues(MMElements elements, string[] values);
        void AddMultipleInputValue(MMElements elements, string value);
    }
}
