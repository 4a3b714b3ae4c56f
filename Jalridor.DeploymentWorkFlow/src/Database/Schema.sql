-- Creates the tables that SqlReleaseRepository reads and writes, in a new Deployment database.
CREATE TABLE Release
(
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Created datetime NOT NULL DEFAULT (GETDATE()),
    Title nvarchar(255) NOT NULL,
    ReleaseDescription nvarchar(max) NULL,
    ReleaseStatus int NOT NULL
)
GO

CREATE TABLE ReleaseAction
(
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ReleaseId int NOT NULL REFERENCES Release (Id),
    Created datetime NOT NULL DEFAULT (GETDATE()),
    CreatedBy nvarchar(255) NOT NULL,
    ActionType int NOT NULL,
    Comment nvarchar(max) NULL
)
GO
