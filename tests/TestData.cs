// Test helper: lays out a fresh data folder from data/ with the installer's stand-in
// (stubs/make-data.sh), and points the library's shared settings at it.
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FenvoRa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestData : IDisposable
{
    private static readonly string RepoRoot = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

    public string Root { get; } = Path.Combine(Path.GetTempPath(), "fenrovel-" + Guid.NewGuid().ToString("N"));
    public string DataFolder => Path.Combine(Root, "Data");
    public string SubSystemFolder => Path.Combine(Root, "Subsystems");

    public TestData()
    {
        var script = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(RepoRoot, "stubs", "make-data.sh") + "\" \"" + Root + "\"") { UseShellExecute = false });
        script.WaitForExit();
        Assert.Equal(0, script.ExitCode);
        // The connection-error box is shown once per process; tests run with no display.
        MComponent.ConnErrorMsgShown = true;
        MComponent.SetDataFodlerPath(DataFolder);
        MComponent.SubSystemFodlerPath = SubSystemFolder;
    }

    /// <summary>The values of one column of a table, as text.</summary>
    public static string[] Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();

    private static string FindRoot(string folder)
    {
        while (!File.Exists(Path.Combine(folder, "stubs", "make-data.sh")))
            folder = Path.GetDirectoryName(folder);
        return folder;
    }

    public void Dispose()
    {
        try
        {
            Directory.Delete(Root, true);
        }
        catch (IOException)
        {
        }
    }
}
