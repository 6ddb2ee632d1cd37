/*
 * Combines a base map and one chosen overlay set into a single lazily created GMap.NET provider.
 * SetOverlay rebuilds the inherited provider list: the base map goes first, then one or two
 * overlay providers picked by the MapOverlay value. It then calls Init, which recomputes the
 * combined Name and Id. Clear instead resets the list to just the hill-shade WMS layer.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;

namespace Bravebex.MapProvider
{
    // Provides the Overlay Maps for HillShade
    public class HillShadeOverlayProvider : MultipleOverlayProvider
    {
        private static HillShadeOverlayProvider instance;

        /// <summary>
        /// The new modifier hides the base Instance, so callers get this subclass; on first access
        /// the base constructor runs Init on an empty list.
        /// </summary>
        public static new HillShadeOverlayProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HillShadeOverlayProvider();
                }
                return instance;
            }
        }
        protected HillShadeOverlayProvider()
        {
        }

        public override Guid Id
        {
            get
            {
                // Returns this fixed GUID only while the inherited id is empty; because Init
                // always sets id, the value derived there is normally returned.
                if (id == System.Guid.Empty)
                {
                    id = new Guid("034D2664-DE52-4960-955A-65A320EB9181");
                }
                return id;
            }
        }

        public override void Clear()
        {
            // base.Clear empties the list and runs Init, then AddOverlay appends the WMS layer and
            // runs Init again, so that layer ends up first and supplies Projection.
            base.Clear();
            AddOverlay(HillShadeWMSProvider.Instance);
        }
        public void SetOverlay(GMapProvider baseMapProvider, Dialogs.MapOverlay mapOverlay)
        {
            // The base map must be added first because Projection is read from Overlays[0]; the
            // order of additions also fixes the combined name and id.
            overlays.Clear();
            overlays.Add(baseMapProvider);
            switch (mapOverlay)
            {
                case Dialogs.MapOverlay.Schatten:
                    overlays.Add(HillShadowProvider.Instance);
                    break;
                case Dialogs.MapOverlay.Höhenlinien:
                    overlays.Add(ContourLineProvider.Instance);
                    break;
                case Dialogs.MapOverlay.SwissTopoWanderwege:
                    overlays.Add(SwissTopoWanderwegeProvider.Instance);
                    break;
                case Dialogs.MapOverlay.VelolandSchweiz:
                    overlays.Add(VelolandSchweizProvider.Instance);
                    break;
                case Dialogs.MapOverlay.VeloUndWanderwegeSchweiz:
                    // This case adds two providers after the base map, giving three entries in
                    // total.
                    overlays.Add(VelolandSchweizProvider.Instance);
                    overlays.Add(SwissTopoWanderwegeProvider.Instance);
                    break;
                case Dialogs.MapOverlay.SwissTopoLFP1:
                    overlays.Add(SwissTopoLFP1Provider.Instance);
                    break;
                case Dialogs.MapOverlay.SwissTopoLFP2:
                    overlays.Add(SwissTopoLFP2Provider.Instance);
                    break;
                case Dialogs.MapOverlay.Wildruhezonen:
                    overlays.Add(SwissTopoWildrugezonenProvider.Instance);
                    break;
                case Dialogs.MapOverlay.MozCoverage:
                    overlays.Add(MozCoverageProvider.Instance);
                    break;
                // Any other value leaves only the base map in the list.
                default:
                    break;
            }
            // The list was edited directly above, so Init has to run here to bring Name and Id in
            // line with the new overlays.
            Init();
        }

    }
}
