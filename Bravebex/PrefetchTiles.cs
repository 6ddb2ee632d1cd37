/*
 * Downloads map tiles for an area and zoom range on a BackgroundWorker so that GMap.NET stores
 * them in its cache. Start packs the arguments and runs the worker unless it is busy; Stop only
 * requests cancellation, which the loops check before each zoom, provider and tile. The worker
 * first counts all tiles to set the total in the static ProgressObject, then fetches the tiles and
 * updates ProgressObject after each one. CacheOnIdleRead is switched off while the worker runs and
 * back on when it completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using GMap.NET;
using GMap.NET.MapProviders;

namespace Bravebex;

public class PrefetchTiles
{
    protected BackgroundWorker worker = new BackgroundWorker();

    public PrefetchTiles()
    {
        worker.WorkerReportsProgress = true;
        worker.WorkerSupportsCancellation = true;
        worker.ProgressChanged += worker_ProgressChanged;
        worker.DoWork += worker_DoWork;
        worker.RunWorkerCompleted += worker_RunWorkerCompleted;
    }

    public void Start(RectLatLng area, int minZoom, int maxZoom, GMapProvider[] providers, int sleep)
    {
        if (!(worker.IsBusy))
        {
            WorkerArgs args = new WorkerArgs();
            args.MinZoom = minZoom;
            args.MaxZoom = maxZoom;
            args.Area = area;
            args.Providers = providers;
            args.TileSleeper = sleep;
            // Switched back on in worker_RunWorkerCompleted, which BackgroundWorker raises after
            // normal completion, cancellation or an error.
            GMaps.Instance.CacheOnIdleRead = false;
            worker.RunWorkerAsync(args);
        }
    }

    public void Stop()
    {
        if (worker.IsBusy)
        {
            worker.CancelAsync();
        }
    }

    private void worker_DoWork(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker backgroundWorker = sender as BackgroundWorker;
        WorkerArgs args = (WorkerArgs)e.Argument;
        List<GPoint> allTiles = new List<GPoint>();
        ProgressObject.Reset();
        for (int z = args.MinZoom; z <= args.MaxZoom; z++)
        {
            foreach (GMapProvider provider in args.Providers)
            {
                // This separate counting pass fixes the total before any download, so the
                // percentage and the time estimate have a stable base.
                ProgressObject.TotalTiles += (ulong)provider.Projection.GetAreaTileList(args.Area, z, 0).Count;
            }
        }
        ProgressObject.StartTimer();
        for (int z = args.MinZoom; z <= args.MaxZoom; z++)
        {
            if (backgroundWorker.CancellationPending)
            {
                break;
            }
            foreach (GMapProvider provider in args.Providers)
            {
                if (backgroundWorker.CancellationPending)
                {
                    break;
                }
                if (allTiles != null)
                {
                    allTiles.Clear();
                    allTiles = null;
                }
                allTiles = provider.Projection.GetAreaTileList(args.Area, z, 0);
                // Tiles are fetched in a random order for each provider and zoom level.
                Shuffle(allTiles);
                int all = allTiles.Count;
                int errors = 0;
                for (int i = 0; i < all; i++)
                {
                    if (backgroundWorker.CancellationPending)
                    {
                        break;
                    }
                    // A failed tile is retried once after 1111 ms by stepping i back. A second
                    // failure in a row resets errors and moves on, still counting the tile as
                    // completed.
                    if (CacheTiles(z, allTiles[i], provider))
                    {
                        errors = 0;
                    }
                    else
                    {
                        errors++;
                        if (errors > 1)
                        {
                            errors = 0;
                        }
                        else
                        {
                            --i;
                            Thread.Sleep(1111);
                            continue;
                        }
                    }
                    ProgressObject.AddFileCompleted();
                    backgroundWorker.ReportProgress(0);
                    // Pauses TileSleeper milliseconds after each counted tile.
                    Thread.Sleep(args.TileSleeper);
                }
            }
        }
        if (backgroundWorker.CancellationPending)
        {
            e.Cancel = true;
        }
    }

    private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
    }

    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        GMaps.Instance.CacheOnIdleRead = true;
    }

    /// <summary>
    /// Fetches the tile at p from every overlay of the provider and returns false at the first
    /// overlay that yields no image. Images that are obtained are disposed, not kept.
    /// </summary>
    private bool CacheTiles(int zoom, GPoint p, GMapProvider provider)
    {
        foreach (GMapProvider layer in provider.Overlays)
        {
            Exception ex;
            PureImage img = GMaps.Instance.GetImageFrom(layer, p, zoom, out ex);
            if (img != null)
            {
                // tile done
                img.Dispose();
                img = null;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// In-place shuffle: position i swaps with a random index from i to n-1.
    /// </summary>
    private void Shuffle<T>(List<T> deck)
    {
        var n = deck.Count;
        System.Random rnd = new System.Random();
        for (var i = 0; i < n; ++i)
        {
            int next = i + rnd.Next(n - i);
            T tmpi = deck[next];
            deck[next] = deck[i];
            deck[i] = tmpi;
        }
    }
}

/// <summary>
/// Static progress state shared by every PrefetchTiles instance; Reset clears the counters but not
/// EstimatedCompletionTime.
/// </summary>
internal class ProgressObject
{
    public static ulong TotalTiles = 0;
    public static ulong OverallCompleted = 0;
    public static int OverallProgress = 0;

    public static System.TimeSpan EstimatedCompletionTime = new System.TimeSpan(0);
    private static System.DateTime startTime;

    public static void AddFileCompleted()
    {
        OverallCompleted++;
        // Integer percentage; for example, 50 of 200 tiles gives 25.
        OverallProgress = System.Convert.ToInt32((OverallCompleted * 100) / TotalTiles);
        if (OverallProgress != 0)
        {
            System.TimeSpan remainingTime = System.DateTime.Now - startTime;
            // Scales the elapsed time up to 100 percent, so the value is the projected total run
            // time, not the time left; 30 s at 25 percent gives 120 s.
            EstimatedCompletionTime = new System.TimeSpan(remainingTime.Ticks * 100 / OverallProgress);
        }
    }

    public static void Reset()
    {
        TotalTiles = 0;
        OverallCompleted = 0;
        OverallProgress = 0;
    }

    public static void StartTimer()
    {
        startTime = System.DateTime.Now;
    }
}
