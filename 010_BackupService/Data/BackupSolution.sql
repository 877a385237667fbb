-- Creates the tables of the server's database (BackupSolutionModel) in an empty SQLite file.
-- Run by BackupSolutionDatabase.CreateIfMissing when the file named by the connection string does not exist.
CREATE TABLE "Agent" (
  "AgentId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AgentName" nvarchar NOT NULL,
  "AgentServiceHostUserName" nvarchar NOT NULL,
  "AgentServiceHostPassword" nvarchar NOT NULL,
  "UserId" integer NOT NULL,
  "OnlyForMe" bit NOT NULL,
  "AgentMaximumActiveJobs" int NOT NULL,
  "IsOnline" bit NOT NULL,
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "Agent_AgentPool" (
  "Agent_AgentPoolId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AgentPoolId" integer NOT NULL,
  "AgentId" integer NOT NULL,
  FOREIGN KEY ("AgentId") REFERENCES "Agent" ("AgentId"),
  FOREIGN KEY ("AgentPoolId") REFERENCES "AgentPool" ("AgentPoolId")
);
CREATE TABLE "AgentPool" (
  "AgentPoolId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AgentPoolName" nvarchar NOT NULL,
  "UserId" integer NOT NULL,
  "OnlyForMe" bit NOT NULL,
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "AgentResource" (
  "AgentResourceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AgentResourceAddressInProtocol" nvarchar NOT NULL,
  "AgentResourceUsername" nvarchar NOT NULL,
  "AgentResourcePassword" nvarchar NOT NULL,
  "AgentId" integer NOT NULL,
  "ResourceType" int NOT NULL,
  "AgentResourceName" nvarchar NOT NULL,
  FOREIGN KEY ("AgentId") REFERENCES "Agent" ("AgentId")
);
CREATE TABLE "AgentResourceMetaData" (
  "ResourceMetaDataId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "MetadataName" nvarchar NOT NULL,
  "MetadataValue" nvarchar,
  "AgentResourceId" integer NOT NULL,
  FOREIGN KEY ("AgentResourceId") REFERENCES "AgentResource" ("AgentResourceId")
);
CREATE TABLE "CommandAgent" (
  "CommandAgentId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "CommandAgentName" nvarchar NOT NULL,
  "CommandAgentConnectionString" nvarchar NOT NULL,
  "CommandAgentTypeId" int,
  "UserId" integer NOT NULL,
  "OnlyForMe" bit NOT NULL,
  FOREIGN KEY ("CommandAgentTypeId") REFERENCES "CommandAgentType" ("CommandAgentTypeId"),
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "CommandAgentType" (
  "CommandAgentTypeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "CommandAgentTypeName" nvarchar NOT NULL
);
CREATE TABLE "FailedJobRequest" (
  "FailedJobRequestId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FileSystemJobId" integer NOT NULL,
  "StartTime" datetime,
  "FailTime" datetime NOT NULL,
  "FailingReason" nvarchar NOT NULL,
  "ScheduledIn" datetime NOT NULL,
  "Progress" int NOT NULL,
  "ScheduledOut" datetime,
  FOREIGN KEY ("FileSystemJobId") REFERENCES "FileSystemJob" ("FileSystemJobId")
);
CREATE TABLE "FileSystemEntry" (
  "FileSystemEntryId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "TapeId" integer,
  "ParentId" integer,
  "FileSystemEntryName" nvarchar NOT NULL,
  "IsDirectoryOrFile" bit NOT NULL,
  "ResourceId" integer,
  "Linage" nvarchar,
  "Size" integer,
  "Linage2" nvarchar,
  "BackupTime" datetime NOT NULL,
  "AccessTime" datetime NOT NULL,
  "ChangeTime" datetime NOT NULL,
  "CreateTime" datetime NOT NULL,
  FOREIGN KEY ("ResourceId") REFERENCES "AgentResource" ("AgentResourceId"),
  FOREIGN KEY ("TapeId") REFERENCES "Tape" ("TapeId"),
  FOREIGN KEY ("ParentId") REFERENCES "FileSystemEntry" ("FileSystemEntryId")
);
-- Linage holds the ids of an entry's ancestors ("/6/"), Linage2 the names of its folders ("/docs/"): kept from the parent row.
CREATE TRIGGER "FileSystemEntry_Linage" AFTER INSERT ON "FileSystemEntry"
BEGIN
  UPDATE "FileSystemEntry" SET
    "Linage" = COALESCE((SELECT "Linage" || "FileSystemEntryId" || '/' FROM "FileSystemEntry" WHERE "FileSystemEntryId" = NEW."ParentId"), '/'),
    "Linage2" = COALESCE((SELECT "Linage2" || "FileSystemEntryName" || '/' FROM "FileSystemEntry" WHERE "FileSystemEntryId" = NEW."ParentId"), '/')
  WHERE "FileSystemEntryId" = NEW."FileSystemEntryId";
END;
CREATE TABLE "FileSystemEntry_FileSystemEntryMetaData" (
  "FileSystemEntry_MetaDataId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FileSystemEntryId" integer NOT NULL,
  "FileSystemEntryMetaDataId" integer NOT NULL,
  FOREIGN KEY ("FileSystemEntryId") REFERENCES "FileSystemEntry" ("FileSystemEntryId"),
  FOREIGN KEY ("FileSystemEntryMetaDataId") REFERENCES "FileSystemEntryMetaData" ("FileSystemMetaDataId")
);
CREATE TABLE "FileSystemEntryMetaData" (
  "FileSystemMetaDataId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "MetaDataName" nvarchar NOT NULL,
  "MetaDataType" int NOT NULL,
  "MetadataGroup" nvarchar,
  "Min" nvarchar,
  "Max" nvarchar,
  "Regex" nvarchar,
  "List" nvarchar,
  "Default" nvarchar
);
CREATE TABLE "FileSystemEntryMetadataValue" (
  "FileSystemEntryMetadataValueId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FileSystemEntry_MetaDataId" integer NOT NULL,
  "MetaDataBinaryValue" blob,
  "MetaDataIntValue" integer,
  "MetaDataStringValue" nvarchar,
  "MetaDataDateTimeValue" datetime,
  "MetaDataXmlValue" nvarchar,
  "MetaDataNTextValue" nvarchar,
  FOREIGN KEY ("FileSystemEntry_MetaDataId") REFERENCES "FileSystemEntry_FileSystemEntryMetaData" ("FileSystemEntry_MetaDataId")
);
CREATE TABLE "FileSystemJob" (
  "FileSystemJobId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "JobId" integer NOT NULL,
  "JobRequest" nvarchar NOT NULL,
  "JobTargetedTapePoolId" integer,
  "JobTargetedAgentPoolId" integer,
  "JobCreationDate" datetime NOT NULL,
  "FileSystemJobName" nvarchar NOT NULL,
  "PriorityInJob" int NOT NULL,
  "Completable" bit NOT NULL,
  "DeleteOnComplete" bit NOT NULL,
  "FileSystemJobParentId" integer,
  "RetryOnFail" int NOT NULL,
  FOREIGN KEY ("JobTargetedAgentPoolId") REFERENCES "AgentPool" ("AgentPoolId"),
  FOREIGN KEY ("FileSystemJobParentId") REFERENCES "FileSystemJob" ("FileSystemJobId"),
  FOREIGN KEY ("JobId") REFERENCES "Job" ("JobId"),
  FOREIGN KEY ("JobTargetedTapePoolId") REFERENCES "TapePool" ("TapePoolId")
);
CREATE TABLE "Job" (
  "JobId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "JobName" nvarchar NOT NULL,
  "JobPriority" int NOT NULL,
  "UserId" integer NOT NULL,
  "IsActive" bit NOT NULL,
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "Job_CommandAgent" (
  "JobId" integer NOT NULL,
  "CommandAgentId" integer NOT NULL,
  "PreCommand" nvarchar,
  "PostCommand" nvarchar,
  "FailCommand" nvarchar,
  "Job_CommandAgentId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Job_CommandAgentParentId" integer,
  "FailJobIfCommandFails" bit,
  FOREIGN KEY ("CommandAgentId") REFERENCES "CommandAgent" ("CommandAgentId"),
  FOREIGN KEY ("JobId") REFERENCES "Job" ("JobId"),
  FOREIGN KEY ("Job_CommandAgentParentId") REFERENCES "Job_CommandAgent" ("Job_CommandAgentId")
);
CREATE TABLE "Prompt" (
  "PromptId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "PromptMessage" nvarchar NOT NULL,
  "PromptAnswer" bit,
  "RunningJobRequestId" integer NOT NULL,
  "PromptPath" nvarchar,
  "AgentIsWaiting" bit NOT NULL,
  FOREIGN KEY ("RunningJobRequestId") REFERENCES "RunningJobRequest" ("RunningJobRequestId")
);
CREATE TABLE "Role" (
  "RoleId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "RoleName" nvarchar NOT NULL,
  "RoleDescription" nvarchar
);
CREATE TABLE "Role_ServiceFunction" (
  "Role_ServiceFunctionId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "RoleId" integer NOT NULL,
  "ServiceFunctionId" integer NOT NULL,
  "IsAllowOrDeny" bit NOT NULL,
  "Adding" bit NOT NULL,
  "Deleting" bit NOT NULL,
  "Changing" bit NOT NULL,
  "Materializing" bit NOT NULL,
  "OtherUsers" bit NOT NULL,
  FOREIGN KEY ("RoleId") REFERENCES "Role" ("RoleId"),
  FOREIGN KEY ("ServiceFunctionId") REFERENCES "ServiceFunction" ("ServiceFunctionId")
);
CREATE TABLE "RunningJobRequest" (
  "RunningJobRequestId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FileSystemJobId" integer NOT NULL,
  "StartTime" datetime,
  "EndTime" datetime,
  "Progress" int NOT NULL,
  "PromptExpirationTimeSpan" nvarchar,
  "ScheduledIn" datetime NOT NULL,
  "ScheduleOut" datetime,
  "AgentId" integer,
  "RunningJobRequestParentId" integer,
  "Status" int NOT NULL,
  "TapeId" integer,
  FOREIGN KEY ("AgentId") REFERENCES "Agent" ("AgentId"),
  FOREIGN KEY ("FileSystemJobId") REFERENCES "FileSystemJob" ("FileSystemJobId"),
  FOREIGN KEY ("RunningJobRequestParentId") REFERENCES "RunningJobRequest" ("RunningJobRequestId"),
  FOREIGN KEY ("TapeId") REFERENCES "Tape" ("TapeId")
);
CREATE TABLE "ScheduleUnit" (
  "ScheduleUnitId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ScheduleUnitStart" int NOT NULL,
  "ScheduleUnitEnd" int NOT NULL,
  "ScheduleUnitTypeId" integer NOT NULL,
  "JobId" integer NOT NULL,
  "ScheduleUnitParentId" integer,
  "ScheduleUnitCalendarId" int NOT NULL,
  "PeriodCounter" int,
  FOREIGN KEY ("JobId") REFERENCES "Job" ("JobId"),
  FOREIGN KEY ("ScheduleUnitParentId") REFERENCES "ScheduleUnit" ("ScheduleUnitId"),
  FOREIGN KEY ("ScheduleUnitCalendarId") REFERENCES "ScheduleUnitCalendar" ("ScheduleUnitCalendarId"),
  FOREIGN KEY ("ScheduleUnitTypeId") REFERENCES "ScheduleUnitType" ("ScheduleUnitTypeId")
);
CREATE TABLE "ScheduleUnitCalendar" (
  "ScheduleUnitCalendarId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "CalendarName" nvarchar NOT NULL
);
CREATE TABLE "ScheduleUnitType" (
  "ScheduleUnitTypeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ScheduleUnitTypeName" nvarchar NOT NULL
);
CREATE TABLE "Search" (
  "Id" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SuggestionText" nvarchar NOT NULL,
  "Rank" int NOT NULL
);
CREATE TABLE "ServiceFunction" (
  "ServiceFunctionId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ServiceFunctionName" nvarchar NOT NULL,
  "ServiceFunctionDescrition" nvarchar
);
CREATE TABLE "SuccessFulJobRequest" (
  "SuccessfulJobRequestId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "FileSystemJobId" integer NOT NULL,
  "StartTime" datetime NOT NULL,
  "EndTime" datetime NOT NULL,
  "ScheduledIn" datetime NOT NULL,
  "ScheduledOut" datetime,
  "Result" nvarchar,
  FOREIGN KEY ("FileSystemJobId") REFERENCES "FileSystemJob" ("FileSystemJobId")
);
CREATE TABLE "SystemState" (
  "Id" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SystemCurrentTime" datetime NOT NULL
);
CREATE TABLE "Tape" (
  "TapeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "TapeName" nvarchar NOT NULL,
  "TapeCapacity" integer NOT NULL,
  "TapeRemaining" integer NOT NULL,
  "TapeFormat" int NOT NULL,
  "TapeBarcode" nvarchar,
  "TapeLibId" integer,
  "Slot" integer,
  "UserId" integer NOT NULL,
  "OnlyForMe" bit NOT NULL,
  "TapeRemainingAllocate" integer NOT NULL,
  "TapeCurrentPlace" nvarchar,
  "Description" nvarchar,
  "Retired" bit NOT NULL,
  "Compressed" bit NOT NULL,
  "Info" nvarchar,
  "TapeRequestedPlace" nvarchar,
  FOREIGN KEY ("TapeLibId") REFERENCES "TapeLib" ("TapeLibId"),
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "Tape_TapePool" (
  "TapeId" integer NOT NULL,
  "TapePoolId" integer NOT NULL,
  "Tape_TapePoolId" INTEGER PRIMARY KEY AUTOINCREMENT,
  FOREIGN KEY ("TapeId") REFERENCES "Tape" ("TapeId"),
  FOREIGN KEY ("TapePoolId") REFERENCES "TapePool" ("TapePoolId")
);
CREATE TABLE "TapeLib" (
  "TapeLibId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "TapeLibName" nvarchar NOT NULL,
  "TapeLibSerialNumber" nvarchar,
  "TapeLibType" nvarchar
);
CREATE TABLE "TapePool" (
  "TapePoolId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "TapePoolName" nvarchar NOT NULL,
  "TapePoolDescription" nvarchar,
  "UserId" integer NOT NULL,
  "OnlyForMe" bit NOT NULL,
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
CREATE TABLE "User" (
  "UserId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "UserName" nvarchar NOT NULL,
  "UserPassword" nvarchar,
  "Active" bit NOT NULL,
  "UserPrioritySetLimit" int NOT NULL
);
CREATE TABLE "User_Role" (
  "UserId" integer NOT NULL,
  "RoleId" integer NOT NULL,
  "User_RoleId" INTEGER PRIMARY KEY AUTOINCREMENT,
  FOREIGN KEY ("RoleId") REFERENCES "Role" ("RoleId"),
  FOREIGN KEY ("UserId") REFERENCES "User" ("UserId")
);
