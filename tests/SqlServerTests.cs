// The SQL Server mode, set up as a user sets it up (CUtility's settings in the
// program's configuration, the user name and password encrypted), on the SQL Server stand-in.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FenroVel;
using FenvoRa;
using Mono.Data.Sqlite;
using Xunit;

public sealed class SqlServerTests : IDisposable
{
    private readonly TestData data = new TestData();
    private readonly string server;

    public SqlServerTests()
    {
        server = Path.Combine(data.Root, "Server"); // the catalogs make-data.sh lays out
        Settings(("UseSQLLibrary", "true"), ("SQLServerName", "localhost"), ("SQLUserName", Encrypt("sa")), ("SQLPassword", Encrypt("secret")), ("SQLServerStandInFolder", server));
        MComponent.UseSQLLibrary = true;
        MComponent.SQLServerName = "localhost";
    }

    public void Dispose()
    {
        if (savedConfig == null)
            File.Delete(ConfigFile);
        else
            File.WriteAllText(ConfigFile, savedConfig);
        MComponent.outility = new HyDrawLibraryManager_Utility.CUtility();
        MComponent.UseSQLLibrary = false;
        data.Dispose();
    }

    private static readonly string ConfigFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
    private readonly string savedConfig = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : null;

    /// <summary>Writes the settings into the running program's configuration file, as a user does.</summary>
    private static void Settings(params (string Key, string Value)[] values)
    {
        File.WriteAllText(ConfigFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>"
            + string.Concat(values.Select(v => "<add key=\"" + v.Key + "\" value=\"" + v.Value + "\" />")) + "</appSettings></configuration>");
    }

    /// <summary>The user name or password as the settings hold it (what MComponent.DecryptText reads).</summary>
    private static string Encrypt(string text)
    {
        using (var aes = new RijndaelManaged { Mode = CipherMode.CBC })
        using (ICryptoTransform encryptor = aes.CreateEncryptor(new byte[32], new byte[16]))
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    [Fact]
    public void CheckDBExistenceFindsOnlyExistingCatalogs()
    {
        Assert.True(Public_Module.CheckDBExistence("ComponentData", "sa", "secret"));
        Assert.False(Public_Module.CheckDBExistence("NoSuchLibrary", "sa", "secret"));
        var missing = new LibrariesData("NoSuchLibrary.mdb", data.DataFolder, null, 1);
        Assert.Equal(ConnectionState.Closed, missing.oConn.State);
        using (var hyDraw = new HyDrawGenData())
            Assert.Equal("Hydraulic Generic", hyDraw.GetDefaultLibrary());
        using (var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder))
            Assert.True(subsystems.UpdateProperty("Color", "Colour", 1, 0, true, false, true));
    }

    [Fact]
    public void ANewLibraryDatabaseTakesItsParentsSchemaAndHoldsFoldersAndSymbols()
    {
        // One HyDrawGenData kept open for the session, as a library manager keeps it.
        using (var hyDraw = new HyDrawGenData())
        {
            Assert.True(hyDraw.CreateNewSQLDatabase("Pump Library"));
            hyDraw.CopyParentSchema("Pump Library", "HydraulicGenericData.mdb");
            Assert.Equal("ComponentData", hyDraw.GetDataBaseName());
            using (var file = new SqliteConnection("Data Source=" + Path.Combine(server, "Pump Library.mdf")))
            {
                file.Open();
                Assert.Equal("0", new SqliteCommand("SELECT dflt_value FROM pragma_table_info('MenuData') WHERE name = 'SortOrder'", file).ExecuteScalar());
            }
            var open = new LibrariesData("Pump Library.mdb", data.DataFolder); // a session the front end keeps
            using (var library = new LibrariesData("Pump Library.mdb", data.DataFolder))
            {
                Assert.Equal(0, library.FetchMenuData().Rows.Count);
                Assert.True(library.AddMenuItem(0, "Valves", false, 1, Guid.NewGuid().ToString()));
            }
            Assert.True(open.AddNewSymbolData("DV-10", open.GetMenuItemID(0, "Valves"), "Valves", 1, 1, false, DateTime.Now, DateTime.Now, 1));
            // The rows other connections wrote, closed or still open, go along with the rename, and no
            // file keeps the old name; a session still in the catalog is ended, as SINGLE_USER does.
            Assert.False(hyDraw.RenameDatabase("Pump Library", "ComponentData")); // a name in use is refused
            Assert.True(hyDraw.RenameDatabase("Pump Library", "Pump Library 2"));
            Assert.Equal(ConnectionState.Closed, open.oConn.State);
        }
        Assert.Empty(Directory.GetFiles(server, "Pump Library.mdf*"));
        Assert.True(File.Exists(Path.Combine(server, "Pump Library 2.mdf")));
        using (var library = new LibrariesData("Pump Library 2.mdb", data.DataFolder))
            Assert.Equal(new[] { "DV-10" }, TestData.Column(library.GetSymbolListForNodeID(library.GetMenuItemID(0, "Valves")), "DrawingName"));
        using (var hyDraw = new HyDrawGenData())
            Assert.True(hyDraw.DeleteDatabase("Pump Library 2"));
        Assert.False(File.Exists(Path.Combine(server, "Pump Library 2.mdf")));
    }
}
