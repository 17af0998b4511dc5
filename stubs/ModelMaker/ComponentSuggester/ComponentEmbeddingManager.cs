// Stand-in for the host program's library of component models ranked by similarity: no library is scanned here.
using System.Collections.Generic;

namespace ComponentSuggester
{
    public static class ComponentEmbeddingManager
    {
        public static bool ComponentsScanned { get; set; }

        public static List<string> FindNearestComponents(string description, double minSimilarity, int count)
        {
            return new List<string>();
        }
    }
}
