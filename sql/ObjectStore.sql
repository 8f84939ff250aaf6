-- SQL Server schema of the object store (028 ObjectStoreADO) and the AppFabric store's backup
-- table (023 ObjectStoreAppFabric). ObjectStoreADO keeps each type in a table of its own, named
-- after the lower-cased type name that Save is given; album is an example of one.
CREATE TABLE [MemBack] (
    [id] BIGINT IDENTITY(1,1) PRIMARY KEY,
    [key] NVARCHAR(512) NOT NULL UNIQUE,
    [sertype] INT NOT NULL,
    [blob] IMAGE NULL,
    [created] DATETIME NOT NULL DEFAULT GETUTCDATE(),
    [modified] DATETIME NOT NULL DEFAULT GETUTCDATE()
);

CREATE TABLE [Dependency] (
    [dependerName] NVARCHAR(256) NOT NULL,
    [dependerId] BIGINT NOT NULL,
    [dependeeName] NVARCHAR(256) NULL,
    [dependeeId] BIGINT NOT NULL
);

CREATE TABLE [album] (
    [id] BIGINT IDENTITY(1,1) PRIMARY KEY,
    [created] DATETIME NOT NULL DEFAULT GETUTCDATE(),
    [modified] DATETIME NOT NULL DEFAULT GETUTCDATE(),
    [blob] IMAGE NULL
);
