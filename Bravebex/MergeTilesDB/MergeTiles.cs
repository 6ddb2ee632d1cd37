using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using GMap.NET;
using GMap.NET.CacheProviders;

namespace Bravebex.MergeTilesDB
{
	/// <summary>
	/// Maintenance operations on GMap.NET SQLite tile caches, where each Tiles row and its
	/// TilesData image row share the same id.
	/// </summary>
	public class MergeTiles
	{
		private readonly string dbFile;

		/// <summary>
		/// Constructor. Sets the database file of the primary cache to be modified in-place.
		/// </summary>
		/// <param name="dbFile">The source database file.</param>
		public MergeTiles(string dbFile) => this.dbFile = dbFile;

		/// <summary>
		/// Add tiles from the source database file, into the database that the other database
		/// (primary cache) points at.
		/// </summary>
		public void Merge()
		{
			var tilesSource = ReadTiles(dbFile);
			// Throws InvalidCastException unless the GMaps primary cache is a
			// SQLitePureImageCache; its db field supplies the file path.
			var dbPrimaryCacheFile = ((SQLitePureImageCache) GMaps.Instance.PrimaryCache).db;
			var tilesPrimaryCache = ReadTiles(dbPrimaryCacheFile);
			// Keyed by tile.Key so the two databases are matched by tile rather than by row id.
			var tileMapSource = ConvertToMap(tilesSource);
			var tileMapPrimaryCache = ConvertToMap(tilesPrimaryCache);

			/*
			 * For tiles mentioned in both databases, drop the source tile unless it is
			 * more recent than the one in the primary cache.
			 */
			foreach (var entry in tileMapPrimaryCache)
			{
				string tileKey = entry.Key;
				var dateTimeNewOne = entry.Value.CacheTime; // the cache time
				if (tileMapSource.ContainsKey(tileKey))
				{
					var dateTimeOldOne = tileMapSource[tileKey].CacheTime;
					// Ties keep the primary copy. A source tile at 10:00 against a primary tile at
					// 10:00 is dropped; only a source tile at 10:01 survives.
					if (dateTimeOldOne.Ticks <= dateTimeNewOne.Ticks)
					{
						tileMapSource.Remove(tileKey);
					}
				}
			}

			// From here tileMapSource holds only tiles absent from the primary cache or newer than
			// its copy: those are copied, and the primary copies they replace are deleted.
			var idsOfTilesToDelete = new List<long>();
			var idsOfTilesToCopy = new List<long>(tileMapSource.Count);
			foreach (var tile in tileMapSource.Values)
			{
				idsOfTilesToCopy.Add(tile.Id);
				if (tileMapPrimaryCache.ContainsKey(tile.Key))
				{
					idsOfTilesToDelete.Add(tileMapPrimaryCache[tile.Key].Id);
				}
			}

			// Writable, since the primary file is modified in place.
			var conn = OpenConnection(dbPrimaryCacheFile, false);

			/*
			 * Delete the old tiles from the primary cache, so tiles and tiles data tables
			 * are set up to receive the new tiles.
			 */
			DeleteTiles(conn, idsOfTilesToDelete);

			// ATTACH lets one connection copy rows across files; binding the path as a parameter
			// keeps quotes in it from breaking the statement.
			using (var attach = new SQLiteCommand("ATTACH @sourceFile AS SOURCE;", conn))
			{
				attach.Parameters.Add(new SQLiteParameter("@sourceFile", dbFile));
				attach.ExecuteNonQuery();
			}

			// Copy Tiles from SOURCE to our database
			var sqlBuilder = new StringBuilder(100 + idsOfTilesToCopy.Count * 6);

			// Ids are shifted past the largest id of our database, alike in Tiles and TilesData, so
			// each Tiles row stays paired with its TilesData row and no id collides.
			long offset;
			using (var maxId = new SQLiteCommand("SELECT IFNULL(MAX(id), 0) FROM main.Tiles", conn))
			{
				offset = Convert.ToInt64(maxId.ExecuteScalar());
			}
			sqlBuilder.Append("INSERT INTO Tiles(id, X, Y, Zoom, Type, CacheTime)");
			sqlBuilder.Append(" SELECT id + @offset, X, Y, Zoom, Type, CacheTime FROM SOURCE.Tiles");
			sqlBuilder.Append(" WHERE SOURCE.Tiles.id IN(");

			sqlBuilder.Append(GSAKReader.BuildIDList(idsOfTilesToCopy));

			sqlBuilder.Append(");\n");


			// Copy TilesData from SOURCE to our database
			sqlBuilder.Append("INSERT INTO TilesData(id, Tile)");
			sqlBuilder.Append(" SELECT id + @offset, Tile FROM SOURCE.TilesData");
			sqlBuilder.Append(" WHERE SOURCE.TilesData.id IN(");

			sqlBuilder.Append(GSAKReader.BuildIDList(idsOfTilesToCopy));
			sqlBuilder.Append(");\n");

			GSAKReader.ExecuteNonQuery(sqlBuilder.ToString(), conn, new SQLiteParameter("@offset", offset));
			conn.Close();
		}


		private static HashSet<long> ConvertToIdSet(IEnumerable<Tile> tiles)
		{
			var result = new HashSet<long>();
			foreach (var tile in tiles)
			{
				long id = tile.Id;
				result.Add(id);
			}

			return result;
		}


		/// <summary>
		/// Later tiles overwrite earlier ones with the same Key, so duplicates within one file
		/// collapse to the last row read.
		/// </summary>
		private IDictionary<string, Tile> ConvertToMap(List<Tile> tiles)
		{
			var result = new Dictionary<string, Tile>(tiles.Count);
			foreach (var tile in tiles)
			{
				string tileKey = tile.Key;
				result[tileKey] = tile;
			}

			return result;
		}


		/// <summary>
		/// Reads every Tiles row into memory; throws if the file does not exist.
		/// </summary>
		private static List<Tile> ReadTiles(string databaseFile)
		{
			var conn = OpenConnection(databaseFile);

			var result = new List<Tile>(1000);

			const string SQL_TILES = "SELECT id, x, y, zoom, type, cacheTime FROM Tiles";
			using (var select = new SQLiteCommand(SQL_TILES, conn))
			{
				using (var reader = select.ExecuteReader())
				{
					while (reader.Read())
					{
						const int columnId = 0;
						var tileId = reader.GetInt32(columnId);
						const int columnX = 1;
						var tileX = reader.GetInt32(columnX);
						const int columnY = 2;
						var tileY = reader.GetInt32(columnY);

						const int columnZoom = 3;
						var tileZoom = reader.GetInt32(columnZoom);
						const int columnType = 4;
						// Type is stored as a signed 64-bit integer; the cast keeps the bit
						// pattern as ulong.
						ulong tileType = (ulong) reader.GetInt64(columnType);
						const int columnCacheTime = 5;
						var cacheTime = reader.GetDateTime(columnCacheTime);

						var newTile = new Tile(tileId, tileX, tileY, tileZoom, tileType, cacheTime);
						result.Add(newTile);
					}
				}
			}

			conn.Close();

			return result;
		}


		/// <summary>
		/// Read-only by default so reading paths cannot change the file.
		/// </summary>
		private static SQLiteConnection OpenConnection(string dbFile, bool readOnly = true)
		{
			// FailIfMissing makes a wrong path throw instead of creating an empty database.
			// Default Timeout waits up to 5 seconds on a locked file. Synchronous=Off skips
			// waiting for disk flushes.
			var conn = new SQLiteConnection(
					$"Data Source=\"{dbFile}\";FailIfMissing=True;Default Timeout=5;Pooling=True;" +
					$"Read Only={readOnly};JournalMode=Persist;Synchronous=Off");
			conn.Open();

			return conn;
		}

		/// <summary>
		/// Keeps only the newest tile for each x, y, zoom and type, and returns how many Tiles rows
		/// were deleted.
		/// </summary>
		public static int RemoveDuplicates(string databaseFile)
		{
			IList<long> idsOfTilesToDelete = new List<long>(1000);
			var conn = OpenConnection(databaseFile, false);

			// Find combinations of x,y,zoom,type that are duplicated
			const string SQL_DUPES = "select x, y, zoom, type, count(*) from tiles group by x,y,zoom,type"
					+ " having count(*) > 1 order by count(*) desc;";
			using (var selectDups = new SQLiteCommand(SQL_DUPES, conn))
			{
				using (var reader = selectDups.ExecuteReader())
				{
					while (reader.Read())
					{
						const int columnX = 0;
						int tileX = reader.GetInt32(columnX);
						const int columnY = 1;
						int tileY = reader.GetInt32(columnY);
						const int columnZoom = 2;
						int tileZoom = reader.GetInt32(columnZoom);
						const int columnType = 3;
						ulong tileType = (ulong) reader.GetInt64(columnType);

						// for each dupe, find all the ids so we can determine the most recent/correct tile
						using (var selectDup = conn.CreateCommand())
						{
							selectDup.CommandText = "select id, cacheTime from tiles"
									+ " where x=@p1 and y=@p2 and zoom=@p3 and type=@p4";
							selectDup.Parameters.Add(new SQLiteParameter("@p1", tileX));
							selectDup.Parameters.Add(new SQLiteParameter("@p2", tileY));
							selectDup.Parameters.Add(new SQLiteParameter("@p3", tileZoom));
							selectDup.Parameters.Add(new SQLiteParameter("@p4", tileType));

							using (var dupReader = selectDup.ExecuteReader())
							{
								long bestCacheTime = 0;
								long pendingIdToDelete = 0;
								while (dupReader.Read())
								{
									const int columnIDDup = 0;
									long id = dupReader.GetInt32(columnIDDup);
									const int columnCacheTimeDup = 1;
									long cacheTime = dupReader.GetDateTime(columnCacheTimeDup).Ticks;

									// Zero marks that no tile of this group has been picked yet.
									// Strict > keeps the first row read on equal times. Example:
									// ids 5, 7, 9 at times 100, 300, 200 delete 5, then 9, and
									// keep 7.
									if (pendingIdToDelete == 0) {
										pendingIdToDelete = id;
										bestCacheTime = cacheTime;
									} else if (cacheTime > bestCacheTime) {
										// put the previous pick on the list of tiles
										// to delete, it was replaced by a more recent tile
										idsOfTilesToDelete.Add(pendingIdToDelete);
										// store the current best
										pendingIdToDelete = id;
										bestCacheTime = cacheTime;
									} else {
										// the tile being considered isn't the most recent tile
										// with this x,y,zoom and type; mark it for deletion
										idsOfTilesToDelete.Add(id);
									}
								}
							}
						}
					}
				}
			}

			if (idsOfTilesToDelete.Count > 0) {
				var transaction = conn.BeginTransaction();
				// Only Tiles rows are removed here; their TilesData rows are left for
				// RemoveOrphans.
				DeleteTiles(conn, idsOfTilesToDelete);
				transaction.Commit();
			}

			conn.Close();

			return idsOfTilesToDelete.Count;
		}


		/// <summary>
		/// Deletes Tiles rows with no TilesData row and TilesData rows with no Tiles row, and
		/// returns the total. Both id sets are read before any deletion.
		/// </summary>
		public static int RemoveOrphans(string databaseFile)
		{
			var idsOfTiles = ConvertToIdSet(ReadTiles(databaseFile));
			var idsOfTilesData = ReadTilesDataIDs(databaseFile);

			var idsOfOrphansInTiles = new HashSet<long>(idsOfTiles);
			idsOfOrphansInTiles.ExceptWith(idsOfTilesData);
			var idsOfOrphansInTilesData = new HashSet<long>(idsOfTilesData);
			idsOfOrphansInTilesData.ExceptWith(idsOfTiles);

			int orphansFound;
			// A writable connection is opened only when there is something to delete.
			if (idsOfOrphansInTiles.Count > 0) {
				var conn = OpenConnection(databaseFile, false);

				// deleting orphans from the tiles table
				DeleteTiles(conn, idsOfOrphansInTiles);
				orphansFound = idsOfOrphansInTiles.Count;

				conn.Close();
			} else {
				orphansFound = 0;
			}

			if (idsOfOrphansInTilesData.Count > 0) {
				var connection = OpenConnection(databaseFile, false);

				// deleting orphans from the tilesData table
				DeleteTilesData(connection, idsOfOrphansInTilesData);
				orphansFound += idsOfOrphansInTilesData.Count;

				connection.Close();
			}

			return orphansFound;
		}


		private static ISet<long> ReadTilesDataIDs(string databaseFile)
		{
			var conn = OpenConnection(databaseFile);

			var idsOfTilesData = new HashSet<long>();

			const string SQL_TILESDATA_ID = "SELECT id FROM TilesData";
			using (var select = new SQLiteCommand(SQL_TILESDATA_ID, conn))
			{
				using (var reader = select.ExecuteReader())
				{
					while (reader.Read())
					{
						const int columnId = 0;
						int tileId = reader.GetInt32(columnId);
						idsOfTilesData.Add(tileId);
					}
				}
			}

			conn.Close();

			return idsOfTilesData;
		}


		private static void DeleteTiles(SQLiteConnection connection, ICollection<long> idsOfTilesToDelete)
		{
			// Empty input issues no statement.
			if (idsOfTilesToDelete.Count == 0) return;

			// Capacity is only a starting size of about six characters per id; 1000 ids start at
			// 6100.
			var sqlBuilder = new StringBuilder(100 + idsOfTilesToDelete.Count*6);
			sqlBuilder.Append("DELETE FROM Tiles WHERE id IN(");

			sqlBuilder.Append(GSAKReader.BuildIDList(idsOfTilesToDelete));
			sqlBuilder.Append(");");

			GSAKReader.ExecuteNonQuery(sqlBuilder.ToString(), connection);
		}

		private static void DeleteTilesData(SQLiteConnection connection, ICollection<long> idsOfTilesDataToDelete)
		{
			if (idsOfTilesDataToDelete.Count == 0) return;

			var sqlBuilder = new StringBuilder(100 + idsOfTilesDataToDelete.Count * 6);
			sqlBuilder.Append("DELETE FROM TilesData WHERE id IN(");

			sqlBuilder.Append(GSAKReader.BuildIDList(idsOfTilesDataToDelete));
			sqlBuilder.Append(");");

			GSAKReader.ExecuteNonQuery(sqlBuilder.ToString(), connection);
		}

	}
}
