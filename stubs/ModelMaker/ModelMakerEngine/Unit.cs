// Stand-in for the host program's units of a node, e.g. "%" or "US dollars".
namespace ModelMakerEngine
{
    public class Unit
    {
        public Unit(string name)
        {
            Name = name.Trim();
        }

        public string Name { get; }

        public bool IsPercent => Name == "%";
    }
}
