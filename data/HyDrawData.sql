-- HyDrawData.mdb (HyDrawGenData, ConnectionLineData), as an SQLite file: schema and seed rows
-- of a fully migrated, current installation.
-- Declared types, as the OleDb stand-in maps them: INTEGER = Long (Int32), INTEGER PRIMARY KEY
-- AUTOINCREMENT = AutoNumber, DOUBLE = Double (also Jet NUMBER), BOOLEAN = Yes/No (-1/0),
-- DATETIME = Date/Time ('yyyy-MM-dd HH:mm:ss'), VARCHAR(n) = Text(n), TEXT = Memo, GUID = text.
-- Text compares ignore case (NOCASE), as in Access. "added" = column added by migration code;
-- "created" = table the code creates itself.

CREATE TABLE Applications (
    ApplicationID   INTEGER PRIMARY KEY,
    Application     VARCHAR(255) COLLATE NOCASE CHECK(length(Application) <= 255)
);

-- Column order matters: InsertColumnToTablePropertyDataType copies column 1 into DisplayName.
CREATE TABLE PropertyDataType (
    PropertyTypeID  INTEGER PRIMARY KEY,
    PropertyType    VARCHAR(255) COLLATE NOCASE CHECK(length(PropertyType) <= 255),
    DisplayName     TEXT COLLATE NOCASE                         -- added: "ADD DisplayName Text"
);

CREATE TABLE LibraryDetails (
    ID              INTEGER PRIMARY KEY AUTOINCREMENT,
    LibraryName     VARCHAR(255) COLLATE NOCASE CHECK(length(LibraryName) <= 255),
    DatabaseName    VARCHAR(255) COLLATE NOCASE CHECK(length(DatabaseName) <= 255),
    SymbolLibraryPath VARCHAR(255) COLLATE NOCASE CHECK(length(SymbolLibraryPath) <= 255),
    IsUserData      BOOLEAN NOT NULL DEFAULT 0,
    IsDefaultData   BOOLEAN NOT NULL DEFAULT 0,
    IsEvalVersion   BOOLEAN NOT NULL DEFAULT 0,
    ParentLibraryID INTEGER,                                    -- added: LONG; NULL = top level
    IsSubSystem     BOOLEAN NOT NULL DEFAULT 0                  -- added: YESNO
);

CREATE TABLE Unit (
    UnitID          INTEGER PRIMARY KEY AUTOINCREMENT,
    Unit            VARCHAR(255) COLLATE NOCASE CHECK(length(Unit) <= 255),
    UnitPrecision   INTEGER,
    Description     VARCHAR(100) COLLATE NOCASE CHECK(length(Description) <= 100),   -- added
    InternalName    VARCHAR(100) COLLATE NOCASE CHECK(length(InternalName) <= 100)   -- added
);

CREATE TABLE UnitCategory (
    UnitCategoryID  INTEGER PRIMARY KEY AUTOINCREMENT,
    UnitCategory    VARCHAR(255) COLLATE NOCASE CHECK(length(UnitCategory) <= 255),
    UnitIDMetric    INTEGER,
    UnitIDImperial  INTEGER,
    InternalName    VARCHAR(100) COLLATE NOCASE CHECK(length(InternalName) <= 100),  -- added
    IsUserData      BOOLEAN NOT NULL DEFAULT 0                                       -- added
);

CREATE TABLE Units (                        -- created: CreateNewTableUnits (Number = Double)
    UnitID          DOUBLE,
    CategoryID      DOUBLE
);

CREATE TABLE UnitConversion (
    FromUnitID      INTEGER,
    ToUnitID        INTEGER,
    MultiplicationFactor DOUBLE
);

CREATE TABLE UnitSetting (                  -- one row; 0 metric, 1 imperial
    CurrentUnitType INTEGER
);

CREATE TABLE ConnectionType (
    ConnectionTypeID INTEGER PRIMARY KEY AUTOINCREMENT,
    ConnectionType  VARCHAR(255) COLLATE NOCASE CHECK(length(ConnectionType) <= 255),
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    Layer           VARCHAR(255) COLLATE NOCASE CHECK(length(Layer) <= 255),
    Color           VARCHAR(255) COLLATE NOCASE CHECK(length(Color) <= 255),
    LinePattern     VARCHAR(255) COLLATE NOCASE CHECK(length(LinePattern) <= 255),
    LineWeight      DOUBLE,                                     -- 9999 = by layer
    ApplicationID   INTEGER,
    AllowEdit       BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE ConnectionProperty (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    AllowEdit       BOOLEAN NOT NULL DEFAULT 0,
    MandatoryItem   BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE ConnectionDesignProperty (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    MandatoryItem   BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE LinkConnectionProperty (
    ConnectionTypeID INTEGER,
    PropertyID      INTEGER,
    SortKey         INTEGER
);

CREATE TABLE LinkConnectionDesignProperty (
    ConnectionTypeID INTEGER,
    PropertyID      INTEGER,
    SortKey         INTEGER
);

CREATE TABLE LinkedConnectionLineWithLineType (
    ConnectionTypeID INTEGER,
    LineTypeID      INTEGER
);

CREATE TABLE ConnectionDisplayProperties (  -- created: UpdateDatabaseForDisplayProperties
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(100) COLLATE NOCASE UNIQUE CHECK(length(InternalName) <= 100),
    DisplayName     VARCHAR(100) COLLATE NOCASE CHECK(length(DisplayName) <= 100)
);

CREATE TABLE ConnectionDisplayPropertyInfo (  -- created: idem
    DisplayPropID   INTEGER,
    PropertyID      INTEGER,
    isDesignProperty BOOLEAN NOT NULL DEFAULT 0,
    Prefix          VARCHAR(20) COLLATE NOCASE CHECK(length(Prefix) <= 20),
    Suffix          VARCHAR(20) COLLATE NOCASE CHECK(length(Suffix) <= 20),
    ShowUnit        BOOLEAN NOT NULL DEFAULT 0,
    PropIndex       INTEGER
);

CREATE TABLE LinkConnectionDisplayProperty (  -- created: idem
    ConnectionTypeId INTEGER,
    PropertyID      INTEGER,
    isVisible       BOOLEAN NOT NULL DEFAULT 0
);

-- created: UpdateDataBaseForConnectionLineProps; ID, OD, WallThickness dropped again by the
-- HyDrawCAD2018 update (values now in TableNameID/OD/WallThickness).
CREATE TABLE PipesNTubes (
    LineID          INTEGER PRIMARY KEY AUTOINCREMENT,
    LineTypeID      INTEGER,
    MaterialID      INTEGER,
    RatedPressure   DOUBLE,
    NominalSize     VARCHAR(20) COLLATE NOCASE CHECK(length(NominalSize) <= 20)
);

CREATE TABLE PipeNTubeMaterial (            -- created: idem
    MaterialID      INTEGER PRIMARY KEY AUTOINCREMENT,
    Material        VARCHAR(50) COLLATE NOCASE CHECK(length(Material) <= 50)
);

-- created: idem; column order matters (INSERT INTO ConnectionLineType VALUES (3,'Hose','Hose')).
CREATE TABLE ConnectionLineType (
    LineTypeID      INTEGER PRIMARY KEY AUTOINCREMENT,
    LineType        VARCHAR(20) COLLATE NOCASE CHECK(length(LineType) <= 20),
    LineTypeInternalName VARCHAR(50) COLLATE NOCASE CHECK(length(LineTypeInternalName) <= 50)  -- added
);

CREATE TABLE LinkedPhysicalConnectionModelProperties (   -- created: HyDrawCAD2018 update
    PropertyID      DOUBLE,
    LineTypeID      DOUBLE,
    SortKey         DOUBLE
);

CREATE TABLE LinkedPhysicalConnectionDesignProperties (  -- created: idem
    PropertyID      DOUBLE,
    LineTypeID      DOUBLE,
    SortKey         DOUBLE
);

CREATE TABLE LinkedPhysicalConnectionDisplayProperties ( -- created: idem
    PropertyID      DOUBLE,
    LineTypeID      DOUBLE,
    isVisible       BOOLEAN NOT NULL DEFAULT 0
);

-- Per-property value tables "TableName" + ConnectionProperty.InternalName; these three come
-- from the HyDrawCAD2018 update, others are created on demand.
CREATE TABLE TableNameID (LineID DOUBLE, ID DOUBLE);
CREATE TABLE TableNameOD (LineID DOUBLE, OD DOUBLE);
CREATE TABLE TableNameWallThickness (LineID DOUBLE, WallThickness DOUBLE);


-- ---------------------------------------------------------------------------------- seed rows

INSERT INTO Applications VALUES (1, 'Hydraulic'), (2, 'Pneumatic'), (3, 'Electrical');

INSERT INTO PropertyDataType VALUES
    (1, 'Text', 'Text'), (2, 'Number', 'Number'), (3, 'Currency', 'Currency'), (4, 'Yes/No', 'Yes/No');

INSERT INTO LibraryDetails (ID, LibraryName, DatabaseName, SymbolLibraryPath, IsUserData, IsDefaultData, IsEvalVersion, ParentLibraryID, IsSubSystem) VALUES
    (1, 'Hydraulic Generic', 'HydraulicGenericData.mdb', 'Symbols', 0, -1, 0, NULL, 0),
    (2, 'SubSystems', 'SubsystemData.mdb', 'Symbols', 0, 0, 0, NULL, -1);  -- as UpdateLibraryDetailsForHyDrawCAD2018 inserts it

-- Units; the same rows (by InternalName) are in Migration/Unit.xml, UnitCategory.xml, Units.xml,
-- UnitConversion.xml. Category 29 (Length, mm/in) is hard-coded by the code (ID, OD,
-- WallThickness, NominalID).
INSERT INTO Unit (UnitID, Unit, UnitPrecision, Description, InternalName) VALUES
    (1,  'bar',     1, 'Bar',                     'bar'),
    (2,  'psi',     0, 'Pound per square inch',   'psi'),
    (3,  'MPa',     2, 'Megapascal',              'MPa'),
    (4,  'l/min',   1, 'Litre per minute',        'lpm'),
    (5,  'gpm',     2, 'US gallon per minute',    'gpm'),
    (6,  'cc/rev',  1, 'Cubic centimetre per revolution', 'ccrev'),
    (7,  'in3/rev', 3, 'Cubic inch per revolution',       'in3rev'),
    (8,  'N',       0, 'Newton',                  'N'),
    (9,  'lbf',     0, 'Pound-force',             'lbf'),
    (10, 'kW',      2, 'Kilowatt',                'kW'),
    (11, 'hp',      2, 'Horsepower',              'hp'),
    (12, 'mm',      1, 'Millimetre',              'mm'),
    (13, 'in',      3, 'Inch',                    'in');

INSERT INTO UnitCategory (UnitCategoryID, UnitCategory, UnitIDMetric, UnitIDImperial, InternalName, IsUserData) VALUES
    (1,  'Pressure',     1,  2,  'Pressure',     0),
    (2,  'Flow',         4,  5,  'Flow',         0),
    (3,  'Displacement', 6,  7,  'Displacement', 0),
    (4,  'Force',        8,  9,  'Force',        0),
    (5,  'Power',        10, 11, 'Power',        0),
    (29, 'Length',       12, 13, 'Length',       0);

INSERT INTO Units (UnitID, CategoryID) VALUES
    (1, 1), (2, 1), (3, 1), (4, 2), (5, 2), (6, 3), (7, 3), (8, 4), (9, 4), (10, 5), (11, 5), (12, 29), (13, 29);

INSERT INTO UnitConversion (FromUnitID, ToUnitID, MultiplicationFactor) VALUES
    (1, 2, 14.5038),  (2, 1, 0.0689476), (1, 3, 0.1),      (3, 1, 10),
    (2, 3, 0.00689476), (3, 2, 145.038),
    (4, 5, 0.264172), (5, 4, 3.78541),
    (6, 7, 0.0610237), (7, 6, 16.3871),
    (8, 9, 0.224809), (9, 8, 4.44822),
    (10, 11, 1.34102), (11, 10, 0.7457),
    (12, 13, 0.0393701), (13, 12, 25.4);

INSERT INTO UnitSetting (CurrentUnitType) VALUES (0);

-- Connection types; the ISO update (UpdateConnectionLineAsperISO) has run: 'Working' exists,
-- Tank shows as Reservoir, Pilot as Control.
INSERT INTO ConnectionType (ConnectionTypeID, ConnectionType, InternalName, Layer, Color, LinePattern, LineWeight, ApplicationID, AllowEdit) VALUES
    (1, 'Pressure',  'Pressure', 'ISO_LIN_PRE', 'BYLAYER', 'Continuous', 9999,  1, 0),
    (2, 'Reservoir', 'Tank',     'ISO_LIN_RES', 'BYLAYER', 'Continuous', 9999,  1, 0),
    (3, 'Control',   'Pilot',    'ISO_LIN_CON', 'BYLAYER', 'Dashed',     9999,  1, 0),
    (4, 'Drain',     'Drain',    'ISO_LIN_DRA', 'BYLAYER', 'Dashed',     9999,  1, 0),
    (5, 'Working',   'Working',  'ISO_LIN_WOR', 'BYLAYER', 'BYLAYER',    0.008, 1, 0);

-- Line properties: NominalSize, ID, OD, WallThickness, Material come from
-- UpdateDataBaseForConnectionLineProps; after the HyDrawCAD2018 update only Material,
-- NominalSize and RatedPressure are mandatory ('LineType' deleted).
INSERT INTO ConnectionProperty (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, DisplayProperty, AllowEdit, MandatoryItem) VALUES
    (1, 'LineSize',      'Line Size',      1, 0,  -1, -1, 0),
    (2, 'RatedPressure', 'Rated Pressure', 2, 1,  0,  0,  -1),
    (3, 'NominalSize',   'Nominal Size',   1, 0,  0,  0,  -1),
    (4, 'ID',            'ID',             2, 29, 0,  0,  0),
    (5, 'OD',            'OD',             2, 29, 0,  0,  0),
    (6, 'WallThickness', 'Wall Thickness', 2, 29, 0,  0,  0),
    (7, 'Material',      'Material',       1, 0,  0,  0,  -1);

INSERT INTO ConnectionDesignProperty (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, DisplayProperty, MandatoryItem) VALUES
    (1, 'DesignFlow',     'Design Flow',      2, 2,  0, 0),
    (2, 'DesignPressure', 'Design Pressure',  2, 1,  0, 0),
    (3, 'DesignLineSize', 'Design Line Size', 2, 29, 0, 0);

-- Every connection type carries every property (AddNewIDODAndOtherProperties, ISO update).
INSERT INTO LinkConnectionProperty (ConnectionTypeID, PropertyID, SortKey)
    SELECT c.ConnectionTypeID, p.PropertyID, p.PropertyID - 1
    FROM ConnectionType c, ConnectionProperty p ORDER BY c.ConnectionTypeID, p.PropertyID;
INSERT INTO LinkConnectionDesignProperty (ConnectionTypeID, PropertyID, SortKey)
    SELECT c.ConnectionTypeID, p.PropertyID, p.PropertyID - 1
    FROM ConnectionType c, ConnectionDesignProperty p ORDER BY c.ConnectionTypeID, p.PropertyID;

-- Display properties (UpdateDatabaseForDisplayProperties): one per displayable property.
INSERT INTO ConnectionDisplayProperties (PropertyID, InternalName, DisplayName) VALUES (1, 'LineSize', 'Line Size');
INSERT INTO ConnectionDisplayPropertyInfo (DisplayPropID, PropertyID, isDesignProperty, Prefix, Suffix, ShowUnit, PropIndex) VALUES
    (1, 1, 0, '', '', 0, 1);
INSERT INTO LinkConnectionDisplayProperty (ConnectionTypeId, PropertyID, isVisible)
    SELECT ConnectionTypeID, 1, -1 FROM ConnectionType ORDER BY ConnectionTypeID;

INSERT INTO ConnectionLineType (LineTypeID, LineType, LineTypeInternalName) VALUES
    (1, 'Pipe', 'Pipe'), (2, 'Tube', 'Tube'), (3, 'Hose', 'Hose'), (4, 'Drill Hole', 'DrillHole'), (5, 'Wire', 'Wire');

INSERT INTO LinkedConnectionLineWithLineType (ConnectionTypeID, LineTypeID)
    SELECT c.ConnectionTypeID, l.LineTypeID FROM ConnectionType c, ConnectionLineType l
    WHERE l.LineTypeID IN (1, 2, 3) ORDER BY c.ConnectionTypeID, l.LineTypeID;

-- HyDrawCAD2018 update: model properties on Pipe/Tube/Hose, design properties on all five
-- line types, display property LineSize on Pipe/Tube.
INSERT INTO LinkedPhysicalConnectionModelProperties (PropertyID, LineTypeID, SortKey)
    SELECT p.PropertyID, l.LineTypeID, p.PropertyID - 1 FROM ConnectionProperty p, ConnectionLineType l
    WHERE p.InternalName IN ('Material', 'NominalSize', 'RatedPressure', 'ID', 'OD', 'WallThickness')
      AND l.LineTypeID IN (1, 2, 3) ORDER BY p.PropertyID, l.LineTypeID;
INSERT INTO LinkedPhysicalConnectionDesignProperties (PropertyID, LineTypeID, SortKey)
    SELECT p.PropertyID, l.LineTypeID, p.PropertyID - 1 FROM ConnectionDesignProperty p, ConnectionLineType l
    ORDER BY p.PropertyID, l.LineTypeID;
INSERT INTO LinkedPhysicalConnectionDisplayProperties (PropertyID, LineTypeID, isVisible) VALUES (1, 1, -1), (1, 2, -1);

INSERT INTO PipeNTubeMaterial (MaterialID, Material) VALUES (1, 'Steel');
INSERT INTO PipesNTubes (LineID, LineTypeID, MaterialID, RatedPressure, NominalSize) VALUES (1, 1, 1, 400, 'DN15');
INSERT INTO TableNameID VALUES (1, 16.1);
INSERT INTO TableNameOD VALUES (1, 21.3);
INSERT INTO TableNameWallThickness VALUES (1, 2.6);
