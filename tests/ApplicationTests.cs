// Applications and property data types, through HyDrawGenData and the MComponent helpers.
// The library register (LibraryDetails in HyDrawData.mdb), through HyDrawGenData and
// SubSystemsData.
using System.Data;
using System.Linq;
using FenroVel;
using FenvoRa;
using Xunit;

public class ApplicationTests
{
    [Fact]
    public void ApplicationsAndPropertyDataTypesResolve()
    {
        // Each block builds its own TestData, which supplies the data and subsystem folders, and
        // the using statements dispose the readers and then the fixture in reverse order.
        using (var data = new TestData())
        using (var hyDraw = new HyDrawGenData(data.DataFolder))
        using (var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder))
        {
            Assert.Equal(new[] { "Hydraulic", "Pneumatic", "Electrical" }, hyDraw.GetApplicationList());
            // The lookup is case-insensitive: lower-case "pneumatic" still finds the second
            // application.
            Assert.Equal(2, hyDraw.GetApplicationID("pneumatic"));
            // An unregistered application name is expected to give ID 1 rather than throw or
            // return 0.
            Assert.Equal(1, hyDraw.GetApplicationID("Unknown"));
            Assert.Equal("Electrical", subsystems.GetApplicationName(3));
            // The static MComponent helper resolves ID 2 to the same name as the instance readers,
            // so both sources agree.
            Assert.Equal("Pneumatic", MComponent.GetApplicationName(2));

            Assert.Equal(4, hyDraw.GetPropertiesType().Rows.Count);
            Assert.Equal(4, hyDraw.GetPropDataTypeID("Yes/No"));
            Assert.Equal("Currency", hyDraw.GetPropertyTypeDisplayNameByID(3));
            Assert.True(MComponent.IsNumericDataType(2));
            Assert.False(MComponent.IsNumericDataType(1));
            Assert.True(MComponent.IsYesNoDataType(4));
            Assert.False(MComponent.IsYesNoDataType(2));
        }
    }
}

public class LibraryRegisterTests
{
    [Fact]
    public void AChildLibraryIsRegisteredMadeDefaultRenamedAndDeleted()
    {
        using (var data = new TestData())
        using (var hyDraw = new HyDrawGenData(data.DataFolder))
        using (var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder))
        {
            Assert.True(hyDraw.AddLibrary("My Hydraulic", "MyHydraulic.mdb", "MySymbols", -1, 0, 1));
            int library = hyDraw.GetLibraryID("My Hydraulic");
            // The existence check ignores case, as "my hydraulic" shows.
            Assert.True(hyDraw.isLibraryExist("my hydraulic"));
            Assert.Equal(1, hyDraw.GetParentLibraryID(library));
            // Cast turns the returned names into objects so they can be compared one by one with
            // the object array.
            Assert.Equal(new object[] { "My Hydraulic" }, hyDraw.GetChildLibraryNames(1).Cast<object>());
            Assert.True(hyDraw.IsChildLibrary("My Hydraulic"));
            Assert.True(subsystems.IsChildLibrary("My Hydraulic"));
            Assert.False(subsystems.IsChildLibrary("Hydraulic Generic"));

            // The old default is cleared with 0 before the new library is set with 1, so
            // GetDefaultLibrary has one candidate.
            Assert.True(hyDraw.SetDefaultLibrary("Hydraulic Generic", 0));
            Assert.True(hyDraw.SetDefaultLibrary("My Hydraulic", 1));
            Assert.Equal("My Hydraulic", hyDraw.GetDefaultLibrary());
            Assert.True(hyDraw.SetEvalLibrary("My Hydraulic", true));
            Assert.NotEqual(0, hyDraw.IsEvalLibrary("My Hydraulic"));

            Assert.True(hyDraw.UpdateLibrary("My Hydraulic", "Our Hydraulic", "OurHydraulic.mdb", "OurSymbols"));
            Assert.Equal("OurSymbols", hyDraw.GetLibraryPath("Our Hydraulic"));
            // The library keeps the ID read at 255 through the rename, so the new database name is
            // read back by that ID.
            Assert.Equal("OurHydraulic.mdb", hyDraw.GetLibraryDetail(library).Rows[0]["DatabaseName"]);
            Assert.True(hyDraw.DeleteLibrary("Our Hydraulic"));
            Assert.False(hyDraw.isLibraryExist("Our Hydraulic"));
        }
    }

    [Fact]
    public void TopLevelAndSubsystemLibrariesAreToldApart()
    {
        using (var data = new TestData())
        using (var hyDraw = new HyDrawGenData(data.DataFolder))
        {
            // A top-level library is its own parent by name, and no child; a name not registered
            // is neither deleted nor found.
            Assert.True(hyDraw.AddLibrary("Pneumatic Generic", "PneumaticGenericData.mdb", "PSymbols", -1, 0, 0));
            int library = hyDraw.GetLibraryID("Pneumatic Generic");
            Assert.Equal(library, hyDraw.GetParentLibraryID("Pneumatic Generic"));
            Assert.False(hyDraw.IsChildLibrary("Pneumatic Generic"));
            Assert.Empty(hyDraw.GetChildLibraryNames(library));
            Assert.False(hyDraw.DeleteLibrary("Unknown"));
            Assert.Equal(0, hyDraw.IsEvalLibrary("Unknown"));
            // A library ID that is not a number makes EditLibrary return false instead of
            // throwing.
            Assert.False(hyDraw.EditLibrary("not a number", "Pneumatic"));

            // The subsystem library is kept apart from the symbol libraries.
            Assert.Equal(new[] { "Hydraulic Generic", "Pneumatic Generic" }, hyDraw.GetLibraryDetails().Rows.Cast<DataRow>().Select(r => (string)r["LibraryName"]).OrderBy(n => n));
            Assert.Equal("SubSystems", hyDraw.GetLibraryDetailsForSubsystem().Rows[0]["LibraryName"]);
            // Three rows are the two symbol libraries above plus the SubSystems library.
            Assert.Equal(3, hyDraw.GetLibraryDetailsWithSubSystem().Rows.Count);
        }
    }
}
