-- SQLite schema of DataMigrationRadioModel (container DataMigrationRadioEntities), written from the entity classes.
CREATE TABLE "Tape_FilesArchive" (
  "FileID" INTEGER NOT NULL,
  "FileName" TEXT NOT NULL,
  "PrevAddress" TEXT,
  "FileSize" INTEGER NOT NULL,
  "EndBlock" INTEGER NOT NULL,
  "FirstBlock" INTEGER NOT NULL,
  "MediaID" UNIQUEIDENTIFIER NOT NULL,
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
