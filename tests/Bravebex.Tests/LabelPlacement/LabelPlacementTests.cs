/*
 * Tests the label placement library. Features become an Instance, a SearchThread of the chosen
 * method runs over it, and the tests check the Solution's labels. Other tests build a Solution or
 * LabelPos objects directly to check neighbour lists, cached overlap counts and areas, distances,
 * recounting after an offset change, and local optimisation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LabelPlacement;
using Xunit;

namespace Bravebex.Tests.LabelPlacement
{
    public class LabelPlacementTests
    {
        /// <summary>
        /// Any name other than the three listed gives HirschLabeling.
        /// </summary>
        private static SearchThread Method(string name, Instance instance)
        {
            switch (name)
            {
                case "Fix": return new FixedPlacement(instance);
                case "Random": return new RandomPlacement(instance);
                case "Force": return new ForceDirectedLabeling(instance);
                default: return new HirschLabeling(instance);
            }
        }

        /// <summary>
        /// This recounts independently of the cached NumberOfOverlaps: it counts neighbours that
        /// are not unplacable and whose boxes intersect the label.
        /// </summary>
        private static int CountOverlaps(LabelPos label)
        {
            return label.Neighbours.Count(n => !n.Unplacable && label.DoesIntersect(n));
        }

        private static LabelPos Label(float x, float y, float w, float h, bool fixedLocation = false)
        {
            return new LabelPos(new PointFeature(x, y, w, h, "L") { FixedLocation = fixedLocation }, 0);
        }

        [Fact]
        public void TestProgram_PrintsFourCentresAndTheStatus()
        {
            // Console output is captured and restored in finally, so a throwing Main does not
            // leave later tests writing into this writer.
            TextWriter old = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { Test.Main(); }
            finally { Console.SetOut(old); }

            // Trim removes only the trailing newline of the whole text; the lines are counted
            // after splitting on '\n'.
            string[] lines = output.ToString().Trim().Split('\n');
            // The test expects four lines of centres followed by a status line that starts with
            // "random (8pos): ".
            Assert.Equal(5, lines.Length);
            Assert.StartsWith("random (8pos): ", lines[4]);
        }

        [Theory]
        [InlineData("Fix")]
        [InlineData("Random")]
        [InlineData("Force")]
        [InlineData("Hirsch")]
        public void EachMethod_PlacesLabels_WithRightOverlapCounts(string method)
        {
            // A, B and C lie within 10 px of each other with 40×10 labels, so they can collide. D
            // and E are far from everything, so they must end up without overlaps whatever
            // position they take.
            var features = new List<PointFeature>
            {
                new PointFeature(100, 100, 40, 10, "A"), new PointFeature(110, 100, 40, 10, "B"),
                new PointFeature(104, 104, 40, 10, "C"), new PointFeature(500, 500, 40, 10, "D"),
                new PointFeature(1000, 100, 40, 10, "E"),
            };
            SearchThread searcher = Method(method, new Instance(features, "test"));

            // Every method must return false from an Initial run on this instance.
            Assert.False(searcher.Run(SearchThread.SEARCH_MODE.Initial));

            LabelPos[] labels = searcher.Solution.Labels;
            Assert.Equal(0, labels[3].NumberOfOverlaps);
            Assert.Equal(0, labels[4].NumberOfOverlaps);
            Assert.All(labels, l => Assert.Equal(CountOverlaps(l), l.NumberOfOverlaps));
            // Each label's offsets must stay within [0, Width] horizontally and [0, Height]
            // vertically.
            Assert.All(labels, l => Assert.True(l.OffsetHorizontal >= 0 && l.OffsetHorizontal <= l.Width && l.OffsetVertical >= 0 && l.OffsetVertical <= l.Height));
        }

        [Theory]
        [InlineData("Force")]
        [InlineData("Hirsch")]
        public void SearchingMethods_SeparateCloseLabels(string method)
        {
            // Three labels share one point and D is only 30 px right and 5 px down, within reach
            // of a 40×10 label. The searching methods must still reach zero overlaps for all four.
            var features = new List<PointFeature>
            {
                new PointFeature(100, 100, 40, 10, "A"), new PointFeature(100, 100, 40, 10, "B"),
                new PointFeature(100, 100, 40, 10, "C"), new PointFeature(130, 105, 40, 10, "D"),
            };
            SearchThread searcher = Method(method, new Instance(features, "test"));

            searcher.Run(SearchThread.SEARCH_MODE.Initial);

            Assert.All(searcher.Solution.Labels, l => Assert.Equal(0, l.NumberOfOverlaps));
        }

        [Fact]
        public void PreferredPosition_IsWhereFixedPlacementPutsTheLabels()
        {
            // PREFERRED_POSITION is a static field read here by FixedPlacement. It is saved and
            // restored in finally so other tests see the default.
            LabelPos.POSITION old = ForceDirectedLabeling.PREFERRED_POSITION;
            ForceDirectedLabeling.PREFERRED_POSITION = LabelPos.POSITION.TOPLEFT;
            try
            {
                var searcher = new FixedPlacement(new Instance(new List<PointFeature> { new PointFeature(100, 100, 40, 10, "A") }, "test"));
                searcher.Run(SearchThread.SEARCH_MODE.NORMAL);
                Assert.True(searcher.Solution.Labels[0].IsTopLeft);
            }
            finally
            {
                ForceDirectedLabeling.PREFERRED_POSITION = old;
            }
        }

        [Fact]
        public void Neighbours_AreLabelsThatCanMeet_ButNotThePartnerNorForFixedPoints()
        {
            var label = new PointFeature(100, 100, 40, 10, "label");
            // The icon is fixed and partnered with the label. Near starts at x 170, within reach
            // of the label's 60 to 140 span. Far's span of 141 to 221 leaves a 1 px gap, so no
            // position of the two can meet.
            var icon = new PointFeature(150, 100, 20, 20, "icon") { FixedLocation = true, PartnerPointFeature = label };
            label.PartnerPointFeature = icon;
            var near = new PointFeature(170, 115, 40, 10, "near");
            var far = new PointFeature(181, 100, 40, 10, "far");

            var solution = new Solution(new Instance(new List<PointFeature> { label, icon, near, far }, "test"), false);

            LabelPos[] labels = solution.Labels;
            // The label's list holds only near: the partner icon is left out, and far can never
            // meet it.
            Assert.Equal(new[] { "near" }, labels[0].Neighbours.Select(n => n.Node.Text));
            // The fixed icon gets no neighbours of its own, yet it still appears in near's list.
            Assert.Empty(labels[1].Neighbours);
            Assert.Contains(labels[1], labels[2].Neighbours);
        }

        [Fact]
        public void OverlapCounts_LeaveOutUnplacableLabels_AndFixedOnesForLabelOverlaps()
        {
            var a = new PointFeature(100, 100, 40, 10, "A");
            var b = new PointFeature(100, 100, 40, 10, "B");
            var icon = new PointFeature(100, 100, 10, 10, "icon") { FixedLocation = true };
            var solution = new Solution(new Instance(new List<PointFeature> { a, b, icon }, "test"), false);
            LabelPos[] labels = solution.Labels;

            // A overlaps b and the icon, but only b counts as a label overlap because the icon is
            // fixed. Of the 450 area, 400 is b's whole 40×10 box, since both share point and size;
            // the rest comes from the icon.
            Assert.Equal(2, labels[0].NumberOfOverlaps);
            Assert.Equal(1, labels[0].NumberOfLabelOverlaps);
            Assert.Equal(450, labels[0].TotalOverlapArea);

            // Once b is unplacable, a recount leaves only the icon overlap, and b itself no longer
            // counts as overlapping.
            labels[1].Unplacable = true;
            labels[0].ResetNumberOfOverlaps(false);
            Assert.Equal(1, labels[0].NumberOfOverlaps);
            Assert.Equal(0, labels[0].NumberOfLabelOverlaps);
            Assert.False(labels[1].IsOverlapping);
            Assert.Equal(2, solution.CountUnlabeledCities);
        }

        [Fact]
        public void Distance_OfDiagonalLabels_IsMeasuredBetweenTheirNearestCorners()
        {
            // The labels are 40×10 at BOTTOMRIGHT. Lower right starts 50 px right and 20 px below
            // a, so the gaps are 10 px on each axis. The expected distance is √(10² + 10²) = √200
            // ≈ 14.142 from either side.
            LabelPos a = Label(100, 100, 40, 10), lowerRight = Label(150, 120, 40, 10), upperRight = Label(150, 80, 40, 10);
            foreach (LabelPos label in new[] { a, lowerRight, upperRight })
                label.MoveTo(LabelPos.POSITION.BOTTOMRIGHT);

            // Each pair is 10 px apart on both axes.
            Assert.All(new[] { a.GetDistance(lowerRight), lowerRight.GetDistance(a), a.GetDistance(upperRight), upperRight.GetDistance(a) },
                d => Assert.Equal(Math.Sqrt(200), d, 3));
        }

        [Fact]
        public void SettingAnOffset_CountsTheOverlapsAnew()
        {
            LabelPos a = Label(100, 100, 40, 10), b = Label(100, 100, 40, 10);
            // AddNeighbour updates the count at once: the two identical boxes give 1.
            a.AddNeighbour(b);
            Assert.Equal(1, a.NumberOfOverlaps);

            // Setting the offset directly moves the box 100 px, beyond the label's width, and this
            // setter triggers the recount.
            a.OffsetHorizontal = 100;

            Assert.Equal(0, a.NumberOfOverlaps);
        }

        [Fact]
        public void LocalOptimization_MovesTheLabelToTheMiddleOfTheLongestFreeRunRoundItsPoint()
        {
            // Fixed boxes left of the point, above it up to x 70.5 and below it up to x 90.5: free are
            // the offsets from (9, 0) below the point over (0, 0) up to (29, 10) above it.
            LabelPos label = Label(100, 100, 40, 10);
            label.AddNeighbour(Label(0, 90, 70.5f, 10, true));
            label.AddNeighbour(Label(0, 100, 90.5f, 10, true));

            // The free run goes from (9, 0) to (0, 0), is 9 long, then up to (0, 10), 10 more,
            // then to (29, 10), 29 more: 48 in all. Its middle lies 24 along: 9 + 10 + 5, that is
            // (5, 10).
            label.DoLocalOptimization();

            Assert.Equal((5f, 10f), (label.OffsetHorizontal, label.OffsetVertical));
        }
    }
}
