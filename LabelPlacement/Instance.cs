using System;
using System.Collections.Generic;
using System.Linq;

namespace LabelPlacement
{
    /// <summary>
    /// Die Punkte, deren Labels platziert werden sollen; Label i gehört zu Nodes[i].
    /// </summary>
    public class Instance
    {
        private readonly PointFeature[] nodes;
        private readonly string name;

        /// <summary>
        /// Fester Startwert, damit dieselbe Karte immer dieselben Labels ergibt.
        /// </summary>
        public readonly Random random = new Random(0);

        public Instance(IList<PointFeature> features, string name)
        {
            this.nodes = features.ToArray();
            this.name = name;
        }

        public PointFeature[] Nodes
        {
            get { return nodes; }
        }

        public int Size
        {
            get { return nodes.Length; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
