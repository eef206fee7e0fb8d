// Each data class opens its database on a laid-out data folder, and reports a folder
// without databases instead of opening it.
using System.Data;
using System.Linq;
using System.IO;
using FenroVel;
using Xunit;

/// <summary>
/// Each test lays out its own folder through TestData, whose Dispose deletes the whole root, so no
/// test sees another's database changes.
/// </summary>
public class SetupTests
{
    [Fact]
    public void EachDataClassOpensItsDatabase()
    {
        using (var data = new TestData())
        {
            var hyDraw = new HyDrawGenData(data.DataFolder);
            var components = new ComponentData(data.DataFolder);
            var lines = new ConnectionLineData(data.DataFolder);
            var ports = new ExternalPortData(data.DataFolder);
            // SubSystemsData takes the subsystem folder first and the data folder second.
            var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder);
            // LibrariesData is given the full path of one library database file, plus the data
            // folder it lives in.
            var library = new LibrariesData(Path.Combine(data.DataFolder, "HydraulicGenericData.mdb"), data.DataFolder);

            Assert.Equal(ConnectionState.Open, hyDraw.oConn.State);
            Assert.False(components.ErrorInDataConnection);
            Assert.Equal(ConnectionState.Open, components.oConn.State);
            Assert.Equal(ConnectionState.Open, lines.oConn.State);
            // ExternalPortData is checked by reading a table instead of a connection state; at
            // least one port-type row shows its database was opened and read.
            Assert.NotEqual(0, ports.GetPortType().Rows.Count);
            Assert.Equal(ConnectionState.Open, subsystems.oConn.State);
            Assert.Equal(ConnectionState.Open, library.oConn.State);
            // The data objects are disposed inside the using block, so this happens before
            // TestData.Dispose deletes the root folder.
            foreach (System.IDisposable d in new System.IDisposable[] { hyDraw, components, lines, ports, subsystems, library })
                d.Dispose();
        }
    }

    [Fact]
    public void AFolderWithoutDatabasesIsReported()
    {
        using (var data = new TestData())
        {
            // The empty folder sits under Root, so TestData.Dispose removes it along with the
            // laid-out data.
            string empty = Path.Combine(data.Root, "Empty");
            Directory.CreateDirectory(empty);
            // None of these constructors is expected to throw on a folder with no databases; each
            // one reports the failure instead, as the assertions below check.
            var components = new ComponentData(empty);
            var hyDraw = new HyDrawGenData(empty);
            var lines = new ConnectionLineData(empty);
            var ports = new ExternalPortData(empty);
            var subsystems = new SubSystemsData(empty, empty);
            var library = new LibrariesData(Path.Combine(empty, "HydraulicGenericData.mdb"), empty);

            Assert.True(components.ErrorInDataConnection);
            Assert.Equal(ConnectionState.Closed, hyDraw.oConn.State);
            Assert.Equal(ConnectionState.Closed, lines.oConn.State);
            // With no database, GetPortType gives null rather than an empty table.
            Assert.Null(ports.GetPortType());
            Assert.Equal(ConnectionState.Closed, subsystems.oConn.State);
            Assert.Equal(ConnectionState.Closed, library.oConn.State);
        }
    }
}

public class ExampleTests
{
    [Fact]
    public void TheExampleAddsAComponentTypeThatReadsBack()
    {
        using (var data = new TestData())
        {
            // An exit code of 0 alone does not prove the write, so a fresh ComponentData reads the
            // component type back from the folder's database.
            Assert.Equal(0, Program.Main(new[] { data.DataFolder, "Test Valve" }));
            using (var components = new ComponentData(data.DataFolder))
                Assert.Contains(components.GetAllComponentType().Rows.Cast<DataRow>(), r => (string)r["ComponentType"] == "Test Valve");
        }
    }
}
