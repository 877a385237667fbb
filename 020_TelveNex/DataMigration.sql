-- SQLite schema of DataMigrationModel (container DataMigrationEntities), written from the entity classes.
CREATE TABLE "Tape_FilesArchive" (
  "FileID" UNIQUEIDENTIFIER NOT NULL,
  "FileName" TEXT NOT NULL,
  "PrevAddress" TEXT,
  "FileSize" INTEGER,
  "FirstBlock" INTEGER NOT NULL,
  "BlockSize" INTEGER NOT NULL,
  "MediaID" UNIQUEIDENTIFIER NOT NULL,
  "EndBlock" INTEGER NOT NULL,
  "MigratingPhase" INTEGER NOT NULL,
  "Title" TEXT,
  "Keyword" TEXT,
  "Description" TEXT,
  "Comment" TEXT,
  PRIMARY KEY ("FileID"),
  FOREIGN KEY ("MediaID") REFERENCES "Tape_Media" ("MediaID")
);
CREATE TABLE "Tape_Media" (
  "MediaID" UNIQUEIDENTIFIER NOT NULL,
  "MediaName" TEXT NOT NULL,
  "ReachToEnd" BOOLEAN NOT NULL,
  "LastBlock" INTEGER NOT NULL,
  PRIMARY KEY ("MediaID")
);
