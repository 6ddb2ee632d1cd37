/*
 * Fetches map tiles for a rectangle and zoom on a BackgroundWorker through GMaps.Instance, whose
 * cache keeps fetched images, without drawing anything. Start records the parameters and launches
 * the worker unless it is already running. Worker_DoWork lists the tiles, optionally shuffles
 * them, fetches each tile for every overlay of the provider with a limited number of retries, and
 * reports how many tiles succeeded. Stop only requests cancellation, which the loop sees before
 * the next tile.
 */
using GMap.NET;
using GMap.NET.Internals;
using GMap.NET.MapProviders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Bravebex
{
    public class TilePrefetcher
    {
        /// <summary>
        /// Static and shared by all instances; it only numbers worker thread names and is
        /// incremented under a lock on the type.
        /// </summary>
        public static int count;
        /// <summary>
        /// Tile list of the current run; it is cleared when the worker completes.
        /// </summary>
        protected List<GPoint> list;
        protected int zoom;
        protected GMapProvider provider;
        protected int sleep;
        protected RectLatLng area;
        protected GSize maxOfTiles;
        protected int retry;
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// When true, tiles are fetched in random order.
        /// </summary>
        public bool Shuffle = true;
        public TilePrefetcher()
        {
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        /// <summary>
        /// While the worker is busy the call is ignored and the parameters are kept. sleep is the
        /// pause in milliseconds after each tile, and retry is the number of extra attempts per
        /// failed tile.
        /// </summary>
        public void Start(RectLatLng area, int zoom, GMapProvider provider, int sleep, int retry)
        {
            if (!worker.IsBusy)
            {
                this.area = area;
                this.zoom = zoom;
                this.provider = provider;
                this.sleep = sleep;
                this.retry = retry;
                worker.RunWorkerAsync();
            }
        }

        public void Stop()
        {
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }
        }

        /// <summary>
        /// Runs after DoWork ends, whether it finished or was cancelled.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            list.Clear();
            worker.Dispose();
        }

        /// <summary>
        /// Every overlay must return an image. The first null makes the whole tile fail, so a retry
        /// fetches its other overlays again. Images are disposed at once and not kept.
        /// </summary>
        private bool CacheTiles(int zoom, GPoint p)
        {
            foreach (GMapProvider mapType in provider.Overlays)
            {
                Exception ex;
                PureImage img;
                if (mapType.InvertedAxisY)
                {
                    // For providers with an inverted Y axis the row is flipped against the highest
                    // tile index, so row 0 becomes maxOfTiles.Height.
                    img = GMaps.Instance.GetImageFrom(mapType, new GPoint(p.X, maxOfTiles.Height - p.Y), zoom, out ex);
                }
                else
                {
                    img = GMaps.Instance.GetImageFrom(mapType, p, zoom, out ex);
                }

                if (img != null)
                {
                    img.Dispose();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            lock (typeof(TilePrefetcher))
            {
                count++;
                Thread.CurrentThread.Name = "TilePrefetcher: " + count;
            }

            // current area
            list = provider.Projection.GetAreaTileList(area, zoom, 1);
            maxOfTiles = provider.Projection.GetTileMatrixMaxXY(zoom);

            int all = 0;
            int retryCount = 0;

            if (Shuffle)
            {
                list.Shuffle();
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (worker.CancellationPending)
                {
                    break;
                }

                GPoint p = list[i];

                if (CacheTiles(zoom, p))
                {
                    all++;
                    retryCount = 0;
                }
                else
                {
                    // With retry = 2, a failing tile is tried three times in all, each retry after
                    // a 1111 ms wait, and then skipped. A success resets the counter.
                    if (++retryCount <= retry)
                    {
                        i--; // retry the same tile
                        Thread.Sleep(1111);
                        continue;
                    }
                    else
                    {
                        retryCount = 0;
                    }
                }

                // The configured pause follows only a success or a skipped tile; retries use the
                // fixed wait instead.
                if (sleep > 0)
                {
                    Thread.Sleep(sleep);
                }
            }
            // The result counts only tiles fetched for all overlays; skipped tiles and those left
            // by cancellation are not counted.
            e.Result = all;
        }
    }
}
