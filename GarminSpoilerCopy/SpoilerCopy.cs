/*
 * Copies spoiler JPEGs from an input folder into an output folder tree sorted by waypoint, and
 * writes each waypoint's position into the EXIF GPS tags of the copy. Main checks three paths (a
 * GPX file, the input folder and the output folder) and reads the waypoints. It runs
 * BuildStatistics, then calls ProcessWaypoint once per waypoint, either in a loop or through
 * Parallel.ForEach, and can finish by writing HTML index pages. ProcessWaypoint asks
 * CreateOutputDir for a target folder according to outputType, optionally scales the image, and
 * rewrites its EXIF. The workers share the Interlocked counters, the stopIt flag, the locked
 * Random and the numberOfImages table, which is built before the loop starts. Progress events are
 * raised only from the thread that called Main.
 */
using System.Drawing.Drawing2D;
using System.Text;
using System.Web;
using ExifLibrary;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Threading.Tasks;
using ch.taldevik.GPXLib;

namespace GarminSpoilerCopy
{
    /// <summary>
    /// Chooses the folder layout. GARMIN nests folders by the last and then the second-last
    /// character of the waypoint name. LOCUS groups waypoints by whole-degree cell and splits a
    /// crowded cell into subfolders.
    /// </summary>
    public enum OUTPUT_TYPE
    {
        GARMIN,
        LOCUS,
    };

    public class SpoilerCopy
    {
        /// <summary>
        /// Read by BuildStatistics and CreateOutputDir. A value matching neither enum case makes
        /// CreateOutputDir return null, so no waypoint is copied.
        /// </summary>
        public OUTPUT_TYPE outputType = OUTPUT_TYPE.LOCUS;

        /// <summary>
        /// When null, WriteLine prints to the console; otherwise log lines go to this writer.
        /// </summary>
        public TextWriter textWriter = null;
        /// <summary>
        /// Set true once the path checks in Main pass, and false when the run ends normally or
        /// after a caught IOException.
        /// </summary>
        public bool isRunning = false;
        /// <summary>
        /// Main clears this flag at its start, so it only takes effect if set after the run begins;
        /// it is checked once per waypoint.
        /// </summary>
        public bool stopIt = false;

        /// <summary>
        /// Maps a "lat_lon" key of truncated whole degrees to the summed image count of that cell.
        /// BuildStatistics fills it in LOCUS mode, and CreateOutputDirLocus reads it during the
        /// loop.
        /// </summary>
        protected IDictionary<string, int> numberOfImages = null;

        /// <summary>
        /// The image count a LOCUS cell may hold before it is split. It also seeds rnd. The default
        /// int.MaxValue means no cell is ever split.
        /// </summary>
        public int maxProOrdner = int.MaxValue;
        /// <summary>
        /// Scaling happens only when both resizeWidth and resizeHeight are above zero; together
        /// they form a bounding box.
        /// </summary>
        public int resizeWidth = 0;
        public int resizeHeight = 0;
        /// <summary>
        /// JPEG encoder quality passed to the save on the resize path; images that are not resized
        /// are not re-encoded with it.
        /// </summary>
        public int quality = 0;
        /// <summary>
        /// Becomes MaxDegreeOfParallelism when parallel is true.
        /// </summary>
        public int maxParallel = 2;
        public bool randomDistribution = false;
        public bool generateHTML = false;
        public bool parallel = true;
        /// <summary>
        /// Takes effect only on the resize path, where landscape images are turned 90 degrees.
        /// </summary>
        public bool rotateImage = false;

        //////////////////////////////////////////////////////////////////////////
        // Events
        //////////////////////////////////////////////////////////////////////////
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// The last percentage reported. Main resets it to -1 so that the first call in a run
        /// always fires.
        /// </summary>
        protected volatile int oldPercent = -1;

        /// <summary>
        /// Reset by Main. ProcessWaypoint increments anzahlCaches for each waypoint it is given,
        /// anzahlCachesMitBild once per waypoint with a JPEG and an output folder, and
        /// anzahlSpoiler once per JPEG.
        /// </summary>
        public int anzahlCaches = 0;
        public int anzahlCachesMitBild = 0;
        public int anzahlSpoiler = 0;

        /// <summary>
        /// The thread that called Main. FireProgressChanged compares against it so that events and
        /// message pumping stay on that thread.
        /// </summary>
        protected Thread mainThread;

        /// <summary>
        /// Shared by the parallel workers, so CreateOutputDirLocus draws from it under a lock.
        /// </summary>
        protected Random rnd;

        /// <summary>
        /// args[0] is the GPX file, args[1] the spoiler folder and args[2] the output folder, which
        /// is created if missing. It returns 1 when a path check fails and 0 otherwise, including
        /// after a caught IOException.
        /// </summary>
        public int Main(string[] args)
        {
            if (!File.Exists(args[0]))
            {
                WriteLine(args[0] + " existiert nicht");
                return 1;
            }

            if (!Directory.Exists(args[1]))
            {
                WriteLine(args[1] + " existiert nicht");
                return 1;
            }

            if (!Directory.Exists (args[2]))
            {
                if (!CreateDirectory(args[2]))
                {
                    return 1; // Fehler
                }
            }

            string inputPath = args[1];
            // Later code joins names straight onto these paths (for example outputPath +
            // folderName), so both paths need a trailing backslash.
            if (!inputPath.EndsWith("\\"))
            {
                inputPath += "\\";
            }

            string outputPath = args[2];
            if (!outputPath.EndsWith("\\"))
            {
                outputPath += "\\";
            }

            isRunning = true;
            stopIt = false;
            oldPercent = -1;
            anzahlCaches = 0;
            anzahlSpoiler = 0;
            anzahlCachesMitBild = 0;
            mainThread = Thread.CurrentThread;
            
            // A fixed seed makes random distribution repeatable when the waypoints come in the
            // same order.
            rnd = new Random(maxProOrdner);

            // Percentages 1 and 2 mark the start and the finished GPX read; the parallel loop
            // reports from 3 upward.
            FireProgressChanged(1);

            try
            {
                GPXReader gpxReader = new GPXReader();
                Waypoints waypoints = gpxReader.ReadWaypoints (args[0]);

                FireProgressChanged(2);

                // Must run before the loop, because CreateOutputDirLocus reads numberOfImages for
                // every waypoint.
                BuildStatistics (waypoints, inputPath);

                int count = 0;

                if (parallel)
                {
                    var options = new ParallelOptions { MaxDegreeOfParallelism = maxParallel };

                    Parallel.ForEach (waypoints, options, (waypoint, loopState) =>
                    {
                        // count is shared by all workers. With 50 waypoints, the 25th increment
                        // gives (int)(97*25/50)+3 = 48+3 = 51 percent.
                        Interlocked.Increment (ref count);

                        if (stopIt)
                        {
                            // Break keeps later iterations from starting, but this iteration still
                            // goes on to ProcessWaypoint below.
                            loopState.Break();
                        }

                        // Von 3% bis 100%
                        int percent = (int) (97.0*count/waypoints.Count) + 3;

                        // Only iterations that happen to run on mainThread produce an event; other
                        // workers' calls are ignored.
                        FireProgressChanged(percent);

                        ProcessWaypoint(inputPath, outputPath, waypoint, true);
                    });
                }
                else // normal nicht paralel
                {
                    foreach (Waypoint waypoint in waypoints)
                    {
                        count++;

                        if (stopIt)
                        {
                            break;
                        }

                        // No 3 percent offset here, so the third of four waypoints reports 75.
                        int percent = (int) (100.0*count/waypoints.Count);

                        FireProgressChanged(percent);

                        ProcessWaypoint(inputPath, outputPath, waypoint, true);
                    }
                }

                if (generateHTML)
                {
                    // Runs after the loop has finished, because it scans the copied files in the
                    // output tree.
                    GenerateHTML (outputPath, waypoints);
                }
            }
            catch (IOException exp)
            {
                WriteLine("Fehler: " + exp.Message);
            }

            isRunning = false;

            return 0;
        }

        /// <summary>
        /// Returns false and logs the error instead of throwing. Directory.CreateDirectory does
        /// nothing when the folder already exists.
        /// </summary>
        private bool CreateDirectory (string dirName)
        {
            bool ret = true;

            try
            {
                Directory.CreateDirectory(dirName);
            }
            catch (Exception exp)
            {
                WriteLine("Fehler beim Erstellen des Verzeichnisses " + dirName + "! \n" + exp.Message);
                ret = false;
            }

            return ret;
        }
        
        /// <summary>
        /// Groups the JPEGs starting with "GC" in one folder by waypoint name, writes one NAME.html
        /// per group, then repeats for each subfolder. Each page lists the waypoint's details, if
        /// the GPX has that waypoint, followed by the images, which it links by bare file name so
        /// that they resolve next to the page.
        /// </summary>
        private void GenerateHTML(string path, Waypoints waypoints)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(path);

            if (!directoryInfo.Exists)
            {
                return;
            }

            FileInfo[] files = directoryInfo.GetFiles("GC*");

            IDictionary<string, IList<FileInfo>> dictionary = new Dictionary<string, IList<FileInfo>>();

            foreach (FileInfo file in files)
            {
                string extension = file.Extension.ToLower();

                if (extension == ".jpg" || extension == ".jpeg")
                {
                    string name = file.Name.ToUpper().Trim();

                    // Suchen bis keine Buchstaben oder Zahlen mehr kommen
                    int i;
                    // Starts after the two-letter prefix and stops at the first character that is
                    // neither letter nor digit. "GC1AB_1.JPG" stops at index 5, and "GC1AB.JPG"
                    // stops at the dot; both give GC1AB.
                    for (i = 2; i < name.Length && Char.IsLetterOrDigit(name[i]); i++)
                    {
                    }

                    string wayPointName = name.Substring(0, i);

                    if  (!dictionary.ContainsKey(wayPointName))
                    {
                        dictionary[wayPointName] = new List<FileInfo>();
                    }

                    dictionary[wayPointName].Add(file);
                }
            }

            foreach (KeyValuePair<string, IList<FileInfo>> keyValuePair in dictionary)
            {
                // Suchen
                Waypoint wayPoint = waypoints.GetWaypoint (keyValuePair.Key);

                // StreamWriter with a path replaces any page left from an earlier run.
                TextWriter textWriter = new StreamWriter(path + Path.DirectorySeparatorChar + keyValuePair.Key + ".html");

                textWriter.WriteLine ("<html>");
                textWriter.WriteLine ("<body>");

                if (wayPoint != null)
                {
                    // Free text from the GPX is HTML-encoded before it is written, so characters
                    // such as < or & show as text.
                    if (!String.IsNullOrEmpty (wayPoint.GefundenVon))
                    {
                        textWriter.Write("Gefunden von: ");
                        textWriter.Write(HttpUtility.HtmlEncode(wayPoint.GefundenVon));
                        textWriter.WriteLine("<br/>\n");
                    }

                    if (wayPoint.GcvVoteCount > 0)
                    {
                        textWriter.Write ("GCVote: Durchschnitt: ");
                        // "f1" gives one decimal place in the current culture.
                        textWriter.Write (wayPoint.GcvAverageVote.ToString ("f1"));
                        textWriter.Write (", Anzahl Stimmen: ");
                        textWriter.Write (wayPoint.GcvVoteCount);
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.MeinKommentar))
                    {
                        textWriter.Write ("Mein Kommentar: ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.MeinKommentar));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.UserNotes))
                    {
                        textWriter.Write ("UserNotes ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.UserNotes));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.UserData1))
                    {
                        textWriter.Write ("UserData1 ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.UserData1));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.UserData2))
                    {
                        textWriter.Write ("UserData2 ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.UserData2));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.UserData3))
                    {
                        textWriter.Write ("UserData3 ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.UserData3));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    if (!String.IsNullOrEmpty (wayPoint.UserData4))
                    {
                        textWriter.Write ("UserData4 ");
                        textWriter.Write (HttpUtility.HtmlEncode(wayPoint.UserData4));
                        textWriter.WriteLine ("<br/>\n");
                    }

                    textWriter.WriteLine ("<br/>\n");
                }

                foreach (FileInfo fileInfo in keyValuePair.Value)
                {
                    // The same encoded name serves as the caption and as the src attribute.
                    string encoded = HttpUtility.HtmlEncode(fileInfo.Name);

                    textWriter.Write (encoded);
                    textWriter.WriteLine ("<br/>");
                    textWriter.Write ("<img src=\"");
                    textWriter.Write (encoded);
                    textWriter.WriteLine ("\" /><br/><br/>");
                }

                textWriter.WriteLine ("</body>");
                textWriter.WriteLine ("</html>");

                textWriter.Close ();
            }

            // Verzeichnisse durchlaufen
            var dirs = directoryInfo.GetDirectories();

            foreach (var d in dirs)
            {
                GenerateHTML(d.FullName, waypoints);
            }
        }

        /// <summary>
        /// Skips repeated percentages and calls from other threads. DoEvents pumps the Windows
        /// Forms message queue, so a form that runs Main on its UI thread can still repaint and
        /// react, for example by setting stopIt.
        /// </summary>
        private void FireProgressChanged(int percent)
        {
            if (percent != oldPercent && Thread.CurrentThread == mainThread)
            {
                oldPercent = percent;

                if (ProgressChanged != null)
                {
                    ProgressChangedEventArgs e = new ProgressChangedEventArgs(percent, null);
                    ProgressChanged (this, e);
                }

                System.Windows.Forms.Application.DoEvents();
            }
        }

        protected void WriteLine (string text)
        {
            if (textWriter == null)
            {
                Console.WriteLine(text);
            }
            else
            {
                textWriter.WriteLine(text);
            }
        }

        /// <summary>
        /// Copies every JPEG whose cache code (see CacheCode) is the waypoint name into that cache's output
        /// folder, with fresh GPS EXIF. Counters use Interlocked because this may run in parallel.
        /// A failure on one image is logged and does not stop the others.
        /// </summary>
        protected void ProcessWaypoint (string inputPath, string outputPath, Waypoint waypoint, bool reportProgress)
        {
            Interlocked.Increment (ref anzahlCaches);

            DirectoryInfo inputDir = new DirectoryInfo (inputPath);
            // The name pattern narrows the candidates, and the Where clause keeps only files whose
            // cache code equals the upper-cased waypoint name exactly.
            FileInfo[] files = inputDir.GetFiles (waypoint.Name + "*").Where(f => CacheCode(f.Name) == waypoint.Name.ToUpper()).ToArray();

            // Returns before any folder is made, though anzahlCaches has already counted this
            // waypoint.
            if (files.Length == 0)
            {
                return;
            }

            bool hasImage = false;

            // A null result means the layout gives no folder (in LOCUS, a cell with no counted
            // images), so the waypoint is skipped and its images go uncounted.
            string cacheOutputDir = CreateOutputDir (outputPath, waypoint);

            if (cacheOutputDir == null)
            {
                // Nicht mit einbeziehen
                return;
            }

            foreach (FileInfo file in files)
            {
                // Nur Bilder
                string extension = file.Extension.ToLower();

                if (extension == ".jpg" || extension == ".jpeg")
                {
                    Interlocked.Increment (ref anzahlSpoiler);

                    // hasImage is local to this call, so each waypoint adds at most one to
                    // anzahlCachesMitBild.
                    if (!hasImage)
                    {
                        Interlocked.Increment (ref anzahlCachesMitBild);
                        hasImage = true;
                    }

                    string fullname = file.FullName;

                    try
                    {
                        if (reportProgress)
                        {
                            // The Substring drops the trailing backslash for the log line.
                            WriteLine(file.Name + " ==> " + cacheOutputDir.Substring(0, cacheOutputDir.Length - 1));
                        }

                        string outputFile = cacheOutputDir + file.Name;

                        // Removes a copy left by an earlier run; File.Delete does not throw when
                        // the file is absent.
                        File.Delete (outputFile);

                        // Resize and extract EXIF
                        if (resizeWidth > 0 && resizeHeight > 0)
                        {
                            Image image = new Bitmap(fullname);

                            // Dieses Bild auf Breite und Höhe runter setzen

                            int width = image.Width;
                            // Fits the image into the box, width first and then height, and never
                            // scales up. 1000x4000 in an 800x800 box becomes 800x3200 and then
                            // 200x800.
                            int height = image.Height;

                            if (width > resizeWidth)
                            {
                                double factor = (double) resizeWidth / width;

                                width = (int) (width*factor);
                                height = (int) (height*factor);
                            }

                            if (height > resizeHeight)
                            {
                                double factor = (double) resizeHeight / height;

                                width = (int) (width*factor);
                                height = (int) (height*factor);
                            }

                            // The image is redrawn into a new 24-bit bitmap, so any alpha channel
                            // is dropped.
                            Bitmap target = new Bitmap(width, height, PixelFormat.Format24bppRgb);

                            using (Graphics targetGraphics = Graphics.FromImage(target))
                            {
                                targetGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                targetGraphics.DrawImage(image, 0, 0, width, height);
                            }
                            // Disposing the source releases its file handle before anything else
                            // reads the input file.
                            image.Dispose();

                            // Rotation comes after scaling, so the box limits apply to the image
                            // before it is turned.
                            if (rotateImage && height < width)
                            {
                                target.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            }
                            
                            // Bild speichern
                            ImageCodecInfo jpgEncoder = GetEncoder (ImageFormat.Jpeg);
                            // The single encoder parameter carries the quality field into the JPEG
                            // save.
                            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
                            EncoderParameters myEncoderParameters = new EncoderParameters(1);
                            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
                            myEncoderParameters.Param[0] = myEncoderParameter;

                            // Saved through a stream, so the file name takes the same path as every other file access.
                            using (FileStream stream = File.Create(outputFile))
                            {
                                target.Save(stream, jpgEncoder, myEncoderParameters);
                            }
                            target.Dispose();

                            // The EXIF step below then reads the scaled copy. Without scaling it
                            // reads the original, and the save at the end creates the copy.
                            fullname = outputFile;
                        }

                        // Tags extrahieren
                        ExifFile exifFile = ExifFile.ReadWithoutEXIF (fullname);

                        // Clearing first means that only the tags added below remain in the
                        // property list.
                        exifFile.Properties.Clear ();

                        // Add correct Location
                        exifFile.Properties.Add(ExifTag.GPSVersionID, new ExifByteArray(ExifTag.GPSVersionID, new byte[]{ 2, 2, 0, 0 }));
                        // EXIF stores latitude and longitude as unsigned degree, minute and second
                        // values, so the sign goes into the Ref tag and the magnitude is
                        // converted.
                        double latitude = waypoint.Lat;
                        exifFile.Properties.Add(ExifTag.GPSLatitudeRef, new ExifEnumProperty<GPSLatitudeRef>(ExifTag.GPSLatitudeRef,
                            ((latitude >= 0) ? GPSLatitudeRef.North : GPSLatitudeRef.South)));
                        latitude = Math.Abs(latitude);
                        var latitudeDegMinSec = ToUFraction32(latitude);
                        GPSLatitudeLongitude gpsLatitude = new GPSLatitudeLongitude(ExifTag.GPSLatitude, latitudeDegMinSec);
                        exifFile.Properties.Add(ExifTag.GPSLatitude, gpsLatitude);
                        double longitude = waypoint.Lon;
                        exifFile.Properties.Add(ExifTag.GPSLongitudeRef, new ExifEnumProperty<GPSLongitudeRef>(ExifTag.GPSLongitudeRef,
                            ((longitude >= 0) ? GPSLongitudeRef.East : GPSLongitudeRef.West)));
                        longitude = Math.Abs(longitude);
                        var longitudeDegMinSec = ToUFraction32(longitude);
                        GPSLatitudeLongitude gpsLongitude = new GPSLatitudeLongitude(ExifTag.GPSLongitude, longitudeDegMinSec);
                        exifFile.Properties.Add(ExifTag.GPSLongitude, gpsLongitude);
                        // A waypoint without <ele> is taken as sea level.
                        double elevation = double.IsNaN(waypoint.Elevation) ? 0 : waypoint.Elevation;
                        exifFile.Properties.Add(ExifTag.GPSAltitudeRef, new ExifEnumProperty<GPSAltitudeRef>(ExifTag.GPSAltitudeRef, (elevation >= 0 ? GPSAltitudeRef.AboveSeaLevel : GPSAltitudeRef.BelowSeaLevel)));
                        // GPSAltitude is unsigned, so the sign goes in GPSAltitudeRef. The value is
                        // truncated to whole metres before scaling by 100.
                        ExifURational exifElevation = new ExifURational(ExifTag.GPSAltitude, ((uint) Math.Abs(elevation))*100, 100);
                        exifFile.Properties.Add(ExifTag.GPSAltitude, exifElevation);

                        ExifProperty userComment = new ExifEncodedString(ExifTag.UserComment, "Geocache Spoiler Copy von Jan Beispiel", Encoding.ASCII);
                        exifFile.Properties.Add(ExifTag.UserComment, userComment);

                        // DateTime.Now stamps the time of processing, not the time the photo was
                        // taken.
                        ExifProperty dateTimeCreated = new ExifDateTime(ExifTag.DateTime, DateTime.Now);

                        exifFile.Properties.Add (ExifTag.DateTime, dateTimeCreated);

                        // File ändern
                        exifFile.Save (outputFile, false);
                    }
                    catch (Exception exp)
                    {
                        // Logs the error and moves on to the next image; the counters already
                        // include this one.
                        WriteLine("*** " + exp.Message + " bei " + fullname + " ***");
                    }
                }
            }
        }

        /// <summary>
        /// Truncates the magnitude to whole degrees and whole minutes, and keeps seconds in
        /// thousandths. 10.755 gives 10 degrees, 45 minutes (0.755*60 = 45.3) and about 18 seconds
        /// ((0.755-0.75)*3600), stored as about 18000/1000.
        /// </summary>
        private static MathEx.UFraction32[] ToUFraction32(double d)
        {
            MathEx.UFraction32[] ret = new MathEx.UFraction32[3];

            uint degrees = (uint) d;
            uint minutes = (uint) ((d - degrees)*60);
            double seconds = (d - degrees - minutes/60.0)*3600;

            ret[0].Set(degrees, 1);
            ret[1].Set(minutes, 1);
            ret[2].Set((uint) (seconds*1000), 1000);

            return ret;
        }

        /// <summary>
        /// Returns the first codec in the list from GetImageDecoders whose FormatID equals the
        /// format GUID, or null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Dispatches on outputType. The path it returns ends in a backslash, and null tells
        /// ProcessWaypoint to skip the waypoint.
        /// </summary>
        private string CreateOutputDir (string outputPath, Waypoint waypoint)
        {
            string ret = null;

            switch (outputType)
            {
                case OUTPUT_TYPE.GARMIN:
                    ret = CreateOutputDirGarmin (outputPath, waypoint);
                    break;

                case OUTPUT_TYPE.LOCUS:
                    ret = CreateOutputDirLocus (outputPath, waypoint);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// The cache code of an image file, as BuildStatistics takes it: the name up to the first
        /// space, '_' or '-' (or up to the extension), upper-cased. "GC1AB_1.jpg" gives GC1AB, and
        /// "GC1AB2_1.jpg" does not.
        /// </summary>
        private static string CacheCode(string fileName)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            int idx = name.IndexOfAny(new[] { ' ', '_', '-' });
            return (idx == -1 ? name : name.Substring(0, idx)).ToUpper();
        }

        /// <summary>
        /// Only the Locus mode needs statistics. It counts input files per cache name, meaning the
        /// cache code (see CacheCode). Those counts are then summed per whole-degree cell into
        /// numberOfImages.
        /// </summary>
        private void BuildStatistics (IEnumerable<Waypoint> waypoints, string inputPath)
        {
            if (outputType == OUTPUT_TYPE.LOCUS)
            {
                DirectoryInfo inputDir = new DirectoryInfo (inputPath);
                // Counts files of any extension, though only JPEGs are copied later. Names
                // containing "no spoiler found" are left out.
                FileInfo[] files = inputDir.GetFiles ();

                // Build Statistik: Anzahl Bilder je Cache
                IDictionary<string, int> anzahlBilder = new Dictionary<string, int> ();

                foreach (var file in files)
                {
                    string filename = file.Name;

                    if (filename.Contains("no spoiler found"))
                    {
                        continue;
                    }

                    // Suchen
                    string cachename = CacheCode (filename);

                    if (!anzahlBilder.ContainsKey (cachename))
                    {
                        anzahlBilder[cachename] = 0;
                    }

                    anzahlBilder[cachename]++;
                }

                // Anzahl Bilder in der Gegend um den Cache
                numberOfImages = new Dictionary<string, int>();

                foreach (Waypoint waypoint in waypoints)
                {
                    if (anzahlBilder.ContainsKey (waypoint.Name))
                    {
                        int value = anzahlBilder[waypoint.Name];

                        if (value > 0)
                        {
                            // Dieser Cache enthält Bilder
                            string key = ((int) waypoint.Lat).ToString() + "_" + ((int) waypoint.Lon).ToString();

                            if (!numberOfImages.ContainsKey (key))
                            {
                                numberOfImages[key] = 0;
                            }

                            numberOfImages[key] += value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cell folder from the truncated degrees. When the cell holds more than
        /// maxProOrdner images, a suffix or a minute-based name picks a subfolder, either at random
        /// or by position in the cell.
        /// </summary>
        private string CreateOutputDirLocus(string outputPath, Waypoint waypoint)
        {
            // Nur 10x10 (jeweils nur ganze Grad)
            string folderName = ((int) waypoint.Lat).ToString() + "_" + ((int) waypoint.Lon).ToString();

            string cacheOutputDir = outputPath + folderName;

            // This is the total for the whole cell, not for this waypoint alone, so every waypoint
            // in a crowded cell is split the same way.
            int numberOfImagesInWaypointDir = numberOfImages.ContainsKey (folderName) ? numberOfImages[folderName] : 0;

            // Locus beginnt bei einem Ordner bis 200 Bilder optimal zu laufen
            if (numberOfImagesInWaypointDir == 0)
            {
                // Cache ist nicht in den heruntergeladenen Caches enthalten.
                return null;
            }

            if (numberOfImagesInWaypointDir > maxProOrdner)
            {
                // Number of subfolders needed. With 450 images in a cell and maxProOrdner 200 this
                // gives 450/200+1 = 3. It is capped at 10 below, which the grid switch splits 5x2.
                int multiplicator = (numberOfImagesInWaypointDir/maxProOrdner) + 1;

                // > 10 ??? macht wohl kaum sinn, aber dann wird es eh zu viel
                multiplicator = Math.Min(multiplicator, 10);

                // Keine Ahnung wie man 3 am besten aufteilt z.B. gegenfrage in was? aber jeden falls so!!!

                // Teilen nun alles durch multiplicator jeweils in der Them Anzahl Unterordner (z.B. 3 => 2x2 - 1x2 ???, 5 => 2x3-3x2, 6 => 3x2-2X3,
                //  9 => 2x2-2x2-2x2-3x2)

                // Dann je nach Lon und Lat in ein Unterverzeichnis.

                if (randomDistribution)
                {
                    // Random spread uses Random seeded with maxProOrdner in Main, so the same
                    // input order gives the same folders. In parallel mode the loop order, and
                    // therefore the result, can vary; the lock keeps the shared Random whole.
                    int dir;
                    lock (rnd)
                    {
                        dir = rnd.Next (multiplicator);
                    }

                    cacheOutputDir = cacheOutputDir + "_" + dir;
                }
                else
                {
                    int latCount = 1;
                    int lonCount = 1;

                    // count > maxProOrdner makes count/maxProOrdner at least 1, and the cap is 10,
                    // so multiplicator is 2 to 10 and each value has a case. Some grids have more
                    // cells than the multiplicator: 3 uses 2x2, 5 uses 3x2 and 7 uses 4x2.
                    switch (multiplicator)
                    {
                        case 2:
                            latCount = 2;
                            lonCount = 1;
                            break;

                        case 3:
                            latCount = 2;
                            lonCount = 2;
                            break;

                        case 4:
                            latCount = 2;
                            lonCount = 2;
                            break;

                        case 5:
                            latCount = 3;
                            lonCount = 2;
                            break;

                        case 6:
                            latCount = 3;
                            lonCount = 2;
                            break;

                        case 7:
                            latCount = 4;
                            lonCount = 2;
                            break;

                        case 8:
                            latCount = 4;
                            lonCount = 2;
                            break;

                        case 9:
                            latCount = 3;
                            lonCount = 3;
                            break;

                        case 10:
                            latCount = 5;
                            lonCount = 2;
                            break;
                    }

                    // Fractional part of the coordinate, counted from the degree below it, picks
                    // the grid cell. At 47.8 with latCount 2, latIndex is (int)(2*0.8) = 1; at -33.8
                    // the fraction is 0.2, so the index is 0, the southern half.
                    double rest = waypoint.Lat - Math.Floor(waypoint.Lat);

                    // rest lies in [0,1), so latIndex runs from 0 to latCount-1; lonIndex below
                    // follows the same rule.
                    int latIndex = (int) (latCount*rest);

                    rest = waypoint.Lon - Math.Floor(waypoint.Lon);

                    int lonIndex = (int) (lonCount*rest);

                    // A 2x1 grid splits only by latitude. Index 0 (lower fraction, the southern
                    // half) is written as "_S", anything else as "_N".
                    if (latCount == 2 && lonCount == 1)
                    {
                        // Süd; Nord
                        if (latIndex == 0)
                        {
                            // Süd
                            cacheOutputDir += "_S";
                        }
                        else
                        {
                            cacheOutputDir += "_N";
                        }
                    }
                    else if (latCount == 2 && lonCount == 2)
                    {
                        // NordWest; NordOst; SüdWest; SüdOst
                        switch (latIndex)
                        {
                            case 1:
                                // Nord
                                switch (lonIndex)
                                {
                                    case 0:
                                        // NordWest
                                        cacheOutputDir += "_NW";
                                        break;

                                    case 1:
                                        cacheOutputDir += "_NO";
                                        break;
                                }
                                break;

                            case 0:
                                switch (lonIndex)
                                {
                                    case 0:
                                        // SüdWest
                                        cacheOutputDir += "_SW";
                                        break;

                                    case 1:
                                        cacheOutputDir += "_SO";
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Weitere Unterteilungen
                        // Nach Grad_Min , 60 ist jeweils die Anzahl Minuten
                        // Nicht III sonder II aber in Minuten
                        string latDir = (latIndex*(60/latCount)).ToString("00");
                        string lonDir = (lonIndex*(60/lonCount)).ToString("00");

                        // This replaces the name built so far with a new one from outputPath, so
                        // the plain cell name is not part of it.
                        cacheOutputDir = outputPath + ((int) waypoint.Lat) + "_" + latDir + "_" + ((int) waypoint.Lon) +
                                         "_" + lonDir;
                    }
                }
            }

            // Verzeichnis anlegen falls noch nicht vorhanden
            CreateDirectory (cacheOutputDir);

            // ProcessWaypoint appends file names directly and strips the last character for
            // logging, so the trailing backslash is needed.
            return cacheOutputDir + "\\";
        }

        private string CreateOutputDirGarmin(string outputPath, Waypoint waypoint)
        {
            // Takes the last character of the upper-cased name for the top level. GC1AB ends up in
            // B\A\GC1AB under the output path.
            string garminDir = outputPath + waypoint.Name.ToUpper()[waypoint.Name.Length - 1];

            CreateDirectory (garminDir);

            // The second level uses the second-last character.
            string subDir = garminDir + "\\" + waypoint.Name.ToUpper()[waypoint.Name.Length - 2];

            CreateDirectory (subDir);

            string cacheDir = subDir + "\\" + waypoint.Name;

            CreateDirectory (cacheDir);

            return cacheDir + "\\";
        }
    }
}
