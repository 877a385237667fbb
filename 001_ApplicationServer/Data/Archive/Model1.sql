-- SQLite schema of the archive database that 001 reads (model Data.Archive.Model1, container ArchiveDBEntities):
-- the inbox of tape requests and the archive of files on tape, written from the entity classes.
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
CREATE TABLE "Tape_Inbox" (
  "Id" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Priority" INTEGER,
  "FileName" TEXT,
  "FileID" TEXT,
  "Status" INTEGER,
  "Type" INTEGER,
  "StartTime" DATETIME,
  "EndTime" DATETIME,
  "EstimateSeconds" INTEGER,
  "ProgID" UNIQUEIDENTIFIER,
  "StatusMessage" TEXT,
  "LastTimeStamp" BLOB,
  "UserDefineData" TEXT,
  "DigitalMediaId" INTEGER,
  "RequestId" INTEGER,
  "Title" TEXT,
  "Description" TEXT,
  "TitleID" UNIQUEIDENTIFIER,
  "ShotId" INTEGER,
  "OrderTime" DATETIME,
  "Sets" TEXT,
  "Start" DATETIME,
  "End" DATETIME,
  "UserDescription" TEXT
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
