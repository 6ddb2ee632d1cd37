/*
 * Imports route files from a cache directory into an SQLite route cache. Main builds both paths
 * under the data path. ImportAllRoutes feeds every file in that directory to ImportRoute inside
 * one transaction, which is committed only after the last file. Each file's name gives its start
 * and end coordinates, and its content gives distance, duration and polyline.
 */
using System;
using System.IO;
using AMS.Profile;
using ch.taldevik.GPXLib;

namespace Bravebex {
    public class RouteImporter {
        public static void Main( string[] args ) {
            string pathPrefix = FormHelper.DataPath;
            SQLiteRouteCache sqLiteRouteCache = new SQLiteRouteCache( pathPrefix + @"Cache\RouteDB.db3" );
            ImportGoogleRoutes importGoogleRoutes = new ImportGoogleRoutes( pathPrefix + @"Cache\RouteCache", sqLiteRouteCache);

            importGoogleRoutes.ImportAllRoutes();
        }

        public class ImportGoogleRoutes {
            private readonly SQLiteRouteCache sqLiteRouteCache;
            private readonly string           directoryPath;

            public ImportGoogleRoutes( string directoryPath, SQLiteRouteCache sqLiteRouteCache  ) {
                this.directoryPath      = directoryPath;
                this.sqLiteRouteCache = sqLiteRouteCache;
            }

            public void ImportAllRoutes() {
                // Any exception thrown by a file skips the commit, so that run stores nothing.
                var transaction = sqLiteRouteCache.StartTransaction();
                foreach ( string fileName in Directory.GetFiles( directoryPath ) ) {
                    ImportRoute( transaction, fileName );
                }
                sqLiteRouteCache.CommitTransaction( transaction );
            }

            public void ImportRoute( System.Data.Common.DbTransaction tr, string fileName ) {
                string json = File.ReadAllText( fileName );
                if ( string.IsNullOrEmpty( json ) ) {
                    return;
                }

                // Both markers are 7 characters long, hence the +7 offsets. For a name ending
                // "saddr=@47.1,8.5&daddr=@47.2,8.6.drag", start is "47.1,8.5", cut at the '&'. End
                // is "47.2,8.6", cut at ".drag". A file missing either marker is skipped without
                // an error.
                int saddr = fileName.IndexOf( "saddr=@" );
                int daddr = fileName.IndexOf( "daddr=@" );
                if ( saddr != -1 && daddr != -1  ) {
                    int endIndex = fileName.IndexOf( "&", saddr );
                    if ( endIndex == -1 ) {
                        endIndex = fileName.Length;
                    }
                    WGS84Coordinate start = new WGS84Coordinate( fileName.Substring( saddr + 7, endIndex - saddr - 7 ) );
                    endIndex = fileName.IndexOf( "&", daddr );
                    // With no '&' after the end marker, the end coordinate stops at ".drag", or
                    // otherwise at the end of the name.
                    if ( endIndex == -1 ) {
                        endIndex = fileName.IndexOf( ".drag", daddr );
                        if ( endIndex == -1 ) {
                            endIndex = fileName.Length;
                        }
                    }
                    WGS84Coordinate end = new WGS84Coordinate( fileName.Substring( daddr + 7, endIndex - daddr - 7 ) );

                    DragDirParser p = new DragDirParser( json );
                    // Distance keeps one decimal and rounds halves away from zero (12.35 becomes
                    // 12.4). Duration uses the default banker's rounding to a whole number (2.5
                    // becomes 2).
                    double distance = Math.Round( p.Distance, 1, MidpointRounding.AwayFromZero );
                    double duration = Math.Round( p.Duration );

                    SQLiteRouteCache.InsertRoute( tr, start.Lat, start.Lon, end.Lat, end.Lon, 30, p.PolyLine, distance, duration, 0 );
                }
            }
        }
    }
}
