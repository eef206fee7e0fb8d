// Data of an older version brought to the current layout by the checks and
// updates the front end runs (the CAD2018 and CAD2019 steps are the ones the dialog FUpdateData
// runs; the dialog itself needs a display and is not started here). An older folder is a laid-out
// data folder with what the steps add taken out again; the result is compared with a freshly laid
// out (current) folder.
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using FenroVel;
using FenvoRa;
using Mono.Data.Sqlite;
using Xunit;

public class MigrationTests
{
    /// <summary>Runs SQLite statements on a database file, as an older version left it.</summary>
    private static void Sql(string file, params string[] statements)
    {
        // All statements run in order on one connection without a transaction, so each sees what
        // the earlier ones dropped or created, and a statement that throws stops the rest while
        // keeping what came before it.
        using (var connection = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL"))
        {
            connection.Open();
            foreach (string statement in statements)
                new SqliteCommand(statement, connection).ExecuteNonQuery();
        }
    }

    /// <summary>The rows of a query, one text line each.</summary>
    private static string[] Rows(string file, string query)
    {
        using (var connection = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL"))
        {
            connection.Open();
            // Each field is converted with the invariant culture and joined with |, so a row such
            // as 1|bar reads the same under any thread culture, and a null field gives empty text.
            var rows = new System.Collections.Generic.List<string>();
            using (SqliteDataReader reader = new SqliteCommand(query, connection).ExecuteReader())
                while (reader.Read())
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture))));
            return rows.ToArray();
        }
    }

    /// <summary>The columns of the tables (name, declared type, key), in name order.</summary>
    private static string[] Layout(string file, params string[] tables) =>
        tables.SelectMany(table => Rows(file, "SELECT '" + table + ".' || name || ' ' || type || CASE pk WHEN 0 THEN '' ELSE ' key' END FROM pragma_table_info('" + table + "')"))
            .OrderBy(column => column, StringComparer.Ordinal).ToArray();

    /// <summary>The whole database as text (sqlite3 .dump), to see that nothing changed.</summary>
    private static string Dump(string file)
    {
        // The sqlite3 shell must be on the PATH; the file name is quoted so that paths with spaces
        // pass. The output is read to the end before WaitForExit, so a full output pipe cannot
        // hold up the child process.
        var dump = Process.Start(new ProcessStartInfo("sqlite3", "\"" + file + "\" .dump") { UseShellExecute = false, RedirectStandardOutput = true });
        string text = dump.StandardOutput.ReadToEnd();
        dump.WaitForExit();
        return text;
    }

    /// <summary>
    /// The installer's migration files where the code reads them: HyDrawGenData under
    /// CommonApplicationData, ComponentData under CUtility.GlobalSettingsPath (the same folder).
    /// </summary>
    private static void InstallMigrationFiles(TestData data)
    {
        // The target folder is fixed under CommonApplicationData, so all tests share it and it
        // stays after them.
        string target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VEST", "HyDraw Library Manager 2026", "Migration");
        Directory.CreateDirectory(target);
        foreach (string file in Directory.GetFiles(Path.Combine(data.Root, "Migration")))
        {
            string copy = Path.Combine(target, Path.GetFileName(file));
            // A file is copied only when it is missing or differs in length, so repeated runs do
            // not rewrite the same files.
            if (!File.Exists(copy) || new FileInfo(copy).Length != new FileInfo(file).Length)
                File.Copy(file, copy, true);
        }
    }

    /// <summary>
    /// Public_Module.CheckPKForDocNCAD as at a start of the program on this data folder (the module
    /// opens its ComponentData once, when it is first used; here once per application domain).
    /// Gives back what it returns and the setting SortOrderCheckForDocNCAD it saves.
    /// </summary>
    private static bool[] CheckPKForDocNCAD(TestData data)
    {
        // The new domain starts with fresh static state, so Public_Module opens its ComponentData
        // on this folder and not on one from an earlier call; the folder goes in through SetData
        // and the result comes out through GetData.
        AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("DataFolder", data.DataFolder);
            // DoCallBack runs the static method inside the new domain; the bool array can cross
            // back because it is serializable.
            domain.DoCallBack(CheckPKForDocNCADAtStart);
            return (bool[])domain.GetData("Result");
        }
        finally
        {
            // Unloading in finally frees the domain and whatever it opened, even when the check
            // throws.
            AppDomain.Unload(domain);
        }
    }

    private static void CheckPKForDocNCADAtStart()
    {
        MComponent.ConnErrorMsgShown = true;
        // The folder path is taken from the domain data that the caller stored before the
        // callback.
        MComponent.SetDataFodlerPath((string)AppDomain.CurrentDomain.GetData("DataFolder"));
        bool result = Public_Module.CheckPKForDocNCAD();
        // My.Settings is internal to the library.
        Type settings = typeof(ComponentData).Assembly.GetType("FenroVel.My.MySettings");
        // The settings object is reached by reflection through MySettings.Default; the pair stored
        // is the value returned first and the saved setting second.
        AppDomain.CurrentDomain.SetData("Result", new[] { result, (bool)settings.GetProperty("SortOrderCheckForDocNCAD").GetValue(settings.GetProperty("Default").GetValue(null)) });
    }

    [Fact]
    public void OlderUnitsAreMappedToTheMigrationFilesAndKept()
    {
        using (var current = new TestData())
        using (var data = new TestData())
        {
            // The unit steps below read the units and categories of the migration files, so these
            // files must be in place first.
            InstallMigrationFiles(data);
            string file = Path.Combine(data.DataFolder, "HyDrawData.mdb"), shipped = Path.Combine(current.DataFolder, "HyDrawData.mdb");
            // Before the unit migration: no Units links and no internal names; MPa, the
            // Displacement category and its units are not there yet; kPa and Stress are the user's.
            Sql(file, "DROP TABLE Units", "ALTER TABLE UnitCategory DROP COLUMN InternalName", "ALTER TABLE UnitCategory DROP COLUMN IsUserData",
                "ALTER TABLE Unit DROP COLUMN Description", "ALTER TABLE Unit DROP COLUMN InternalName", "ALTER TABLE PropertyDataType DROP COLUMN DisplayName",
                "ALTER TABLE LibraryDetails DROP COLUMN ParentLibraryID", "DELETE FROM Unit WHERE UnitID IN (3, 6, 7)", "DELETE FROM UnitCategory WHERE UnitCategoryID = 3",
                "DELETE FROM UnitConversion WHERE FromUnitID IN (3, 6, 7, 12) OR ToUnitID IN (3, 6, 7)",
                "INSERT INTO Unit (UnitID, Unit, UnitPrecision) VALUES (20, 'kPa', 0)", "INSERT INTO UnitCategory VALUES (30, 'Stress', 20, 2)");

            using (var hyDraw = new HyDrawGenData(data.DataFolder))
            {
                // These two checks confirm that the setup removed what the steps are meant to add
                // back.
                Assert.False(hyDraw.CheckIfTblExists("Units"));
                Assert.False(hyDraw.CheckIfColumnExists("UnitCategory", "InternalName"));
                // The structural steps run first and each must return true; the && chain stops at
                // the first one that fails, so the columns the setup dropped are all back before
                // any values are written.
                Assert.True(hyDraw.CreateNewTableUnits() && hyDraw.AddColumnsToUnitCategory() && hyDraw.AddColumnToTableUnit());
                Assert.True(hyDraw.AddColumnToTablePropertyDataType() && hyDraw.InsertColumnToTablePropertyDataType() && hyDraw.AddBaseLibraryField());
                // The user maps each unit and category to one of the files' (here by name); the
                // user's own category takes the units of an equivalent one.
                var unitsOfFiles = hyDraw.GetAllUnitFromXML();
                // Each older unit whose name is also a unit in the migration files is mapped to
                // that unit by name; the others stay unmapped.
                foreach (DataRow unit in hyDraw.GetAllPreviousUnitsforMigration().Rows)
                    if (unitsOfFiles.Select("Unit = '" + unit["Unit"] + "'").Length > 0)
                        hyDraw.InsertValuesInTableUnit((string)unit["Unit"], (string)unit["Unit"]);
                // The overload without arguments applies the mappings collected above.
                Assert.True(hyDraw.InsertValuesInTableUnit());
                // Each category of the files is mapped onto itself by name, before the user's own
                // category is handled.
                foreach (DataRow category in hyDraw.GetAllUnitCategoryFromXML().Rows)
                    hyDraw.InsertValuesInUnitCategory((string)category["UnitCategory"], (string)category["UnitCategory"]);
                // Stress, the user's category, takes the units of the equivalent Pressure
                // category, which is why it ends up with bar, MPa and psi below.
                hyDraw.InsertValuesForDublicateUnitCategory("Stress", "Pressure");
                // Categories, unit links and conversion factors are written only after every
                // mapping has been given.
                Assert.True(hyDraw.InsertValuesInUnitCategory() && hyDraw.InsertValuesInUnitsTable() && hyDraw.InsertValuesInUnitConversionTable());
                // The delete for kPa (ID 20) returns false, and the row check further down shows
                // kPa still there.
                Assert.False(hyDraw.DeleteUnusedUnitsFromUserDatabase(20));

                Assert.True(hyDraw.CheckIfTblExists("Units"));
                Assert.True(hyDraw.CheckIfColumnExists("UnitCategory", "InternalName"));
            }

            string[] tables = { "Unit", "UnitCategory", "Units", "UnitConversion", "PropertyDataType", "LibraryDetails" };
            // The migrated file must have exactly the shipped columns, types and keys for these
            // tables.
            Assert.Equal(Layout(shipped, tables), Layout(file, tables));
            // Units, categories with their defaults, links and factors, by internal name, as shipped.
            foreach (string query in new[]
            {
                "SELECT InternalName, Unit, Description, UnitPrecision FROM Unit WHERE InternalName <> '' ORDER BY 1",
                "SELECT c.InternalName, c.UnitCategory, m.InternalName, i.InternalName, c.IsUserData FROM UnitCategory c JOIN Unit m ON m.UnitID = c.UnitIDMetric JOIN Unit i ON i.UnitID = c.UnitIDImperial WHERE c.IsUserData = 0 ORDER BY 1",
                "SELECT c.InternalName, u.InternalName FROM Units s JOIN Unit u ON u.UnitID = s.UnitID JOIN UnitCategory c ON c.UnitCategoryID = s.CategoryID WHERE c.IsUserData = 0 ORDER BY 1, 2",
                "SELECT f.InternalName, t.InternalName, x.MultiplicationFactor FROM UnitConversion x JOIN Unit f ON f.UnitID = x.FromUnitID JOIN Unit t ON t.UnitID = x.ToUnitID ORDER BY 1, 2",
                "SELECT * FROM PropertyDataType",
            })
                Assert.Equal(Rows(shipped, query), Rows(file, query));
            // The rows that were there keep their IDs; the user's unit and category stay the user's.
            Assert.Equal(new[] { "1|bar", "12|mm", "20|kPa" }, Rows(file, "SELECT UnitID, Unit FROM Unit WHERE UnitID IN (1, 12, 20)"));
            // Booleans read back as True/False text; Stress keeps ID 30, its unit IDs 20 and 2,
            // and its user flag, while Length (29) uses units 12 and 13 from the files.
            Assert.Equal(new[] { "30|Stress|20|2|True", "29|Length|12|13|False" }, Rows(file, "SELECT UnitCategoryID, InternalName, UnitIDMetric, UnitIDImperial, IsUserData FROM UnitCategory WHERE UnitCategoryID IN (30, 29) ORDER BY 1 DESC"));
            // These are the units that Stress took over from Pressure.
            Assert.Equal(new[] { "bar", "MPa", "psi" }, Rows(file, "SELECT u.InternalName FROM Units s JOIN Unit u ON u.UnitID = s.UnitID WHERE s.CategoryID = 30 ORDER BY 1"));
        }
    }

    [Fact]
    public void OlderLinesPortsAndLibrariesAreMigratedWithTheirRows()
    {
        using (var current = new TestData())
        using (var data = new TestData())
        {
            // The connection-line tables are in HyDrawData.mdb and the port tables in
            // ComponentData.mdb, each compared with the same file of the untouched folder.
            string file = Path.Combine(data.DataFolder, "HyDrawData.mdb"), shipped = Path.Combine(current.DataFolder, "HyDrawData.mdb");
            string ports = Path.Combine(data.DataFolder, "ComponentData.mdb"), shippedPorts = Path.Combine(current.DataFolder, "ComponentData.mdb");
            // Before the line properties, display formats, ISO types and the CAD2018 line types:
            // two properties and a LineType property, no Working type, the old names and layers;
            // ports without display formats and the four mandatory properties.
            Sql(file, "DROP TABLE ConnectionDisplayProperties", "DROP TABLE ConnectionDisplayPropertyInfo", "DROP TABLE LinkConnectionDisplayProperty",
                "DROP TABLE PipesNTubes", "DROP TABLE PipeNTubeMaterial", "DROP TABLE ConnectionLineType", "DROP TABLE LinkedPhysicalConnectionModelProperties",
                "DROP TABLE LinkedPhysicalConnectionDesignProperties", "DROP TABLE LinkedPhysicalConnectionDisplayProperties",
                "DROP TABLE TableNameID", "DROP TABLE TableNameOD", "DROP TABLE TableNameWallThickness", "DELETE FROM LinkedConnectionLineWithLineType",
                "DELETE FROM ConnectionProperty WHERE PropertyID > 2", "DELETE FROM LinkConnectionProperty WHERE PropertyID > 2 OR ConnectionTypeID = 5",
                "DELETE FROM LinkConnectionDesignProperty WHERE ConnectionTypeID = 5", "DELETE FROM ConnectionType WHERE ConnectionTypeID = 5",
                "INSERT INTO ConnectionProperty (PropertyID, InternalName, DisplayName, PropertyDataType, UnitCategory, MandatoryItem) VALUES (3, 'LineType', 'Line Type', 1, 0, -1)",
                "UPDATE ConnectionType SET ConnectionType = InternalName, Layer = 'HYD_' || InternalName",
                "ALTER TABLE LibraryDetails DROP COLUMN IsSubSystem", "DELETE FROM LibraryDetails WHERE ID = 2");
            // The port data is set back too, so that ExternalPortData's steps below have the
            // mandatory properties, display tables and PortSize columns to add.
            Sql(ports, "DROP TABLE PortDisplayProperties", "DROP TABLE PortDisplayPropertyInfo", "DELETE FROM PortProperty WHERE PropertyID > 7",
                "ALTER TABLE PortSize DROP COLUMN Mounting", "ALTER TABLE PortSize DROP COLUMN NominalID", "ALTER TABLE PortSize DROP COLUMN WithOring", "ALTER TABLE PortSize DROP COLUMN WithThroughBoltHoles");

            // isDataAlreadyMigrated is read before and after the steps: false on the older data,
            // true once they have all run in this order.
            using (var lines = new ConnectionLineData(data.DataFolder))
            {
                Assert.False(lines.CheckIfTableExists("PipesNTubes"));
                Assert.False(lines.isDataAlreadyMigrated);
                Assert.True(lines.UpdateDataBaseForConnectionLineProps());
                lines.AddNewIDODAndOtherProperties();
                Assert.True(lines.UpdateDatabaseForDisplayProperties());
                lines.RemoveZeroLengthConstraints();
                Assert.True(lines.CheckIfTableExists("PipesNTubes"));
                Assert.True(lines.isDataAlreadyMigrated);
            }
            // A pipe of that version, with its ID, OD and wall thickness in PipesNTubes.
            Sql(file, "INSERT INTO PipeNTubeMaterial VALUES (1, 'Steel')", "INSERT INTO PipesNTubes VALUES (1, 1, 1, 400, 'DN15', 16.1, 21.3, 2.6)");
            using (var hyDraw = new HyDrawGenData(data.DataFolder))
            {
                // The ISO update runs before the CAD2018 steps and is given the data folder path
                // explicitly.
                Assert.True(hyDraw.UpdateConnectionLineAsperISO(data.DataFolder));
                Assert.False(hyDraw.CheckIfTableExists("LinkedPhysicalConnectionModelProperties", data.DataFolder));
                Assert.False(hyDraw.CheckIfColumnExists("LibraryDetails", "IsSubSystem"));
                hyDraw.UpdateTablesToHyDrawDataForHyDrawCAD2018(data.DataFolder);
                hyDraw.UpdateLibraryDetailsForHyDrawCAD2018();
                Assert.True(hyDraw.CheckIfTableExists("LinkedPhysicalConnectionModelProperties", data.DataFolder));
                Assert.True(hyDraw.CheckIfColumnExists("LibraryDetails", "IsSubSystem"));
                // GetConnectionLineType returns an object that holds a table; the migrated folder
                // has the three line types in the order Pipe, Tube, Hose.
                Assert.Equal(new[] { "Pipe", "Tube", "Hose" }, TestData.Column((DataTable)hyDraw.GetConnectionLineType(), "LineType"));
            }
            using (var portData = new ExternalPortData(data.DataFolder))
            {
                // Mounting is one of the mandatory port properties removed by the setup, so it
                // shows whether AddNewMandatoryProperties has added them back.
                Assert.False(portData.isDataAlreadyMigrated);
                Assert.False(portData.isPortPropertyExistsByInternalName("Mounting"));
                Assert.True(portData.AddNewMandatoryProperties());
                Assert.True(portData.UpdateDatabaseForDisplayProperties());
                portData.RemoveZeroLengthConstraints();
                Assert.True(portData.isDataAlreadyMigrated);
                Assert.True(portData.isPortPropertyExistsByInternalName("Mounting"));
            }

            string[] tables = Rows(shipped, "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'");
            Assert.Equal(Layout(shipped, tables), Layout(file, tables));
            string[] portTables = { "PortSize", "PortProperty", "PortDisplayProperties", "PortDisplayPropertyInfo" };
            Assert.Equal(Layout(shippedPorts, portTables), Layout(ports, portTables));
            // Each query must return the shipped rows in the same order; Working, which the setup
            // removed, is left out of the display-format comparison.
            foreach (string query in new[]
            {
                "SELECT ConnectionType, InternalName, Layer, Color, LinePattern, LineWeight FROM ConnectionType ORDER BY InternalName",
                "SELECT InternalName, DisplayName, PropertyDataType, UnitCategory, MandatoryItem FROM ConnectionProperty ORDER BY InternalName",
                "SELECT d.InternalName, d.DisplayName, i.isDesignProperty, i.ShowUnit, t.InternalName, l.isVisible FROM ConnectionDisplayProperties d JOIN ConnectionDisplayPropertyInfo i ON i.DisplayPropID = d.PropertyID JOIN LinkConnectionDisplayProperty l ON l.PropertyID = d.PropertyID JOIN ConnectionType t ON t.ConnectionTypeID = l.ConnectionTypeId WHERE t.InternalName <> 'Working' ORDER BY 5",
                "SELECT * FROM ConnectionLineType",
                "SELECT p.InternalName, l.LineTypeInternalName FROM LinkedPhysicalConnectionModelProperties x JOIN ConnectionProperty p ON p.PropertyID = x.PropertyID JOIN ConnectionLineType l ON l.LineTypeID = x.LineTypeID ORDER BY 1, 2",
                "SELECT * FROM LinkedPhysicalConnectionDesignProperties ORDER BY 1, 2",
                "SELECT * FROM PipesNTubes", "SELECT * FROM TableNameID", "SELECT * FROM TableNameOD", "SELECT * FROM TableNameWallThickness",
                "SELECT LibraryName, DatabaseName, SymbolLibraryPath, IsSubSystem FROM LibraryDetails",
            })
                Assert.Equal(Rows(shipped, query), Rows(file, query));
            // The port rows are compared the same way, against the untouched ComponentData.mdb.
            foreach (string query in new[]
            {
                "SELECT InternalName, DisplayName, PropertyDataType, UnitCategory, DisplayProperty, MandatoryItem, SortKey FROM PortProperty",
                "SELECT d.InternalName, d.DisplayName, p.InternalName, i.ShowUnit FROM PortDisplayProperties d JOIN PortDisplayPropertyInfo i ON i.DisplayPropID = d.PropertyID JOIN PortProperty p ON p.PropertyID = i.PropertyID",
                "SELECT PortSizeID, PortSize, Description, PortTypeID, RatedPressure, CavityFootprintName FROM PortSize",
            })
                Assert.Equal(Rows(shippedPorts, query), Rows(ports, query));
        }
    }

    [Fact]
    public void OlderComponentDataIsMigratedWithItsRows()
    {
        using (var current = new TestData())
        using (var data = new TestData())
        {
            // The component steps read the migration files, so they are installed before
            // ComponentData is opened.
            InstallMigrationFiles(data);
            string file = Path.Combine(data.DataFolder, "ComponentData.mdb"), shipped = Path.Combine(current.DataFolder, "ComponentData.mdb");
            // Before display formats, type groups (7.0), accessory IDs, CAD2018, CAD2019 and the
            // document and CAD-drawing keys; the Power Unit subsystem type comes with the subsystem move below.
            Sql(file, "DROP TABLE DisplayProperties", "DROP TABLE DisplayPropertyInfo", "DROP TABLE ComponentDisplayProperties", "DROP TABLE ComponentTypeGroup",
                "DELETE FROM ComponentTypes WHERE ComponentTypeID = 8", "DELETE FROM ComponentProperties WHERE ComponentTypeID = 8",
                "ALTER TABLE ComponentTypes DROP COLUMN ComponentTypeGroupID", "ALTER TABLE ComponentTypes DROP COLUMN IsSubSystems",
                "DROP TABLE ComponentAccessories", "CREATE TABLE ComponentAccessories (ModelCodeID INTEGER, AccessoryModelCodeID INTEGER, Qty INTEGER)",
                "DROP TABLE ComponentDocuments", "CREATE TABLE ComponentDocuments (ModelCodeID INTEGER, DocumentID INTEGER, PRIMARY KEY (ModelCodeID, DocumentID))",
                "DROP TABLE DWGHeader", "CREATE TABLE DWGHeader (ModelCodeID INTEGER, CONSTRAINT PrimaryKey PRIMARY KEY (ModelCodeID))",
                "INSERT INTO ComponentAccessories VALUES (1, 2, 3)", "INSERT INTO ComponentDocuments VALUES (1, 5), (1, 6)", "INSERT INTO DWGHeader VALUES (1), (2)");

            using (var components = new ComponentData(data.DataFolder))
            {
                // All four checks are false on the older data and are read again once the steps
                // have run.
                Assert.False(components.isDataAlreadyMigrated);
                Assert.False(components.isDataAlreadyMigratedIn700());
                Assert.False(components.IsDataAlreadyMigratedInCAD2018());
                Assert.False(components.IsDataAlreadyMigratedInCAD2019());
                Assert.True(components.UpdateDatabaseForDisplayProperties());
                // The group table and the group column on ComponentTypes must both exist before
                // the existing types are given their group IDs.
                Assert.True(components.UpdateDatabaseForComponentTypeGroup() && components.AddColumnToTableComponentTypes());
                components.InsertComponentGroupIDInComponentTable();
                // The accessories table gets the column that shows up as the fourth value, 1, in
                // its one row below.
                Assert.True(components.AddColumnInTableCompAccessories());
                // UpdatetoCAD2018 and UpdatetoCAD2019: the steps FUpdateData runs, on its own connection.
                using (var dialogData = new ComponentData(data.DataFolder))
                {
                    // These steps run on a second ComponentData while the first stays open, as the
                    // dialog uses its own connection; the first one's CAD2018 and CAD2019 checks
                    // afterwards see the changes.
                    dialogData.UpdateTablesToComponentDataForHyDrawCAD2018();
                    dialogData.UpdateTablesToComponentDataForHyDrawCAD2018ComponentTypeGroup();
                    dialogData.UpdateComponentTypeGroupTableForHyDrawCAD2019();
                }
                Assert.True(components.IsDataAlreadyMigratedInCAD2018());
                Assert.True(components.IsDataAlreadyMigratedInCAD2019());
                // RemoveZeroLengthConstraints and ModifyCompDocTable come last; only after them
                // are both older migration checks true.
                components.RemoveZeroLengthConstraints();
                components.ModifyCompDocTable();
                Assert.True(components.isDataAlreadyMigrated);
                Assert.True(components.isDataAlreadyMigratedIn700());
            }
            // The start-up check runs in a fresh domain after all the steps; it returns false and
            // saves SortOrderCheckForDocNCAD as false, and the DWGHeader layout and rows are
            // compared only after it.
            Assert.Equal(new[] { false, false }, CheckPKForDocNCAD(data));

            string[] tables = { "DisplayProperties", "DisplayPropertyInfo", "ComponentDisplayProperties", "ComponentTypeGroup", "ComponentTypes", "ComponentAccessories", "ComponentDocuments", "DWGHeader" };
            Assert.Equal(Layout(shipped, tables), Layout(file, tables));
            foreach (string query in new[]
            {
                "SELECT d.InternalName, d.DisplayName, i.isDesignProperty, i.ShowUnit, c.ComponentTypeID, c.isVisible FROM DisplayProperties d JOIN DisplayPropertyInfo i ON i.DisplayPropID = d.PropertyID JOIN ComponentDisplayProperties c ON c.PropertyID = d.PropertyID WHERE c.ComponentTypeID <> 8 ORDER BY 5",
                "SELECT GroupInternalName, GroupDisplayName, IsHydraulic, IsPneumatic, IsElectrical, IsAccessory, IsSubSystems, MediumCode FROM ComponentTypeGroup WHERE GroupInternalName <> 'PowerUnit' ORDER BY 1",
                "SELECT ComponentTypeID, ComponentType, ComponentCode, HasSymbol, ApplicationID, IsSubSystems FROM ComponentTypes WHERE ComponentTypeID <> 8",
                "SELECT t.ComponentType, g.GroupInternalName FROM ComponentTypes t JOIN ComponentTypeGroup g ON g.ID = t.ComponentTypeGroupID WHERE t.ComponentType IN ('Pump', 'Cylinder', 'Pressure Sensor', 'Pneumatic Valve') ORDER BY 1",
            })
                Assert.Equal(Rows(shipped, query), Rows(file, query));
            // Existing rows keep their values and gain the new columns: the accessory link gets 1,
            // and each document and drawing link of a model gets 0 and an ID counting 1 and 2 in
            // row order.
            Assert.Equal(new[] { "1|2|3|1" }, Rows(file, "SELECT * FROM ComponentAccessories"));
            Assert.Equal(new[] { "1|5|0|1", "1|6|0|2" }, Rows(file, "SELECT * FROM ComponentDocuments ORDER BY ID"));
            Assert.Equal(new[] { "1|0|1", "2|0|2" }, Rows(file, "SELECT * FROM DWGHeader ORDER BY ID"));
        }
    }

    [Fact]
    public void OldSubsystemsMoveIntoTheSubsystemLibrary()
    {
        using (var current = new TestData())
        using (var data = new TestData())
        {
            // Windows paths, as the front end gives them: the code turns \Data into \Subsystems.
            string dataPath = data.Root + "\\Data", subSystemPath = data.Root + "\\Subsystems";
            // The old subsystems are in SubSystemData.mdb under the subsystem folder; the models
            // made from them go into ComponentData.mdb of the data folder.
            string file = Path.Combine(data.SubSystemFolder, "MenuData", "SubSystemData.mdb"), components = Path.Combine(data.DataFolder, "ComponentData.mdb");
            string symbols = Path.Combine(data.SubSystemFolder, "Symbols");
            // Two old subsystems of one category with their own optional values, the first one's drawing
            // and picture in Symbols\dwg and \gif; no menu tree yet, and no Power Unit type or group in ComponentData.
            Sql(file, "DROP TABLE MenuData", "DROP TABLE GN_PAGEDATA", "INSERT INTO Manufacturer VALUES (2, 'Acme')",
                "INSERT INTO SubSystems VALUES (1, 1, 'PU-100', 'Power unit 100', 2, 'PU100', 1), (2, 1, 'PU-250', 'Power unit 250', 2, 'PU250', 1)",
                "INSERT INTO SubSystemPressure VALUES (1, 100), (2, 250)", "INSERT INTO SubSystemCoated VALUES (1, -1), (2, 0)",
                "INSERT INTO SubSystemColor VALUES (2, 'Red')");
            // Without the Power Unit type and group, the move has to create a subsystem type and
            // group of its own, which get ID 9 below.
            Sql(components, "DELETE FROM ComponentTypes WHERE ComponentTypeID = 8", "DELETE FROM ComponentTypeGroup WHERE ID = 8", "DELETE FROM ComponentProperties WHERE ComponentTypeID = 8");
            // The drawing and picture hold known text, so the copies can be checked by content.
            File.WriteAllText(Path.Combine(symbols, "dwg", "PU100.dwg"), "drawing");
            File.WriteAllText(Path.Combine(symbols, "gif", "PU100.gif"), "picture");
            // Removing the 001 folder means that the copied files can only have come from the
            // move.
            Directory.Delete(Path.Combine(symbols, "001"), true);

            // SubSystemsData takes the subsystem path first, while CheckIfTableExists takes the
            // data path first.
            using (var subsystems = new SubSystemsData(subSystemPath, dataPath))
            {
                Assert.False(subsystems.CheckIfTableExists("MenuData", dataPath, subSystemPath));
                Assert.False(subsystems.CheckIfTableExists("GN_PAGEDATA", dataPath, subSystemPath));
                subsystems.UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem(dataPath, subSystemPath);
                Assert.True(subsystems.CheckIfTableExists("MenuData", dataPath, subSystemPath));
                Assert.True(subsystems.CheckIfTableExists("GN_PAGEDATA", dataPath, subSystemPath));
                // The dump is taken after the first run and compared after a second one, so
                // running the move again must leave both databases exactly as they were.
                string before = Dump(file) + Dump(components);
                subsystems.UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem(dataPath, subSystemPath);
                Assert.Equal(before, Dump(file) + Dump(components));
            }

            string shipped = Path.Combine(current.SubSystemFolder, "MenuData", "SubSystemData.mdb");
            Assert.Equal(Layout(shipped, "MenuData"), Layout(file, "MenuData"));
            Assert.Equal(Rows(shipped, "SELECT NodeID, NodeName, ParentID FROM MenuData"), Rows(file, "SELECT NodeID, NodeName, ParentID FROM MenuData"));
            // The old SubSystems rows are kept unchanged next to the new models.
            Assert.Equal(new[] { "1|1|PU-100|Power unit 100|2|PU100|1", "2|1|PU-250|Power unit 250|2|PU250|1" }, Rows(file, "SELECT * FROM SubSystems"));
            // The subsystem is a model of a new subsystem type and group, linked to its drawing in the
            // SubSystems library; its page sits in a folder of the menu tree; the files are copied.
            string library = Rows(Path.Combine(data.DataFolder, "HyDrawData.mdb"), "SELECT ID FROM LibraryDetails WHERE LibraryName = 'SubSystems'").Single();
            // PU-100's model carries its type and group, both flagged as subsystem, and is linked
            // to the drawing PU100 in the SubSystems library.
            Assert.Equal(new[] { "PU-100|Power unit 100|Acme|9|Power Unit|True|PowerUnit|True|PU100|" + library }, Rows(components,
                "SELECT c.ModelCode, c.Description, m.Manufacturer, t.ComponentTypeID, t.ComponentType, t.IsSubSystems, g.GroupInternalName, g.IsSubSystems, l.SymbolName, l.LibraryID"
                + " FROM Components c JOIN Manufacturer m ON m.ManufacturerID = c.ManufacturerID JOIN ComponentTypes t ON t.ComponentTypeID = c.ComponentTypeID"
                + " JOIN ComponentTypeGroup g ON g.ID = t.ComponentTypeGroupID JOIN SymbolComponentLink l ON l.ModelCodeID = c.ModelCodeID"
                + " WHERE c.ModelCode = 'PU-100'"));
            // Both pages sit in the menu folder 001 with the new type 9 and application 1.
            Assert.Equal(new[] { "PU100|001|9|1", "PU250|001|9|1" }, Rows(file, "SELECT p.DrawingName, p.Path, p.ComponentTypeID, p.ApplicationID FROM GN_PAGEDATA p JOIN MenuData m ON m.NodeID = p.NodeID"));
            // Each model reads back its own optional values.
            using (var models = new ComponentData(data.DataFolder))
                Assert.Equal(new[] { "100 Yes ", "250 No Red" }, new[] { "PU-100", "PU-250" }.Select(m => models.getModelCodeIDbyModelCode(m).ToString())
                    .Select(id => string.Join(" ", new[] { "Pressure", "Coated", "Color" }.Select(p => models.GetCustPropDataByModelCodeID(id, p)))));
            // The files moved from Symbols\dwg and Symbols\gif into the 001 folder, under 001dwg
            // and 001gif.
            Assert.Equal("drawing", File.ReadAllText(Path.Combine(symbols, "001", "001dwg", "PU100.dwg")));
            Assert.Equal("picture", File.ReadAllText(Path.Combine(symbols, "001", "001gif", "PU100.gif")));
        }
    }

    [Fact]
    public void OnCurrentDataEachCheckSaysMigratedAndNoUpdateChangesAnything()
    {
        using (var data = new TestData())
        {
            InstallMigrationFiles(data);
            // The three databases that the updates touch are dumped before and after.
            string[] files = { Path.Combine(data.DataFolder, "HyDrawData.mdb"), Path.Combine(data.DataFolder, "ComponentData.mdb"), Path.Combine(data.SubSystemFolder, "MenuData", "SubSystemData.mdb") };
            string before = string.Concat(files.Select(Dump));
            // All six data objects are opened on the same folder at once, so each update runs
            // while the others hold their connections.
            using (var hyDraw = new HyDrawGenData(data.DataFolder))
            using (var components = new ComponentData(data.DataFolder))
            using (var lines = new ConnectionLineData(data.DataFolder))
            using (var ports = new ExternalPortData(data.DataFolder))
            using (var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder))
            using (var geometry = new GeometryData(data.DataFolder))
            {
                Assert.True(components.isDataAlreadyMigrated && components.isDataAlreadyMigratedIn700() && components.IsDataAlreadyMigratedInCAD2018() && components.IsDataAlreadyMigratedInCAD2019());
                Assert.True(lines.isDataAlreadyMigrated && ports.isDataAlreadyMigrated && hyDraw.CheckIfTblExists("Units"));
                // The updates that create what is there fail and roll back; the others find it and stop.
                Assert.False(components.UpdateDatabaseForDisplayProperties() || lines.UpdateDatabaseForDisplayProperties() || ports.UpdateDatabaseForDisplayProperties());
                Assert.False(lines.UpdateDataBaseForConnectionLineProps() || ports.AddNewMandatoryProperties());
                // This update returns true on current data; the final dump comparison shows that
                // it changed nothing.
                Assert.True(components.UpdateDatabaseForComponentTypeGroup());
                // These are the two steps the dialog runs, each given the data folder.
                Assert.True(components.UpdatetoCAD2018(data.DataFolder) && components.UpdatetoCAD2019(data.DataFolder));
                components.UpdateTablesToComponentDataForHyDrawCAD2018();
                components.UpdateTablesToComponentDataForHyDrawCAD2018ComponentTypeGroup();
                components.ModifyCompDocTable();
                Assert.True(geometry.ModifyCompCADTable());
                Assert.True(hyDraw.UpdateConnectionLineAsperISO(data.DataFolder));
                hyDraw.UpdateTablesToHyDrawDataForHyDrawCAD2018(data.DataFolder);
                hyDraw.UpdateLibraryDetailsForHyDrawCAD2018();
                // Each value insert returns true and, like the others, must leave the dumps
                // unchanged.
                Assert.True(hyDraw.InsertValuesInTableUnit() && hyDraw.InsertValuesInUnitCategory() && hyDraw.InsertValuesInUnitsTable() && hyDraw.InsertValuesInUnitConversionTable());
                subsystems.UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem(data.DataFolder, data.SubSystemFolder);
            }
            // The dump includes schema and rows, so a change to any table, column, index or row by
            // any step fails here.
            Assert.Equal(before, string.Concat(files.Select(Dump)));
        }
    }

    [Fact]
    public void TheCad2019UpdateSplitsAGroupUsedByTwoMedia()
    {
        using (var data = new TestData())
        {
            // The setup gives group 6 both media and moves the pneumatic type into it, as before
            // CAD2019.
            string file = Path.Combine(data.DataFolder, "ComponentData.mdb");
            // Before CAD2019 one Valve group served hydraulic and pneumatic types.
            Sql(file, "ALTER TABLE ComponentTypeGroup DROP COLUMN MediumCode", "DELETE FROM ComponentTypeGroup WHERE ID = 7",
                "UPDATE ComponentTypeGroup SET IsPneumatic = -1, GroupDisplayName = 'Operator''s Valve' WHERE ID = 6", "UPDATE ComponentTypes SET ComponentTypeGroupID = 6 WHERE ComponentTypeID = 6");
            using (var components = new ComponentData(data.DataFolder))
            {
                // Without MediumCode and with one group for two media, the CAD2019 check is false.
                Assert.False(components.IsDataAlreadyMigratedInCAD2019());
                components.UpdateComponentTypeGroupTableForHyDrawCAD2019();
                Assert.True(components.IsDataAlreadyMigratedInCAD2019());
            }
            // Directional Valve stays in Valve with medium H and Pneumatic Valve moves to a new
            // group ValveP with P; both groups keep the display name, apostrophe included.
            Assert.Equal(new[] { "Directional Valve|1|Valve|Operator's Valve|True|False|H", "Pneumatic Valve|2|ValveP|Operator's Valve|False|True|P" }, Rows(file,
                "SELECT t.ComponentType, t.ApplicationID, g.GroupInternalName, g.GroupDisplayName, g.IsHydraulic, g.IsPneumatic, g.MediumCode FROM ComponentTypes t JOIN ComponentTypeGroup g ON g.ID = t.ComponentTypeGroupID WHERE t.ComponentTypeID IN (1, 6)"));
        }
    }

    [Fact]
    public void CadLinksGoWithTheirModelAndAFailedKeyUpgradeIsCheckedAgain()
    {
        using (var data = new TestData())
        {
            string file = Path.Combine(data.DataFolder, "ComponentData.mdb");
            // Model 1 gets two drawing rows and model 2 one; the third row gets ID 3.
            Sql(file, "INSERT INTO DWGHeader (ModelCodeID, SortOrder) VALUES (1, 0), (1, 1), (2, 0)");
            using (var components = new ComponentData(data.DataFolder))
            {
                string message = "";
                // Deleting model 1 also deletes its drawing rows.
                Assert.True(components.DeleteCompData(1, ref message));
            }
            // Only model 2's row is left, still with its ID 3.
            Assert.Equal(new[] { "2|0|3" }, Rows(file, "SELECT * FROM DWGHeader"));

            // A table without the old key cannot be upgraded: nothing changes, and the check stays on.
            Sql(file, "DROP TABLE DWGHeader", "CREATE TABLE DWGHeader (ModelCodeID INTEGER)", "INSERT INTO DWGHeader VALUES (2)");
            // The first value is what the check returns and the second is the setting it saves.
            Assert.Equal(new[] { false, true }, CheckPKForDocNCAD(data));
            // The table keeps its single column without a key, and its row is untouched.
            Assert.Equal(new[] { "DWGHeader.ModelCodeID INTEGER" }, Layout(file, "DWGHeader"));
            Assert.Equal(new[] { "2" }, Rows(file, "SELECT * FROM DWGHeader"));
        }
    }
}
