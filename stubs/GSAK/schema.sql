-- Stand-in for GSAK's database sqlite.db3 (GSAK itself is not rebuilt): only the tables and
-- columns that the program reads and writes. Runs and tests make a database from it.
CREATE TABLE Caches (
  Code TEXT NOT NULL PRIMARY KEY,
  Name TEXT,
  SmartName TEXT
);
CREATE INDEX cachessmart ON Caches (SmartName COLLATE gsaknocase);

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
