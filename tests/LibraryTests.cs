// A symbol library's folder tree (MenuData), its symbols (GN_PAGEDATA),
// update dates and imports into another library file, and upgrading a library in the old layout.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenroVel;
using Mono.Data.Sqlite;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Opens a library on a database file in the test's data folder, by default the hydraulic
    /// generic file; the data folder is passed both as the file's location and as the second
    /// constructor argument.
    /// </summary>
    private static LibrariesData Open(TestData data, string file = "HydraulicGenericData.mdb") =>
        new LibrariesData(Path.Combine(data.DataFolder, file), data.DataFolder);

    /// <summary>
    /// Reads one column from every row, DrawingName unless another column is named, so assertions
    /// can compare names in row order.
    /// </summary>
    private static string[] Names(DataTable table, string column = "DrawingName") => TestData.Column(table, column);

    /// <summary>
    /// Builds a Visual Basic Collection for the calls that take one; items are added without keys,
    /// so their order follows the arguments.
    /// </summary>
    private static Microsoft.VisualBasic.Collection Collection(params string[] names)
    {
        var collection = new Microsoft.VisualBasic.Collection();
        foreach (string name in names)
            collection.Add(name);
        return collection;
    }

    [Fact]
    public void AFolderTreeIsBuiltRenamedMovedOrderedAndDeletedWithItsSymbolFiles()
    {
        using (var data = new TestData())
        using (var library = Open(data))
        {
            // A fixed folder GUID, so the same folder can be looked up later by Guid and by its
            // upper-case string.
            const string folderID = "3b8e5d20-0004-4f6a-8c2d-000000000004";
            // The next assertions expect Check Valves under node 1 to get NodeID 4 and the root
            // folder Cylinders to get 5, so the file already holds folders numbered up to 3.
            Assert.True(library.AddMenuItem(1, "Check Valves", false, 2, folderID));
            Assert.True(library.AddMenuItem(0, "Cylinders"));
            // The same node is found three ways: by parent and name, by Guid, and by the GUID
            // string in upper case, so the string lookup must not depend on case.
            Assert.Equal(4, library.GetMenuItemID(1, "Check Valves"));
            Assert.Equal(4, library.getNodeIdFromMenuDataLocalByFolderID(new Guid(folderID)));
            Assert.Equal(4, library.GetNodeIdFromMenuData(folderID.ToUpperInvariant()));
            // Cylinders was added without an explicit sort order and reads back 5.
            Assert.Equal(5, library.GetMenuSortOrder(5));

            Assert.True(library.EditMenuItem(5, "Cylinders & Rams"));
            // The existence check is expected to ignore case in the folder name.
            Assert.True(library.IsMenuItemExist(0, "cylinders & rams"));
            // Afterwards node 3's only child is Check Valves (node 4), so the first argument acts
            // as the new parent and the second as the moved node.
            library.ChangeParentFolder("3", "4");
            Assert.Equal(new[] { "Check Valves" }, Names(library.GetNodeIdFromParentIdTableMenuDataLocal(3), "NodeName"));
            // Together with the call below, this is expected to leave the root sort orders 1, 3
            // and 4, with a gap at 2.
            library.ChangeNodeOrder(1, 3);
            library.MakeSpaceForMenuBelow(1, 0);
            // Root folders are the rows whose ParentID is 0; the int cast requires an integer
            // column.
            var roots = library.FetchMenuData().Rows.Cast<DataRow>().Where(r => (int)r["ParentID"] == 0);
            Assert.Equal(new[] { "Pumps 1", "Valves 3", "Cylinders & Rams 4" }, roots.Select(r => r["NodeName"] + " " + r["SortOrder"]));

            // A folder goes with its symbols and their drawing files.
            string symbols = Path.Combine(data.Root, "Symbols");
            // Lays out Symbols/Cyl with the subfolders Cyldwg, Cylgif and Cylvss, the folder name
            // followed by the file kind, matching the path "Cyl" given to CYL-1.
            foreach (string kind in new[] { "dwg", "gif", "vss" })
                Directory.CreateDirectory(Path.Combine(symbols, "Cyl", "Cyl" + kind));
            File.WriteAllText(Path.Combine(symbols, "Cyl", "Cyldwg", "CYL-1.dwg"), "");
            File.WriteAllText(Path.Combine(symbols, "Cyl", "Cylgif", "CYL-1.gif"), "");
            // CYL-1 goes into folder 5, which is deleted next; CV-1 in folder 4 must survive that
            // delete, as the folder list further down shows.
            Assert.True(library.AddNewSymbolData("CYL-1", 5, "Cyl", 1, 3, false, DateTime.Now, DateTime.Now, 1));
            Assert.True(library.AddNewSymbolData("CV-1", 4, "Valves", 1, 1, false, DateTime.Now, DateTime.Now, 1));
            // Deleting folder 5 is expected to remove both its symbol row and the whole Cyl
            // directory tree, files included.
            library.DeleteFolderAndSymbol(5, symbols, "Hydraulic Generic");
            Assert.False(library.IsSymbolExist("CYL-1"));
            Assert.False(Directory.Exists(Path.Combine(symbols, "Cyl")));

            // A folder holding a symbol stays, and so does its parent; empty folders go.
            library.DeleteNodeRecursively(3);
            library.DeleteNodeRecursively(1);
            // Only Pumps and Check Valves survive, so every other folder, Valves included, is
            // expected to be gone.
            Assert.Equal(new[] { "Pumps", "Check Valves" }, Names(library.FetchMenuData(), "NodeName"));
            // Node 3 is the only folder left with a child, so it is the only parent node.
            Assert.Equal(new[] { 3 }, library.GetParentNodes().Rows.Cast<DataRow>().Select(r => (int)r["NodeID"]));

            // A new folder never takes a deleted folder's number (nor the symbols left with it).
            Assert.True(library.DeleteMenuItem(4));
            Assert.True(library.AddMenuItem(3, "Relief Valves"));
            // Numbers 4 and 5 were already used, so the new folder gets 6 rather than a reused
            // number. It starts empty, which shows that no stale symbol is picked up.
            Assert.Equal(6, library.GetMenuItemID(3, "Relief Valves"));
            Assert.Empty(library.GetSymbolListForNodeID(6).Rows);
        }
    }

    [Fact]
    public void SymbolsAreRegisteredUpdatedMovedSearchedAndDeleted()
    {
        using (var data = new TestData())
        using (var library = Open(data))
        {
            // A lower bound one second back for the creation date that the short overload below is
            // expected to stamp by itself.
            DateTime before = DateTime.Now.AddSeconds(-1);
            // This overload takes the component type and application by name; the details row
            // reads 1 and 1, so both names are expected to map to ID 1.
            Assert.True(library.AddNewSymbolData("DV-4-3", 2, "Valves", "Directional Valve", "Hydraulic", false));
            Assert.True(library.AddNewSymbolData("PUMP-1", 3, "Pumps", 1, 2, true, new DateTime(2024, 5, 1), new DateTime(2024, 6, 1), 1));
            // Besides the dates, the New variant also stores a VEST-modified date and a ModifiedBy
            // value.
            Assert.True(library.AddNewSymbolDataNew("CV-1", 2, "Valves", 1, 1, false, new DateTime(2024, 5, 1), new DateTime(2024, 7, 1), 2, new DateTime(2024, 7, 2), "VEST"));
            DataRow details = library.GetSymbolDetailsByDrawingName("DV-4-3").Rows[0];
            // The details row holds Path, two IDs and the stackable flag, in that order.
            Assert.Equal(new object[] { "Valves", 1, 1, false }, details.ItemArray);
            Assert.InRange(library.GetDateCreatedOfSelectedItem("DV-4-3"), before, DateTime.Now);
            // The symbol lookup is expected to ignore case.
            Assert.True(library.IsSymbolExist("cv-1"));
            Assert.False(library.IsSymbolExist("CV-2"));
            Assert.Equal(new[] { "DV-4-3", "CV-1" }, Names(library.GetSymbolListForNodeID(2)));

            // Dates compare as dates: the symbol made now is outside 2024.
            Assert.Equal(new[] { "PUMP-1", "CV-1" }, Names(library.SearchForSymbols(new DateTime(2024, 5, 15), new DateTime(2024, 12, 31), -1, null)));
            // PUMP-1 was registered with 2 where the other two have 1, so it is left out.
            Assert.Equal(new[] { "DV-4-3", "CV-1" }, Names(library.SearchSymbols(new[] { 1 })));

            // UpdatePageDataNew returns an object, hence the comparison with true; it also moves
            // CV-1 into node 3.
            Assert.Equal(true, library.UpdatePageDataNew("CV-1", 3, "Valves", true, 1, 1, new DateTime(2024, 5, 1), new DateTime(2025, 3, 1), new DateTime(2025, 3, 2), "Designer"));
            Assert.Equal(new DateTime(2025, 3, 1), library.GetDateModifiedOfSelectedItem("CV-1"));
            Assert.Equal(new DateTime(2025, 3, 2), library.GetVESTModifiedOfSelectedItem("CV-1"));
            Assert.True(library.UpdateSymbolFolder("DV-4-3", "3"));
            Assert.Equal(3, library.GetSymbolNodeID("DV-4-3"));
            // All three symbols now sit in node 3 (DV-4-3 and CV-1 were moved there), so setting
            // the folder's type to "Pump" gives each of them component type ID 2, returned as a
            // string.
            library.ChangeComponentType(3, "Pump");
            Assert.Equal(new[] { "2", "2", "2" }, new[] { "DV-4-3", "PUMP-1", "CV-1" }.Select(library.GetComponentTypeID));

            // ModifiedBy: the user's name on a change; SETMODIFIEDBY clears it for the one drawing.
            Assert.True(library.UpdateDateModified("PUMP-1", false));
            library.SETMODIFIEDBY("CV-1");
            Assert.Equal(Environment.UserName, library.GetModifiedByOfSelectedItem("PUMP-1"));
            Assert.Equal("NONE", library.GetModifiedByOfSelectedItem("CV-1"));

            // Deleting by drawing name leaves the other two symbols.
            Assert.True(library.DeleteSymbolDrawingName("DV-4-3"));
            Assert.Equal(new[] { "PUMP-1", "CV-1" }, Names(library.GetDrawingNames()));
            // Node 3 holds the last two symbols, so clearing it empties the table.
            Assert.True(library.DeleteSymbolNames(3));
            Assert.Empty(library.GetDrawingNames().Rows);
        }
    }

    [Fact]
    public void UpdatesAreDatedAndTheNewAndModifiedSymbolsFoundInTheMachinesCulture()
    {
        // Saves the thread's culture so the finally block can restore it; otherwise later tests on
        // this thread would run under German formats.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // German culture writes dates day first with dots, so any date text built or parsed with
        // the current culture differs from the invariant form. The queries below must still
        // compare correctly.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (var data = new TestData())
            using (var library = Open(data))
            {
                // The server's time is kept apart from the local moment of the update, which is
                // checked separately below.
                var serverTime = new DateTime(2026, 2, 3, 4, 5, 6);
                DateTime before = DateTime.Now.AddSeconds(-1);
                Assert.True(library.UpdateDateInLastUpdateInfo(serverTime));
                Assert.Equal(serverTime, library.GetLastUpdateServerDate(true));
                Assert.InRange(library.GetLastUpdateDate(true), before, DateTime.Now);

                // The cut-off: a symbol created after it counts as new; one created before it but
                // modified after it counts as modified.
                var lastUpdate = new DateTime(2025, 1, 1);
                Assert.True(library.AddNewSymbolData("OLD-1", 2, "Valves", 1, 1, false, new DateTime(2024, 1, 1), new DateTime(2024, 1, 1), 1));
                Assert.True(library.AddNewSymbolData("MOD-1", 2, "Valves", 1, 1, false, new DateTime(2024, 1, 1), DateTime.Now, 2));
                Assert.True(library.AddNewSymbolData("NEW-1", 3, "Pumps", "Pump", "Hydraulic", false));
                // NEW-1 was created now, so it is new; MOD-1 was created before the cut-off and
                // modified now, so it is only modified; OLD-1 is neither.
                Assert.Equal(new[] { "NEW-1" }, Names(library.FetchNewSymbolsTable(lastUpdate)));
                Assert.Equal(new[] { "MOD-1" }, Names(library.FetchModifiedSymbolsTable(lastUpdate)));
                // This query returns every symbol modified after the cut-off, so the new one comes
                // back with MOD-1.
                Assert.Equal(new[] { "MOD-1", "NEW-1" }, Names(library.FetchOnlyModifiedSymbolsTable(lastUpdate)));
                // Takes no cut-off and returns one row for each of the three symbols, OLD-1
                // included.
                Assert.Equal(3, library.GetNumberOfUpdates().Rows.Count);
                // Lookup by name applies no date filter and keeps the order of the names given.
                Assert.Equal(new[] { "OLD-1", "NEW-1" }, Names(library.FetchDataTablebyDrawingNames(Collection("OLD-1", "NEW-1"))));
                Assert.Equal(new[] { "MOD-1" }, Names(library.FetchDataTablebyDrawingNamesMod(Collection("MOD-1"))));
            }
        }
        finally
        {
            // Restores the culture even when an assertion above throws.
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheUsersFoldersAndSymbolsAreImportedIntoAnotherLibraryFile()
    {
        using (var data = new TestData())
        using (var library = Open(data))
        {
            string other = Path.Combine(data.DataFolder, "Other.mdb");
            // The import target is a copy taken before the additions below, so it holds only the
            // folders the file started with.
            File.Copy(Path.Combine(data.DataFolder, "HydraulicGenericData.mdb"), other);
            Assert.True(library.AddNewSymbolDataNew("DV-1", 2, "Valves", 1, 1, false, new DateTime(2024, 1, 1), new DateTime(2024, 2, 1), 1, new DateTime(2024, 2, 1), "VEST"));
            // The user's folder is created under node 3 with a fixed GUID that the import carries
            // over.
            Assert.True(library.AddMenuItem(3, "User Pumps", false, 1, "3b8e5d20-0009-4f6a-8c2d-000000000009"));
            Assert.True(library.AddNewSymbolDataNew("UP-1", 4, "Pumps", 1, 2, false, new DateTime(2025, 1, 1), new DateTime(2025, 2, 1), 1, new DateTime(2025, 2, 1), "Designer"));

            // The user's folders and their symbols go into the other file; the library stays as it was.
            foreach (DataRow folder in library.GetManuDataforUserModified().Rows)
            {
                int node = (int)folder["NodeID"];
                // Reads the source folder's GUID so the imported folder keeps it.
                string folderID = library.GetSymbolNodeDetails(node).Rows[0]["FolderID"].ToString();
                // The target file is the last argument; the casts require ParentID and SortOrder
                // to be integer columns and NodeName a string column.
                Assert.True(library.AddMenuItemImport((int)folder["ParentID"], (string)folder["NodeName"], false, (int)folder["SortOrder"], folderID, other));
                foreach (DataRow symbol in library.GetSymbolListForNodeID(node).Rows)
                    Assert.True(library.AddNewSymbolDataNewImport((string)symbol["DrawingName"], node, (string)symbol["Path"], (int)symbol["ApplicationID"], (int)symbol["ComponentTypeID"],
                        false, (DateTime)symbol["DateCreated"], (DateTime)symbol["DateModified"], (int)symbol["DisplayOrder"], (DateTime)symbol["VESTModified"], (string)symbol["ModifiedBy"], other));
            }
            // Changes UP-1 in the target file only; the row read back below shows the new
            // modification date.
            library.UpdatePageDataNewImport("UP-1", 4, "Pumps", false, 2, 1, new DateTime(2025, 1, 1), new DateTime(2025, 6, 1), new DateTime(2025, 2, 1), "Designer", other);

            // Single holds because only UP-1 was imported; DV-1 was never copied to the target.
            DataRow imported = library.FetchDataTablebyDrawingNamesImport(Collection("UP-1", "DV-1"), other).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "UP-1", 4, new DateTime(2025, 6, 1), "Designer" }, new[] { imported["DrawingName"], imported["NodeID"], imported["DateModified"], imported["ModifiedBy"] });
            Assert.Equal(new[] { "UP-1" }, Names(library.GetNumberOfUpdatesForImportLibrary(other)));
            // A file that does not exist gives an empty table rather than an exception.
            Assert.Empty(library.GetNumberOfUpdatesForImportLibrary(Path.Combine(data.DataFolder, "Missing.mdb")).Rows);
            // The source file is unchanged by the import and still lists both symbols.
            Assert.Equal(new[] { "DV-1", "UP-1" }, Names(library.GetNumberOfUpdates()));
            using (var otherLibrary = Open(data, "Other.mdb"))
                Assert.Equal(4, otherLibrary.getNodeIdFromMenuDataLocal("User Pumps"));
        }
    }

    [Fact]
    public void ALibraryInTheOldLayoutIsUpgraded()
    {
        using (var data = new TestData())
        {
            // Builds the old layout directly: component type and application stored as text, and
            // MenuData carrying a Node column alongside NodeID.
            using (var old = new SqliteConnection("Data Source=" + Path.Combine(data.DataFolder, "Old.mdb")))
            {
                old.Open();
                new SqliteCommand(@"
                    CREATE TABLE GN_PAGEDATA (DrawingName VARCHAR(255) COLLATE NOCASE, NodeID INTEGER, Path VARCHAR(255) COLLATE NOCASE, IsStackable BOOLEAN NOT NULL DEFAULT 0,
                        DateCreated DATETIME, DateModified DATETIME, MenuItems VARCHAR(255), ComponentName VARCHAR(255), Description VARCHAR(255), ComponentType VARCHAR(255), SymbolType VARCHAR(255));
                    CREATE TABLE MenuData (NodeID INTEGER PRIMARY KEY AUTOINCREMENT, NodeName VARCHAR(255) COLLATE NOCASE, ParentID INTEGER, IsStackable BOOLEAN NOT NULL DEFAULT 0, SortOrder INTEGER, Node INTEGER);
                    INSERT INTO MenuData VALUES (1, 'Valves', 0, 0, 1, 11), (2, 'Pumps', 0, 0, 2, 12), (3, 'Relief Valves', 1, 0, 1, 13);
                    INSERT INTO GN_PAGEDATA VALUES
                        ('RV-1', 3, 'Valves', 0, '2020-01-01 00:00:00', '2020-01-01 00:00:00', '', 'Relief Valve', '', 'Directional Valve', 'Hydraulic'),
                        ('PV-1', 2, 'Pumps', 0, '2020-01-01 00:00:00', '2020-01-01 00:00:00', '', 'Valve', '', 'Pneumatic Valve', 'Pneumatic');", old).ExecuteNonQuery();
            }
            using (var library = Open(data, "Old.mdb"))
            {
                // The four upgrade steps run in this order before anything is read back.
                Assert.True(library.UpdateDataBase());
                Assert.NotNull(library.AlterLocalTable());
                library.CheckMissingColumnAndInsert();
                library.UpdateNodeId();

                DataTable pages = library.GetPageDataTable();
                // The text columns MenuItems, ComponentName, Description, ComponentType and
                // SymbolType are gone; ComponentTypeID, ApplicationID, ModifiedBy and VESTModified
                // are present.
                Assert.Equal(new[] { "DrawingName", "NodeID", "Path", "IsStackable", "DateCreated", "DateModified", "ComponentTypeID", "ApplicationID", "ModifiedBy", "VESTModified" },
                    pages.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                // NodeIDs are remapped through the old Node column: RV-1 goes from node 3 to 13
                // and PV-1 from 2 to 12. The text is turned into IDs: "Directional Valve" to 1,
                // "Pneumatic Valve" to 6, "Hydraulic" to 1 and "Pneumatic" to 2.
                Assert.Equal(new[] { "RV-1 13 1 1", "PV-1 12 6 2" }, pages.Rows.Cast<DataRow>().Select(r => r["DrawingName"] + " " + r["NodeID"] + " " + r["ComponentTypeID"] + " " + r["ApplicationID"]));
                // Folder numbers take their old Node values, and Relief Valves' parent 1 becomes
                // 11; the pairs are compared as strings sorted by text.
                Assert.Equal(new[] { "11 0", "12 0", "13 11" }, library.FetchMenuData().Rows.Cast<DataRow>().Select(r => r["NodeID"] + " " + r["ParentID"]).OrderBy(n => n));

                // The update bookkeeping the old file lacks is made on the first update.
                var serverTime = new DateTime(2026, 2, 3, 4, 5, 6);
                Assert.True(library.UpdateDateInLastUpdateInfo(serverTime));
                // The server time stored just now reads back unchanged from the upgraded file.
                Assert.Equal(serverTime, library.GetLastUpdateServerDate(true));
            }
        }
    }
}
