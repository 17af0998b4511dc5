// Stand-in for the host program's selection of elements of a dimension.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public class MMElements : List<string>
    {
        public MMElements(MMDimension dimension)
        {
            Dimension = dimension;
        }

        public MMDimension Dimension { get; }
    }
}
