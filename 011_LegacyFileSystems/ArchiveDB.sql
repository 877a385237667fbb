-- SQLite schema of ArchiveDBModel (container ArchiveDBEntities), written from the entity classes.
CREATE TABLE "Tape_FilesArchive" (
  "FileID" TEXT NOT NULL,
  "FileName" TEXT,
  "PrevAddress" TEXT,
  "DateTime" DATETIME,
  "FileSize" TEXT,
  "FirstBlock" TEXT,
  "BlockSize" TEXT,
  "MediaID" TEXT,
  "HeaderID" TEXT,
  "EndBlock" INTEGER NOT NULL,
  "Delete" INTEGER,
  "Set" TEXT,
  PRIMARY KEY ("FileID")
);
CREATE TABLE "Tape_HeaderFile" (
  "ID" TEXT NOT NULL,
  "Title" TEXT,
  "ProgramDate" TEXT,
  "KeyWord" TEXT,
  "Comment" TEXT,
  PRIMARY KEY ("ID")
);
CREATE TABLE "Tape_Media" (
  "MediaID" TEXT NOT NULL,
  "MediaName" TEXT,
  "CreateTime" TEXT,
  "Capacity" TEXT,
  "BlockSize" TEXT,
  "Remaining" TEXT,
  PRIMARY KEY ("MediaID")
);
