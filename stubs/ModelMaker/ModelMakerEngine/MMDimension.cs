// Stand-in for the host program's dimension of a node (a list of named elements).
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public class MMDimension
    {
        public List<string> Elements { get; } = new List<string>();
    }
}
