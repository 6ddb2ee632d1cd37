-- Stand-in for GSAK's database sqlite.db3 (GSAK itself is not rebuilt): only the tables and
-- columns that the program reads and writes. Runs and tests make a database from it.
CREATE TABLE Caches (
  Code TEXT NOT NULL PRIMARY KEY,
  Name TEXT,
  SmartName TEXT,
  CacheType TEXT,
  Container TEXT,
  Difficulty REAL,
  Terrain REAL,
  Latitude REAL,
  Longitude REAL,
  Found INTEGER DEFAULT 0,
  Archived INTEGER DEFAULT 0,
  TempDisabled INTEGER DEFAULT 0
);
CREATE INDEX cachessmart ON Caches (SmartName COLLATE gsaknocase);

-- The other waypoints of a cache (parking, stages, ...); cType holds the type's full name.
CREATE TABLE Waypoints (
  cParent TEXT NOT NULL,
  cCode TEXT NOT NULL PRIMARY KEY,
  cName TEXT,
  cType TEXT,
  cLat REAL,
  cLon REAL
);

CREATE TABLE Logs (
  lParent TEXT NOT NULL,
  lLogId INTEGER NOT NULL,
  lType TEXT,
  lBy TEXT,
  lDate DATE
);

-- One column per custom field; GefundenVon is the one the program writes.
CREATE TABLE Custom (
  cCode TEXT NOT NULL PRIMARY KEY,
  GefundenVon TEXT
);
