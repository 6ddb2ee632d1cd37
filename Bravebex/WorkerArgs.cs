/*
 * Bundles the map providers, area, zoom range and TileSleeper value passed to one worker.
 */
using GMap.NET.MapProviders;
using GMap.NET;

namespace Bravebex
{
    class WorkerArgs
    {
        public GMapProvider[] Providers;
        public int TileSleeper;
        public RectLatLng Area;
        public int MinZoom;
        public int MaxZoom;
    }
}
