// Port types, sizes and cavities, port properties and the display formats of ports,
// through ExternalPortData on a laid-out ComponentData.mdb.
using System;
using System.Data;
using System.IO;
using System.Linq;
using FenroVel;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using Mono.Data.Sqlite;
using Xunit;

public class PortTests
{
    /// <summary>A port's properties as a drawing holds them; <paramref name="more"/> gives further name, value pairs.</summary>
    private static PropertySpec[] Port(string type, string size, string description, string pressure, string pressureFlow, string returnFlow, string cavity, params string[] more)
    {
        // Builds a flat list of name and value pairs and appends the extra pairs; with an odd
        // count, the final item is dropped by the halving below.
        var pairs = new[] { "PortType", type, "PortSize", size, "Description", description, "RatedPressure", pressure,
            "PressureLineMaxFlow", pressureFlow, "ReturnLineMaxFlow", returnFlow, "CavityName", cavity }.Concat(more).ToArray();
        // Each pair becomes one PropertySpec whose internal and display names are both the pair's
        // name.
        return Enumerable.Range(0, pairs.Length / 2).Select(i => new PropertySpec { InternalName = pairs[2 * i], Name = pairs[2 * i], Value = pairs[2 * i + 1] }).ToArray();
    }

    private static ModelData Model(PropertySpec[] properties)
    {
        // Wraps the properties in a model, the form the desktop save and update calls take.
        var model = new ModelData();
        foreach (PropertySpec p in properties)
            model.AddProperty(p);
        return model;
    }

    /// <summary>
    /// Single throws unless exactly one row matches the type and size.
    /// </summary>
    private static DataRow Size(ExternalPortData ports, string type, string size) => ports.GetPortDataFromPortSizeNType(type, size).Rows.Cast<DataRow>().Single();

    [Fact]
    public void APortSavedFromADrawingReadsBackFromTheCatalogue()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            // Saved in metric: the extra pairs set WithOring from "Yes" to true, NominalID to 12.5
            // and Mounting to Flange; WithThroughBoltHoles, never given, reads false.
            Assert.True(ports.SavePortDataToLibrary(Model(Port("NPT", "1/2-14", "NPT 1/2", "350.5", "40", "60", "C-10", "WithOring", "Yes", "NominalID", "12.5", "Mounting", "Flange")), EnumUnitType.Metric));

            Assert.Contains("NPT", ports.GetPortType().Rows.Cast<DataRow>().Select(r => (string)r["PortType"]));
            DataRow row = ports.GetPortSizeData("NPT").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "1/2-14", "NPT 1/2", 350.5, 40.0, 60.0, 12.5, "Flange", true, false, "C-10" },
                new[] { "PortSize", "Description", "RatedPressure", "PressureLineMaxFlow", "ReturnLineMaxFlow", "NominalID", "Mounting", "WithOring", "WithThroughBoltHoles", "CavityName" }.Select(c => row[c]));
            // A cavity's ID is looked up by name and type and maps back to the same name.
            Assert.Equal("C-10", ports.GetCavityByID(ports.GetCavityID("C-10", "NPT")));
            // The port ID is returned as a string.
            Assert.Equal(row["PortSizeID"].ToString(), ports.GetPortIDFromSizeNType("1/2-14", "NPT"));
            Assert.Equal("NPT", ports.GetPortTypeFromSize("1/2-14"));

            // Saved (and saved again unchanged) in imperial: stored in bar and l/min; both sizes read back in the asked unit, which the filters compare in.
            Assert.True(ports.SavePortDataToLibrary(Model(Port("NPT", "3/4-14", "NPT 3/4", "4000", "8", "20", "C-20")), EnumUnitType.Imperial));
            // Reads the NPT sizes in unit u, sorted by size text ("1/2-14" before "3/4-14"), as
            // three numbers per size; p and f are the pressure and flow filters.
            Func<EnumUnitType, string, string, object[]> read = (u, p, f) => ports.GetPortSizeData(true, "NPT", p, f, u).Rows.Cast<DataRow>().OrderBy(r => r["PortSize"]).SelectMany(r => new[] { r["RatedPressure"], r["PressureLineMaxFlow"], r["ReturnLineMaxFlow"] }).ToArray();
            // In imperial, 350.5 bar reads as 5084 psi, and 40 and 60 l/min read as 10.57 and
            // 15.85 gpm. Both sizes clear 3900 psi and a flow of 7.9.
            Assert.Equal(new object[] { 5084.0, 10.57, 15.85, 4000.0, 8.0, 20.0 }, read(EnumUnitType.Imperial, "3900", "7.9"));
            Assert.Equal(new object[] { 350.5, 40.0, 60.0, 275.8, 30.3, 75.7 }, read(EnumUnitType.Metric, "", ""));
            // Saving the same imperial values again leaves the stored metric numbers as they were.
            Assert.True(ports.UpdatePortDataWCF(Port("NPT", "3/4-14", "NPT 3/4", "4000", "8", "20", "C-20"), EnumUnitType.Imperial));
            Assert.Equal(new object[] { 350.5, 40.0, 60.0, 275.8, 30.3, 75.7 }, read(EnumUnitType.Metric, "", ""));
        }
    }

    [Fact]
    public void UpdatesFindTheSizeAndChangeItsValuesAndCavity()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            // Desktop form: found by size and type, falling back to the size alone.
            Assert.True(ports.UpdatePortData(Model(Port("BSPP", "G1/4", "changed", "250", "21", "31", "G1/4-B")), EnumUnitType.Metric));
            // Mounting and WithOring were not in the update, so they keep the values they already
            // had.
            DataRow row = Size(ports, "BSPP", "G1/4");
            Assert.Equal(new object[] { "changed", 250.0, 21.0, 31.0, "G1/4-B", "Threaded", false }, new[] { "Description", "RatedPressure", "PressureLineMaxFlow", "ReturnLineMaxFlow", "CavityName", "Mounting", "WithOring" }.Select(c => row[c]));
            // No SAE size G1/4 exists, so the size-only fallback finds the BSPP row and moves it
            // to SAE; the empty cavity leaves G1/4-B in place.
            Assert.True(ports.UpdatePortData(Model(Port("SAE", "G1/4", "moved", "1", "2", "3", "")), EnumUnitType.Metric));
            Assert.Equal("G1/4-B", Size(ports, "SAE", "G1/4")["CavityName"]);
            Assert.False(ports.isPortExists("G1/4", "BSPP"));

            // Service form: found by size and type only.
            Assert.True(ports.SavePortDataToLibraryWCF(Port("SAE", "SAE-8", "sae 8", "420", "70", "90", ""), EnumUnitType.Metric));
            Assert.True(ports.UpdatePortDataWCF(Port("SAE", "SAE-8", "sae 8b", "410", "70", "90", "SAE-8C"), EnumUnitType.Metric));
            Assert.Equal(new object[] { "sae 8b", 410.0, "SAE-8C" }, new[] { "Description", "RatedPressure", "CavityName" }.Select(c => Size(ports, "SAE", "SAE-8")[c]));
            // No BSPP size SAE-8 exists and this form does not fall back to size alone, so the SAE
            // row is untouched.
            ports.UpdatePortDataWCF(Port("BSPP", "SAE-8", "x", "1", "1", "1", ""), EnumUnitType.Metric);
            Assert.Equal("sae 8b", Size(ports, "SAE", "SAE-8")["Description"]);

            Assert.True(ports.DeletePortSize(Convert.ToInt32(ports.GetPortIDFromSizeNType("SAE-8", "SAE"))));
            // The one-argument check looks for the size under any type.
            Assert.False(ports.isPortExists("SAE-8"));
        }
    }

    [Fact]
    public void InsertRulesAndSizeFilters()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            Assert.True(ports.InsertPortType("ORFS"));
            // Port type names are unique without regard to case.
            Assert.False(ports.InsertPortType("orfs"));
            // Insertcavity returns false for this name under BSPP in the file as supplied.
            Assert.False(ports.Insertcavity("G1/4", "BSPP"));
            // A blank cavity name gives ID 0.
            Assert.Equal(0, ports.GetCavityID("  ", "BSPP"));

            // A size already under its type is kept as it is; a number that does not parse saves nothing.
            Assert.True(ports.InsertPortData("G1/4", "again", "BSPP", "1", "1", "1", "Threaded", "1", false, false, EnumUnitType.Metric, "G1/4"));
            Assert.Equal("BSPP 1/4", Size(ports, "BSPP", "G1/4")["Description"]);
            // "high" does not parse as a pressure, so the call fails and no row is written.
            Assert.False(ports.InsertPortData("G3/8", "bad", "BSPP", "high", "1", "1", "Threaded", "1", false, false, EnumUnitType.Metric, "G3/8"));
            Assert.False(ports.isPortExists("G3/8"));
            Assert.True(ports.InsertPortData("G1/2", "BSPP 1/2", "BSPP", "250", "60", "10", "Threaded", "", false, true, EnumUnitType.Metric, "G1/2"));
            // An empty NominalID is stored as 0.
            Assert.Equal(0.0, Size(ports, "BSPP", "G1/2")["NominalID"]);

            // Pressure at least the given value, then flow on the pressure or the return line.
            Func<DataTable, string> sizes = t => string.Join(",", t.Rows.Cast<DataRow>().Select(r => r["PortSize"]).OrderBy(s => s));
            Assert.Equal("G1/2,G1/4", sizes(ports.GetPortSizeData(true, "BSPP", "", "", EnumUnitType.Metric)));
            // Only G1/4 is rated at 300 or more; G1/2 was saved with 250.
            Assert.Equal("G1/4", sizes(ports.GetPortSizeData(true, "BSPP", "300", "", EnumUnitType.Metric)));
            // True selects pressure-line flow: G1/2 has 60, which reaches 50, while G1/4 falls
            // short.
            Assert.Equal("G1/2", sizes(ports.GetPortSizeData(true, "BSPP", "200", "50", EnumUnitType.Metric)));
            // False selects return-line flow: G1/2's 10 is below 20, so only G1/4 passes.
            Assert.Equal("G1/4", sizes(ports.GetPortSizeData(false, "BSPP", "200", "20", EnumUnitType.Metric)));
            Assert.Equal("", sizes(ports.GetPortSizeData(true, "BSPP", "500", "", EnumUnitType.Metric)));
            // An empty type matches every type, and "G1/" is matched as a prefix of both sizes.
            Assert.Equal("G1/2,G1/4", sizes(ports.GetPortSizeData("", "G1/")));

            // Skip(1) drops the PortType pair, and a save without a type fails.
            Assert.False(ports.SavePortDataToLibraryWCF(Port("", "Z", "", "", "", "", "").Skip(1).ToArray(), EnumUnitType.Metric));
        }
    }

    [Fact]
    public void TheConstructorWidensANarrowPortTypeColumn()
    {
        using (var data = new TestData())
        {
            using (var sqlite = new SqliteConnection("Data Source=" + Path.Combine(data.DataFolder, "ComponentData.mdb")))
            {
                sqlite.Open();
                // Rebuilds PortType with a 10-character column and a CHECK on the length, keeping
                // the existing rows.
                new SqliteCommand("CREATE TABLE Narrow (PortTypeID INTEGER PRIMARY KEY AUTOINCREMENT, PortType VARCHAR(10) COLLATE NOCASE CHECK(length(PortType) <= 10)); " +
                    "INSERT INTO Narrow SELECT * FROM PortType; DROP TABLE PortType; ALTER TABLE Narrow RENAME TO PortType", sqlite).ExecuteNonQuery();
            }
            using (var ports = new ExternalPortData(data.DataFolder))
            {
                // The name has 23 characters, so the insert succeeds only if opening the catalogue
                // widened the column.
                Assert.True(ports.InsertPortType("SAE J518 Code 61 flange"));
                Assert.Equal(new[] { "BSPP", "SAE", "SAE J518 Code 61 flange" }, ports.GetPortType().Rows.Cast<DataRow>().Select(r => (string)r["PortType"]));
                // Looking up a type by its ID string "1" returns the first type.
                Assert.Equal("BSPP", ports.GetPortType("1"));
            }
        }
    }

    [Fact]
    public void NewPortPropertiesComeWithThePlacedPortInTheRequestedUnits()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            // Arguments 2, 29 and true come back as datatype Number, unit category 29 and
            // displayable; design property Torque gets unit category 1.
            Assert.True(ports.InsertPortProperty("Thread Depth", 2, 29, true));
            Assert.True(ports.InsertPortDesignProperty("Torque", 2, 1, true));
            string model = ports.GetPropertyInternalName("Thread Depth"), design = ports.GetDesignPropertyInternalName("Torque");
            // The new port property is numbered 12 and the design property 1, after the properties
            // already present in the file.
            Assert.Equal(new[] { "PortProperty12", "DesignProperty1" }, new[] { model, design });

            // The collection is keyed by internal name.
            PropertySpec placed = ports.GetPortPropertiesInsertSymbol(EnumUnitType.Imperial).Item(model);
            Assert.Equal(new object[] { "Thread Depth", 29, PropertySpec.EnumDataType.Number, true, "" }, new object[] { placed.Name, placed.UnitCategory, placed.Datatype, placed.Displayable, placed.Value });
            // The service form returns all twelve port properties as an array.
            Assert.Equal(12, ports.GetPortPropertiesInsertSymbolWCF(EnumUnitType.Metric).Length);
            // Unit category 29 shows as in or mm; category 1 is appended to the design property's
            // name as {psi} or {bar}, but not in the service form.
            Assert.Equal("in", ports.GetPropertyUnits(model, EnumUnitType.Imperial));
            Assert.Equal("mm", ports.GetPropertyUnits(model, EnumUnitType.Metric));
            Assert.Equal("Torque {psi}", ports.GetPortDesignProperties(EnumUnitType.Imperial).Item(design).Name);
            Assert.Equal("Torque {bar}", ports.GetPortDesignProperties(EnumUnitType.Metric).Item(design).Name);
            Assert.Equal(1, ports.GetPortDesignPropertiesInsertSymbol(EnumUnitType.Metric).Item(design).UnitCategory);
            Assert.Equal("Torque", ports.GetPortDesignProperties_WCF(EnumUnitType.Metric).Single().Name);
            // WithOring defaults to "No".
            Assert.Equal("No", ports.GetPortProperties(EnumUnitType.Metric).Item("WithOring").Value);
        }
    }

    [Fact]
    public void PortPropertiesAreUniqueRenamedSortedAndDeleted()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            // "port size" clashes with the existing Port Size, since case is ignored.
            Assert.False(ports.InsertPortProperty("port size", 1, 0, false));
            Assert.True(ports.InsertPortDesignProperty("Torque", 2, 1, true));
            Assert.False(ports.InsertPortDesignProperty("Torque", 2, 1, true));
            Assert.Single(ports.GetDesignProperties().Rows);
            // The overloads without arguments add a numbered default name; Torque already used
            // design number 1, so the next is 2.
            Assert.Equal("Port Property 12", ports.InsertPortProperty());
            Assert.Equal("Design Property 2", ports.InsertPortDesignProperty());

            Assert.True(ports.UpdatePortProperty("PortProperty12", "Price", 3, 0, true));
            // Datatype 3 makes PortProperty12 a currency property.
            Assert.True(ports.IsPropertyCurencyType("PortProperty12"));
            Assert.False(ports.IsPortPropManadatory("Price"));
            Assert.True(ports.IsPortPropManadatory("Port Size"));
            Assert.True(ports.UpdatePropertyDisplayName("PortProperty12", "List Price"));
            // An empty display name is refused.
            Assert.False(ports.UpdatePropertyDisplayName("PortProperty12", ""));
            // A sort key of -1 puts the property first in the listing.
            Assert.True(ports.UpdatePortPropertySortKey("PortProperty12", -1));
            Assert.Equal("List Price", ports.GetProperties().Rows[0]["DisplayName"]);
            Assert.True(ports.UpdateDesignPropertyDisplayName("DesignProperty2", "Seal"));
            Assert.True(ports.UpdatePortDesignPropertySortKey("DesignProperty2", -1));
            Assert.Equal("Seal", ports.GetDesignProperties().Rows[0]["DisplayName"]);
            // Only displayable model properties are listed, in sort-key order.
            Assert.Equal(new[] { "List Price", "Port Size" }, ports.GetDisplayableModelProperties().Rows.Cast<DataRow>().Select(r => (string)r["DisplayName"]));

            // Properties are deleted by display name; afterwards the internal name no longer
            // resolves.
            Assert.True(ports.DeletePortProperty("List Price"));
            Assert.True(ports.DeletePortDesignProperty("Seal"));
            Assert.False(ports.isPortPropertyExistsByInternalName("PortProperty12"));
            Assert.False(ports.isPortDesignPropertyExists("Seal"));
        }
    }

    [Fact]
    public void D_APortDisplayFormatIsBuiltReadAndRemoved()
    {
        using (var data = new TestData())
        using (var ports = new ExternalPortData(data.DataFolder))
        {
            Assert.True(ports.InsertPortDesignProperty("Torque", 2, 1, true));
            // Returns an object, hence the comparison with true.
            Assert.Equal(true, ports.AddDisplayProperty("Flow Label", "FlowLabel"));
            int format = ports.GetDisplayPropertyIDByInternalName("FlowLabel");
            Assert.Equal(format, ports.GetDisplayPropertyID("Flow Label"));
            // Adds property 5 at index 1 and design property 1 at index 2; the update below
            // replaces index 1 with property 6 and the prefix and suffix "R=" and "!".
            Assert.Equal(true, ports.AddDisplayPropertyInfo(format, 5, false, "Q=", "", true, 1));
            Assert.Equal(true, ports.AddDisplayPropertyInfo(format, 1, true, "T=", "", true, 2));
            Assert.Equal(true, ports.UpdateDisplayPropertyInfo(format, 6, false, "R=", "!", true, 1));
            Assert.True(ports.DisplayPropertyInfoExist(format, 2));

            DataRow first = ports.GetPortDisplayPropertyWithUnitCategory().Rows.Cast<DataRow>().Single(r => (int)r["DisplayPropID"] == format && (int)r["PropIndex"] == 1);
            // Property 6 is ReturnLineMaxFlow, with unit category 2.
            Assert.Equal(new object[] { "Flow Label", 6, "R=", "!", "ReturnLineMaxFlow", 2 }, new[] { "DisplayName", "PropertyID", "Prefix", "Suffix", "PropertyInternalName", "UnitCategory" }.Select(c => first[c]));
            // With "1" passed, the flow's unit reads gpm.
            Assert.Equal("gpm", ports.GetDisplayProperty("1").Rows.Cast<DataRow>().Single(r => (int)r["DisplayPropID"] == format && (int)r["PropIndex"] == 1)["Unit"]);
            // A one-column table listing the format IDs to expand with their property details.
            DataTable ids = new DataTable();
            ids.Columns.Add("ID", typeof(int));
            ids.Rows.Add(format);
            // The design entry at index 2 resolves to the design property Torque.
            Assert.Equal("Torque", ports.GetDisplayPropertyInfoWithPropDetails(ids).Rows.Cast<DataRow>().Single(r => (bool)r["isDesignProperty"])["DesignDispName"]);

            // Renames the format, found by its internal name.
            Assert.Equal(true, ports.UpdateDisplayProperty("Return Flow", "FlowLabel"));
            Assert.True(ports.DeleteDisplayPropertyInfo(format, 2));
            Assert.Single(ports.GetDisplayPropertyInfo(format).Rows);
            // Deleting the format by its new name also removes its remaining entry; afterwards its
            // internal name gives ID 0, and a second delete returns false.
            Assert.True(ports.DeleteDisplayProperty("Return Flow"));
            Assert.Empty(ports.GetDisplayPropertyInfo(format).Rows);
            Assert.Equal(0, ports.GetDisplayPropertyIDByInternalName("FlowLabel"));
            Assert.False(ports.DeleteDisplayProperty("Return Flow"));
        }
    }
}
