-- ComponentData.mdb (ComponentData, ExternalPortData), as an SQLite file: schema and seed rows
-- of a fully migrated, current installation. Type conventions: see HyDrawData.sql.
-- Tables whose names come from Properties rows (Component<Name> value tables, master lists
-- such as Pumpmount) are created by the code when a property is added; only those of the
-- properties seeded below ship here.

-- Mandatory model properties are columns here (Properties.MandatoryItem = -1).
CREATE TABLE Components (
    ModelCodeID     INTEGER PRIMARY KEY AUTOINCREMENT,
    ModelCode       VARCHAR(255) COLLATE NOCASE CHECK(length(ModelCode) <= 255),
    ManufacturerID  INTEGER,
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255),
    ComponentTypeID INTEGER,
    BaseModel       VARCHAR(255) COLLATE NOCASE CHECK(length(BaseModel) <= 255),
    ApplicationID   INTEGER
);

CREATE TABLE Manufacturer (
    ManufacturerID  INTEGER PRIMARY KEY AUTOINCREMENT,
    Manufacturer    VARCHAR(255) COLLATE NOCASE CHECK(length(Manufacturer) <= 255)
);

CREATE TABLE ComponentTypes (
    ComponentTypeID INTEGER PRIMARY KEY AUTOINCREMENT,
    ComponentType   VARCHAR(255) COLLATE NOCASE CHECK(length(ComponentType) <= 255),
    ComponentCode   VARCHAR(255) COLLATE NOCASE CHECK(length(ComponentCode) <= 255),
    HasSymbol       BOOLEAN NOT NULL DEFAULT 0,                 -- 0 = accessory type
    ApplicationID   INTEGER,
    ComponentTypeGroupID DOUBLE,                                -- added: NUMBER
    IsSubSystems    BOOLEAN NOT NULL DEFAULT 0                  -- added: YESNO
);

CREATE TABLE ComponentTypeGroup (           -- created: UpdateDatabaseForComponentTypeGroup
    ID              INTEGER PRIMARY KEY AUTOINCREMENT,
    GroupInternalName VARCHAR(100) COLLATE NOCASE UNIQUE CHECK(length(GroupInternalName) <= 100),
    GroupDisplayName VARCHAR(100) COLLATE NOCASE CHECK(length(GroupDisplayName) <= 100),
    IsHydraulic     BOOLEAN NOT NULL DEFAULT 0,
    IsPneumatic     BOOLEAN NOT NULL DEFAULT 0,
    IsElectrical    BOOLEAN NOT NULL DEFAULT 0,
    IsAccessory     BOOLEAN NOT NULL DEFAULT 0,
    IsSubSystems    BOOLEAN NOT NULL DEFAULT 0,                 -- added: YESNO (HyDrawCAD2018)
    MediumCode      VARCHAR(255) COLLATE NOCASE CHECK(length(MediumCode) <= 255)  -- added: VARCHAR (CAD2019)
);

-- Column order matters: GetAllModelProperties reads "Select *" rows by position
-- ([1] InternalName, [8] InternalFieldName, [11] TableName, [13] LinkedTableName,
-- [14] UseMasterList); the INSERTs fill 1-9, 11, 13, 14 in this order.
CREATE TABLE Properties (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    AllowEdit       BOOLEAN NOT NULL DEFAULT 0,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    UserData        BOOLEAN NOT NULL DEFAULT 0,
    InternalFieldName VARCHAR(255) COLLATE NOCASE CHECK(length(InternalFieldName) <= 255),
    ExternalFieldName VARCHAR(255) COLLATE NOCASE CHECK(length(ExternalFieldName) <= 255),
    MandatoryItem   BOOLEAN NOT NULL DEFAULT 0,
    TableName       VARCHAR(255) COLLATE NOCASE CHECK(length(TableName) <= 255),
    DesignProperty  BOOLEAN NOT NULL DEFAULT 0,
    LinkedTableName VARCHAR(255) COLLATE NOCASE CHECK(length(LinkedTableName) <= 255),
    UseMasterList   BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE ComponentProperties (
    ComponentTypeID INTEGER,
    PropertyID      INTEGER,
    SortKey         INTEGER,
    IsVisible       BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE DesignProperties (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    AllowEdit       BOOLEAN NOT NULL DEFAULT 0,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    ModelPropertyID INTEGER,
    SearchLimit     DOUBLE,
    SearchOperator  VARCHAR(255) COLLATE NOCASE CHECK(length(SearchOperator) <= 255)
);

CREATE TABLE ComponentDesignProperties (
    ComponentTypeID INTEGER,
    PropertyID      INTEGER,
    SortKey         INTEGER,
    IsVisible       BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE DisplayProperties (            -- created: UpdateDatabaseForDisplayProperties
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(100) COLLATE NOCASE UNIQUE CHECK(length(InternalName) <= 100),
    DisplayName     VARCHAR(100) COLLATE NOCASE CHECK(length(DisplayName) <= 100)
);

CREATE TABLE DisplayPropertyInfo (          -- created: idem
    DisplayPropID   INTEGER,
    PropertyID      INTEGER,
    isDesignProperty BOOLEAN NOT NULL DEFAULT 0,
    Prefix          VARCHAR(20) COLLATE NOCASE CHECK(length(Prefix) <= 20),
    Suffix          VARCHAR(20) COLLATE NOCASE CHECK(length(Suffix) <= 20),
    ShowUnit        BOOLEAN NOT NULL DEFAULT 0,
    PropIndex       INTEGER
);

CREATE TABLE ComponentDisplayProperties (   -- created: idem
    ComponentTypeID INTEGER,
    PropertyID      INTEGER,
    isVisible       BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE ComponentAccessories (
    ModelCodeID     INTEGER,
    AccessoryModelCodeID INTEGER,
    Qty             INTEGER,
    ID              INTEGER PRIMARY KEY AUTOINCREMENT           -- added: COUNTER
);

-- ModifyCompDocTable: old key dropped, SortOrder and ID added, key PK_ComponentDocuments(ID).
CREATE TABLE ComponentDocuments (
    ModelCodeID     INTEGER,
    DocumentID      INTEGER,
    SortOrder       INTEGER,
    ID              INTEGER PRIMARY KEY AUTOINCREMENT
);

-- CAD-file links of models (FenvoRa.GeometryData). ModifyCompCADTable: old key dropped,
-- SortOrder and ID added, key PK_DWGHeader(ID).
CREATE TABLE DWGHeader (
    ModelCodeID     INTEGER,
    SortOrder       INTEGER,
    ID              INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE ComponentPartNumber (          -- value table of the PartNumber property
    ModelCodeID     INTEGER,
    PartNumber      VARCHAR(255) COLLATE NOCASE CHECK(length(PartNumber) <= 255)
);

CREATE TABLE ComponentCavityName (          -- linked table of the CavityName property (master list CavityName)
    ModelCodeID     INTEGER,
    CavityNameID    INTEGER
);

CREATE TABLE SymbolComponentLink (
    SymbolName      VARCHAR(255) COLLATE NOCASE CHECK(length(SymbolName) <= 255),
    ModelCodeID     INTEGER,
    LibraryID       INTEGER                                     -- HyDrawData LibraryDetails.ID
);

CREATE TABLE Document (
    DocumentID      INTEGER PRIMARY KEY AUTOINCREMENT,
    FileName        VARCHAR(255) COLLATE NOCASE CHECK(length(FileName) <= 255),
    DescriptionID   INTEGER,
    SubFolderID     INTEGER
);

CREATE TABLE DocumentDescription (
    DescriptionID   INTEGER PRIMARY KEY AUTOINCREMENT,
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255)
);

CREATE TABLE DocumentMainFolders (
    FolderID        INTEGER PRIMARY KEY AUTOINCREMENT,
    FolderPath      VARCHAR(255) COLLATE NOCASE CHECK(length(FolderPath) <= 255),
    isWebFolder     BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE DocumentSubFolders (
    SubFolderID     INTEGER PRIMARY KEY AUTOINCREMENT,
    FolderName      VARCHAR(255) COLLATE NOCASE CHECK(length(FolderName) <= 255),
    FolderID        INTEGER
);

CREATE TABLE CavityName (                   -- master list; also PortSize.CavityFootprintName
    CavityNameID    INTEGER PRIMARY KEY AUTOINCREMENT,
    CavityName      VARCHAR(255) COLLATE NOCASE CHECK(length(CavityName) <= 255),
    DefinedBy       VARCHAR(255) COLLATE NOCASE CHECK(length(DefinedBy) <= 255)
);

CREATE TABLE ComponentCategories (
    CategoryName    VARCHAR(255) COLLATE NOCASE CHECK(length(CategoryName) <= 255)
);

CREATE TABLE LastUsedPropertyID (           -- one row
    LastModelPropId  INTEGER,
    LastDesignPropID INTEGER
);

CREATE TABLE InterfaceEmptyCavityType (
    TypeID          INTEGER PRIMARY KEY AUTOINCREMENT,
    TypeName        VARCHAR(255) COLLATE NOCASE CHECK(length(TypeName) <= 255),
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    ApplicationID   INTEGER,
    SymbolPath      VARCHAR(255) COLLATE NOCASE CHECK(length(SymbolPath) <= 255)
);

CREATE TABLE InterfaceEmptyCategory (
    CategoryID      INTEGER PRIMARY KEY AUTOINCREMENT,
    Category        VARCHAR(255) COLLATE NOCASE CHECK(length(Category) <= 255),
    TypeID          INTEGER,
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255)
);

CREATE TABLE InterfaceEmptyCavity (
    InterfaceCavityID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name            VARCHAR(255) COLLATE NOCASE CHECK(length(Name) <= 255),
    CategoryID      INTEGER,
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255),
    CavityNameID    INTEGER,
    SymbolName      VARCHAR(255) COLLATE NOCASE CHECK(length(SymbolName) <= 255)
);

CREATE TABLE InterfaceEmptyCavityProperties (
    TypeID          INTEGER,
    PropID          INTEGER,
    SortKey         INTEGER
);

CREATE TABLE InterfaceCavityPropertyValue (
    InterfaceCavityID INTEGER,
    PropertyID      INTEGER,
    PropertyValue   TEXT COLLATE NOCASE
);

CREATE TABLE PortType (
    PortTypeID      INTEGER PRIMARY KEY AUTOINCREMENT,
    PortType        VARCHAR(50) COLLATE NOCASE CHECK(length(PortType) <= 50)
);

CREATE TABLE PortSize (
    PortSizeID      INTEGER PRIMARY KEY AUTOINCREMENT,
    PortSize        VARCHAR(255) COLLATE NOCASE CHECK(length(PortSize) <= 255),
    Description     VARCHAR(255) COLLATE NOCASE CHECK(length(Description) <= 255),
    PortTypeID      INTEGER,
    RatedPressure   DOUBLE,
    PressureLineMaxFlow DOUBLE,
    ReturnLineMaxFlow DOUBLE,
    CavityFootprintName INTEGER,                                -- CavityName.CavityNameID
    Mounting        VARCHAR(50) COLLATE NOCASE CHECK(length(Mounting) <= 50),  -- added (AddNewMandatoryProperties)
    NominalID       DOUBLE,                                     -- added
    WithOring       BOOLEAN NOT NULL DEFAULT 0,                 -- added
    WithThroughBoltHoles BOOLEAN NOT NULL DEFAULT 0             -- added
);

-- SortKey DEFAULT 0: InsertPortProperty/InsertPortDesignProperty give none, the readers
-- convert it to Int32.
CREATE TABLE PortProperty (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    MandatoryItem   BOOLEAN NOT NULL DEFAULT 0,
    SortKey         INTEGER DEFAULT 0
);

CREATE TABLE PortDesignProperty (
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(255) COLLATE NOCASE CHECK(length(InternalName) <= 255),
    DisplayName     VARCHAR(255) COLLATE NOCASE CHECK(length(DisplayName) <= 255),
    PropertyDataType INTEGER,
    UnitCategory    INTEGER,
    DisplayProperty BOOLEAN NOT NULL DEFAULT 0,
    SortKey         INTEGER DEFAULT 0
);

CREATE TABLE PortDisplayProperties (        -- created: ExternalPortData.UpdateDatabaseForDisplayProperties
    PropertyID      INTEGER PRIMARY KEY AUTOINCREMENT,
    InternalName    VARCHAR(100) COLLATE NOCASE UNIQUE CHECK(length(InternalName) <= 100),
    DisplayName     VARCHAR(100) COLLATE NOCASE CHECK(length(DisplayName) <= 100)
);

CREATE TABLE PortDisplayPropertyInfo (      -- created: idem
    DisplayPropID   INTEGER,
    PropertyID      INTEGER,
    isDesignProperty BOOLEAN NOT NULL DEFAULT 0,
    Prefix          VARCHAR(20) COLLATE NOCASE CHECK(length(Prefix) <= 20),
    Suffix          VARCHAR(20) COLLATE NOCASE CHECK(length(Suffix) <= 20),
    ShowUnit        BOOLEAN NOT NULL DEFAULT 0,
    PropIndex       INTEGER
);


-- ---------------------------------------------------------------------------------- seed rows

-- Groups after the CAD2019 update: one medium per row, MediumCode set, a group used by several
-- media split into <name>, <name>P, <name>E. The same rows (without IsSubSystems, MediumCode)
-- are in Migration/ComponentTypeGroup.xml; PowerUnit is a subsystem group (not in the XML).
INSERT INTO ComponentTypeGroup (ID, GroupInternalName, GroupDisplayName, IsHydraulic, IsPneumatic, IsElectrical, IsAccessory, IsSubSystems, MediumCode) VALUES
    (1, 'Accessory',        'Accessory',          -1, 0,  0,  -1, 0,  'H'),
    (2, 'Cylinder',         'Cylinder',           -1, 0,  0,  0,  0,  'H'),
    (3, 'MotorPumpAdapter', 'Motor Pump Adapter', -1, 0,  0,  -1, 0,  'H'),
    (4, 'Pump',             'Pump',               -1, 0,  0,  0,  0,  'H'),
    (5, 'Sensor',           'Sensor',             0,  0,  -1, 0,  0,  'E'),
    (6, 'Valve',            'Valve',              -1, 0,  0,  0,  0,  'H'),
    (7, 'ValveP',           'Valve',              0,  -1, 0,  0,  0,  'P'),
    (8, 'PowerUnit',        'Power Unit',         -1, 0,  0,  0,  -1, 'H');

INSERT INTO ComponentTypes (ComponentTypeID, ComponentType, ComponentCode, HasSymbol, ApplicationID, ComponentTypeGroupID, IsSubSystems) VALUES
    (1, 'Directional Valve',  'DV',  -1, 1, 6, 0),
    (2, 'Pump',               'P',   -1, 1, 4, 0),
    (3, 'Cylinder',           'CYL', -1, 1, 2, 0),
    (4, 'Fitting',            'FIT', 0,  1, 1, 0),
    (5, 'Motor Pump Adapter', 'MPA', 0,  1, 3, 0),
    (6, 'Pneumatic Valve',    'PV',  -1, 2, 7, 0),
    (7, 'Pressure Sensor',    'PS',  -1, 3, 5, 0),
    (8, 'Power Unit',         'PU',  -1, 1, 8, -1);

-- Mandatory model properties (columns of Components; Manufacturer through its master list) and
-- PartNumber (value table ComponentPartNumber).
INSERT INTO Properties (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, AllowEdit, DisplayProperty, UserData, InternalFieldName, ExternalFieldName, MandatoryItem, TableName, DesignProperty, LinkedTableName, UseMasterList) VALUES
    (1, 'ModelCode',    'Model Code',   1, 0, 0,  -1, 0, 'ModelCode',    'ModelCode',    -1, NULL,           0, 'Components',          0),
    (2, 'BaseModel',    'Model Family', 1, 0, 0,  0,  0, 'BaseModel',    'BaseModel',    -1, NULL,           0, 'Components',          0),
    (3, 'Manufacturer', 'Manufacturer', 1, 0, 0,  0,  0, 'Manufacturer', 'Manufacturer', -1, 'Manufacturer', 0, 'Components',          -1),
    (4, 'Description',  'Description',  1, 0, 0,  0,  0, 'Description',  'Description',  -1, NULL,           0, 'Components',          0),
    (5, 'PartNumber',   'Part Number',  1, 0, -1, 0,  0, 'PartNumber',   'PartNumber',   0,  'PartNumber',   0, 'ComponentPartNumber', 0);

-- Every component type carries the mandatory properties in InsertComponentType order, then
-- PartNumber.
INSERT INTO ComponentProperties (ComponentTypeID, PropertyID, SortKey, IsVisible)
    SELECT t.ComponentTypeID, p.PropertyID,
           CASE p.InternalName WHEN 'ModelCode' THEN 0 WHEN 'BaseModel' THEN 1 WHEN 'Manufacturer' THEN 2
                               WHEN 'Description' THEN 3 ELSE 4 END, -1
    FROM ComponentTypes t, Properties p ORDER BY t.ComponentTypeID, p.PropertyID;

-- A model's cavity (master list CavityName; DeleteCavity counts its links), on no component type.
INSERT INTO Properties (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, AllowEdit, DisplayProperty, UserData, InternalFieldName, ExternalFieldName, MandatoryItem, TableName, DesignProperty, LinkedTableName, UseMasterList) VALUES
    (6, 'CavityName',   'Cavity',       1, 0, -1, 0,  0, 'CavityName',   'CavityName',   0,  'CavityName',   0, 'ComponentCavityName', -1);

-- Display properties (UpdateDatabaseForDisplayProperties): one per displayable property.
INSERT INTO DisplayProperties (PropertyID, InternalName, DisplayName) VALUES (1, 'ModelCode', 'Model Code');
INSERT INTO DisplayPropertyInfo (DisplayPropID, PropertyID, isDesignProperty, Prefix, Suffix, ShowUnit, PropIndex) VALUES
    (1, 1, 0, '', '', 0, 1);
INSERT INTO ComponentDisplayProperties (ComponentTypeID, PropertyID, isVisible)
    SELECT ComponentTypeID, 1, -1 FROM ComponentTypes ORDER BY ComponentTypeID;

INSERT INTO Manufacturer (ManufacturerID, Manufacturer) VALUES (1, 'Generic');

INSERT INTO Components (ModelCodeID, ModelCode, ManufacturerID, Description, ComponentTypeID, BaseModel, ApplicationID) VALUES
    (1, 'DV-4/3-06', 1, 'Directional valve 4/3, size 6', 1, 'DV', 1);
INSERT INTO ComponentPartNumber (ModelCodeID, PartNumber) VALUES (1, 'PN-1001');

INSERT INTO LastUsedPropertyID (LastModelPropId, LastDesignPropID) VALUES (0, 0);

INSERT INTO InterfaceEmptyCavityType (TypeID, TypeName, InternalName, ApplicationID, SymbolPath) VALUES
    (1, 'Empty Cavity', 'EmptyCavity', 1, 'Miscellaneous Symbols');
INSERT INTO InterfaceEmptyCavityProperties (TypeID, PropID, SortKey) VALUES (1, 1, 0), (1, 4, 1);

-- Ports. PortProperty: the PortSize fields, then the four rows AddNewMandatoryProperties adds
-- (sort keys continue from the row count).
INSERT INTO PortType (PortTypeID, PortType) VALUES (1, 'BSPP'), (2, 'SAE');
INSERT INTO CavityName (CavityNameID, CavityName, DefinedBy) VALUES (1, 'G1/4', 'BSPP');
INSERT INTO PortSize (PortSizeID, PortSize, Description, PortTypeID, RatedPressure, PressureLineMaxFlow, ReturnLineMaxFlow, CavityFootprintName, Mounting, NominalID, WithOring, WithThroughBoltHoles) VALUES
    (1, 'G1/4', 'BSPP 1/4', 1, 400, 20, 30, 1, 'Threaded', 8, -1, 0);

INSERT INTO PortProperty (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, DisplayProperty, MandatoryItem, SortKey) VALUES
    (1,  'PortType',             'Port Type',                1, 0,  0,  -1, 0),
    (2,  'PortSize',             'Port Size',                1, 0,  -1, -1, 1),
    (3,  'Description',          'Description',              1, 0,  0,  -1, 2),
    (4,  'RatedPressure',        'Rated Pressure',           2, 1,  0,  -1, 3),
    (5,  'PressureLineMaxFlow',  'Pressure Line Max Flow',   2, 2,  0,  -1, 4),
    (6,  'ReturnLineMaxFlow',    'Return Line Max Flow',     2, 2,  0,  -1, 5),
    (7,  'CavityName',           'Cavity',                   1, 0,  0,  -1, 6),
    (8,  'Mounting',             'Mounting',                 1, 0,  0,  -1, 7),
    (9,  'NominalID',            'Nominal ID',               2, 29, 0,  -1, 8),
    (10, 'WithOring',            'With O-Ring',              4, 0,  0,  -1, 9),
    (11, 'WithThroughBoltHoles', 'With Through Bolt Holes',  4, 0,  0,  -1, 10);

INSERT INTO PortDisplayProperties (PropertyID, InternalName, DisplayName) VALUES (1, 'PortSize', 'Port Size');
INSERT INTO PortDisplayPropertyInfo (DisplayPropID, PropertyID, isDesignProperty, Prefix, Suffix, ShowUnit, PropIndex) VALUES
    (1, 2, 0, '', '', 0, 1);
