-- SubSystemData.mdb (SubSystemsData; <SubSystemFolder>\MenuData\SubSystemData.mdb), as an SQLite
-- file: schema and seed rows of a fully migrated, current installation.
-- Type conventions: see HyDrawData.sql. Each optional property has its value table
-- (Properties.LinkedTableName): SubsystemID and a column named as the property.

-- Column order matters: InsertExistingSubSystems reads rows by position [0]..[6].
CREATE TABLE SubSystems (
    SubsystemID     INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryID      INTEGER,
    ModelCode       VARCHAR(255) COLLATE NOCASE CHECK(length(ModelCode) <= 255),
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255),
    ManufacturerID  INTEGER,
    DrawingName     VARCHAR(255) COLLATE NOCASE CHECK(length(DrawingName) <= 255),
    ApplicationID   INTEGER
);

CREATE TABLE Category (
    CategoryID      INTEGER PRIMARY KEY AUTOINCREMENT,
    Category        VARCHAR(255) COLLATE NOCASE CHECK(length(Category) <= 255)
);

CREATE TABLE Manufacturer (
    ManufacturerID  INTEGER PRIMARY KEY AUTOINCREMENT,
    Manufacturer    VARCHAR(255) COLLATE NOCASE CHECK(length(Manufacturer) <= 255)
);

-- Mandatory properties are columns of SubSystems; "UsedWith" + Applications.Application.
CREATE TABLE Properties (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    MandatoryItem   BOOLEAN NOT NULL DEFAULT 0,
    SortKey         INTEGER,
    LinkedTableName VARCHAR(255) COLLATE NOCASE CHECK(length(LinkedTableName) <= 255),
    UsedWithHydraulic  BOOLEAN NOT NULL DEFAULT 0,
    UsedWithPneumatic  BOOLEAN NOT NULL DEFAULT 0,
    UsedWithElectrical BOOLEAN NOT NULL DEFAULT 0
);

-- Value tables of the optional properties (Properties rows below).
CREATE TABLE SubSystemPressure (SubsystemID INTEGER, Pressure DOUBLE);
CREATE TABLE SubSystemFlow     (SubsystemID INTEGER, Flow DOUBLE);
CREATE TABLE SubSystemCoated   (SubsystemID INTEGER, Coated BOOLEAN);
CREATE TABLE SubSystemColor    (SubsystemID INTEGER, Color VARCHAR(50) COLLATE NOCASE CHECK(length(Color) <= 50));

-- created: UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem (Number = Double)
CREATE TABLE MenuData (
    NodeID          INTEGER PRIMARY KEY AUTOINCREMENT,
    NodeName        VARCHAR(50) COLLATE NOCASE CHECK(length(NodeName) <= 50),
    ParentID        DOUBLE,
    IsStackable     BOOLEAN NOT NULL DEFAULT 0,
    SortOrder       DOUBLE,
    FolderID        GUID COLLATE NOCASE
);

CREATE TABLE GN_PAGEDATA (                  -- created: idem
    DrawingName     VARCHAR(50) COLLATE NOCASE CHECK(length(DrawingName) <= 50),
    NodeID          DOUBLE,
    Path            VARCHAR(100) COLLATE NOCASE CHECK(length(Path) <= 100),
    IsStackable     BOOLEAN NOT NULL DEFAULT 0,
    ComponentTypeID DOUBLE,
    ApplicationID   DOUBLE,
    DateCreated     DATETIME,
    DateModified    DATETIME,
    DisplayOrder    DOUBLE,
    ModifiedBy      TEXT COLLATE NOCASE,    -- added: LibrariesData.CheckMissingColumnAndInsert
    VESTModified    DATETIME                -- added: idem
);


-- ---------------------------------------------------------------------------------- seed rows

INSERT INTO Properties (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, MandatoryItem, SortKey, LinkedTableName, UsedWithHydraulic, UsedWithPneumatic, UsedWithElectrical) VALUES
    (1, 'ModelCode',    'Model Code',   1, 0, -1, 0, NULL, -1, -1, -1),
    (2, 'Description',  'Description',  1, 0, -1, 1, NULL, -1, -1, -1),
    (3, 'Manufacturer', 'Manufacturer', 1, 0, -1, 2, NULL, -1, -1, -1),
    (4, 'Category',     'Category',     1, 0, -1, 3, NULL, -1, -1, -1),
    (5, 'Pressure',     'Max Pressure', 2, 1, 0,  4, 'SubSystemPressure', -1, 0, 0),   -- unit category 1 Pressure
    (6, 'Flow',         'Max Flow',     2, 2, 0,  5, 'SubSystemFlow',     -1, 0, 0),   -- unit category 2 Flow
    (7, 'Coated',       'Coated',       4, 0, 0,  6, 'SubSystemCoated',   -1, 0, 0),
    (8, 'Color',        'Color',        1, 0, 0,  7, 'SubSystemColor',    -1, -1, 0);

INSERT INTO Category (CategoryID, Category) VALUES (1, 'Power Unit');
INSERT INTO Manufacturer (ManufacturerID, Manufacturer) VALUES (1, 'Generic');

-- The five root folders the CAD2018 update inserts (ParentID 0).
INSERT INTO MenuData (NodeID, NodeName, ParentID, IsStackable, SortOrder, FolderID) VALUES
    (1, 'Power Unit',               0, 0, NULL, '6f1c2a10-0001-4c1e-9a51-000000000001'),
    (2, 'Manifold Assembly',        0, 0, NULL, '6f1c2a10-0002-4c1e-9a51-000000000002'),
    (3, 'Valve Stack Assembly',     0, 0, NULL, '6f1c2a10-0003-4c1e-9a51-000000000003'),
    (4, 'Sectional Valve Assembly', 0, 0, NULL, '6f1c2a10-0004-4c1e-9a51-000000000004'),
    (5, 'Pump Motor Assembly',      0, 0, NULL, '6f1c2a10-0005-4c1e-9a51-000000000005');
