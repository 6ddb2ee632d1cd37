/*
 * Builds four features at the origin, each sized by measuring its text in the default font, and
 * runs them through RandomPlacement in normal mode. It then prints each label's centre and the
 * searcher's status.
 */
using System.Collections.Generic;

namespace LabelPlacement
{
    public class Test
    {
        public static void Main()
        {
            IList<PointFeature> pFeatures = new List<PointFeature>();
            pFeatures.Add(new PointFeature(0, 0, "Hallo1"));
            pFeatures.Add(new PointFeature(0, 0, "Hallo2"));
            pFeatures.Add(new PointFeature(0, 0, "Hallo3"));
            pFeatures.Add(new PointFeature(0, 0, "Hallo4"));
            Instance instance = new Instance(pFeatures,"Test");
            SearchThread searcher = new RandomPlacement(instance);
            searcher.Run(SearchThread.SEARCH_MODE.NORMAL);
            foreach (LabelPos l in searcher.Solution.Labels)
            {
                System.Console.WriteLine(l.Center);
            }
            System.Console.WriteLine(searcher.StatusString);
        }
    }
}
