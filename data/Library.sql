-- A symbol library .mdb (LibrariesData; file named in HyDrawData LibraryDetails.DatabaseName,
-- e.g. HydraulicGenericData.mdb), as an SQLite file: schema and seed rows of a current library.
-- Type conventions: see HyDrawData.sql.

-- Legacy columns MenuItems, ComponentName, Description, ComponentType, SymbolType are gone
-- (UpdateDataBase). NodeID and IsStackable default 0 (CopyParentSchema re-adds these defaults).
CREATE TABLE GN_PAGEDATA (
    DrawingName     VARCHAR(255) COLLATE NOCASE CHECK(length(DrawingName) <= 255),  -- symbol file name
    NodeID          INTEGER DEFAULT 0,
    Path            VARCHAR(255) COLLATE NOCASE CHECK(length(Path) <= 255),         -- sub folder
    IsStackable     BOOLEAN NOT NULL DEFAULT 0,
    DateCreated     DATETIME,
    DateModified    DATETIME,
    SymbolName      VARCHAR(255) COLLATE NOCASE CHECK(length(SymbolName) <= 255),   -- read by GetSymbolName
    ComponentTypeID INTEGER,                -- added: long (UpdateDataBase)
    ApplicationID   INTEGER,                -- added: long (UpdateDataBase)
    DisplayOrder    INTEGER,                -- added: integer (CheckDisplayOrder)
    ModifiedBy      TEXT COLLATE NOCASE,    -- added: Text; 'VEST' = shipped symbol
    VESTModified    DATETIME                -- added: Date
);

-- SortOrder defaults 0 (CopyParentSchema re-adds that default).
CREATE TABLE MenuData (
    NodeID          INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeName        VARCHAR(255) COLLATE NOCASE CHECK(length(NodeName) <= 255),
    ParentID        INTEGER,                -- 0 = root
    IsStackable     BOOLEAN NOT NULL DEFAULT 0,
    SortOrder       INTEGER DEFAULT 0,
    Node            INTEGER,                -- legacy node number, read by UpdateNodeId
    FolderID        GUID COLLATE NOCASE     -- added: GUID (ChangeFolderIDDataType)
);

CREATE TABLE LibraryName (                  -- one row
    Library         VARCHAR(255) COLLATE NOCASE CHECK(length(Library) <= 255)
);

-- Created by the code ("Create table ... (Item_Name char(25),Update_Date Date)") when the first
-- update/import finds them missing; present in a shipped library (CopyParentSchema copies them).
CREATE TABLE Last_Import_Info (
    Item_Name       VARCHAR(25) COLLATE NOCASE CHECK(length(Item_Name) <= 25),
    Update_Date     DATETIME
);

CREATE TABLE Last_Update_Info (
    Item_Name       VARCHAR(25) COLLATE NOCASE CHECK(length(Item_Name) <= 25),
    Update_Date     DATETIME
);


-- ---------------------------------------------------------------------------------- seed rows

INSERT INTO LibraryName (Library) VALUES ('Hydraulic Generic');

INSERT INTO MenuData (NodeID, NodeName, ParentID, IsStackable, SortOrder, Node, FolderID) VALUES
    (1, 'Valves',             0, 0, 1, NULL, '3b8e5d20-0001-4f6a-8c2d-000000000001'),
    (2, 'Directional Valves', 1, 0, 1, NULL, '3b8e5d20-0002-4f6a-8c2d-000000000002'),
    (3, 'Pumps',              0, 0, 2, NULL, '3b8e5d20-0003-4f6a-8c2d-000000000003');

-- The update/import bookkeeping rows the code writes when it creates these tables.
INSERT INTO Last_Import_Info (Item_Name, Update_Date) VALUES
    ('Server_Time', '2025-01-01 00:00:00'), ('Update_Client_Time', '2025-01-01 00:00:00'),
    ('Server_Time_DWG', '2025-01-01 00:00:00'), ('Update_Client_Time_DWG', '2025-01-01 00:00:00');
INSERT INTO Last_Update_Info (Item_Name, Update_Date) VALUES
    ('Server_Time', '2025-01-01 00:00:00'), ('Update_Client_Time', '2025-01-01 00:00:00'),
    ('Server_Time_DWG', '2025-01-01 00:00:00'), ('Update_Client_Time_DWG', '2025-01-01 00:00:00');
