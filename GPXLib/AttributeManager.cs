using System.Collections.Generic;
using System.Linq;

namespace ch.taldevik.GPXLib
{
    /// <summary>
    /// Textdarstellung der Cache-Attribute: positive Nummern sind vorhandene, negative ausgeschlossene Attribute.
    /// </summary>
    public static class AttributeManager
    {
        public static string AsString(IEnumerable<int> attributes)
        {
            return string.Join(", ", attributes.Select(a => a > 0 ? "Attribut " + a : "nicht Attribut " + -a));
        }
    }
}
