// Lines (ConnectionLineData on HyDrawData.mdb): connection types and their
// physical line types, the line property catalogue, pipes, tubes and hoses with their materials,
// a line's property set for a drawing, and line display formats.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using FenroVel;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using Xunit;

public class ConnectionLineTests
{
    /// <summary>
    /// Copies a table's rows into an array so LINQ and xUnit collection assertions can work on
    /// them.
    /// </summary>
    private static DataRow[] Rows(DataTable table) => table.Rows.Cast<DataRow>().ToArray();

    /// <summary>
    /// Lists a property set by internal name, in the order the set holds them, so tests can compare
    /// order as well as content.
    /// </summary>
    private static string[] Names(Properties properties) => properties.Cast<PropertySpec>().Select(p => p.InternalName).ToArray();

    [Fact]
    public void ConnectionTypesAreAddedStyledLinkedToLineTypesAndDeleted()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            int id = lines.InsertConnectionType();
            string internalName = lines.GetConnectionTypeData(id).Rows[0]["InternalName"].ToString();
            // The new connection type's internal name is generated; with the fixture data it comes
            // out as Line6.
            Assert.Equal("Line6", internalName);
            Assert.True(lines.UpdateConnectionLine(internalName, "Return", "1", "Dashed", 0.5, "ISO_LIN_RET"));
            Assert.Equal(internalName, lines.GetConnectionInternalName("Return"));
            Assert.Contains(Rows(lines.GetConnectionLayers()), r => (string)r["Layer"] == "ISO_LIN_RET");
            DataRow imperial = Rows(lines.GetConnectionTypes(EnumUnitType.Imperial)).Single(r => (int)r["ConnectionTypeID"] == id);
            // The weight was stored as 0.5; for imperial units it comes back as 0.02, that is 0.5
            // / 25.4 ≈ 0.0197 rounded, while the APPS variant on the next line returns the stored
            // 0.5 unconverted.
            Assert.Equal(0.02, (double)imperial["LineWeight"]);
            Assert.Equal(0.5, (double)lines.GetConnectionTypesForAPPS(EnumUnitType.Imperial).Select("ConnectionTypeID = " + id)[0]["LineWeight"]);

            // Clearing the links first makes the next two inserts the only ones, so the expected
            // set is exactly Pipe and Hose, IDs 1 and 3.
            lines.DeleteFromLinkedConnectionLineWithLineType(id);
            lines.InsertIntoLinkedConnectionLineWithLineType(id, lines.GetLineTypeID("Pipe"));
            lines.InsertIntoLinkedConnectionLineWithLineType(id, lines.GetLineTypeID("Hose"));
            Assert.Equal(new[] { 1, 3 }, Rows(lines.GetLineTypesIDFromLinkedConnectionLineWithLineType(id)).Select(r => (int)r["LineTypeID"]).OrderBy(i => i));
            Assert.False((bool)lines.IsConnTypeLinkedToPhysicalConnectionType(id.ToString(), lines.GetLineTypeID("Tube")));
            // The line type list hides the drill hole (and the wire).
            using (var hyDraw = new HyDrawGenData(data.DataFolder))
                Assert.Equal(new[] { "Pipe", "Tube", "Hose" }, TestData.Column((DataTable)hyDraw.GetConnectionLineType(), "LineType"));

            // Sets every connection type's weight, including the fixture's own types and the one
            // added above.
            Assert.True(lines.UpdateLineWeightForAll(0.35));
            Assert.All(Rows(lines.GetConnectionTypes()), r => Assert.Equal(0.35, (double)r["LineWeight"]));
            Assert.True(lines.DeleteConnectionType(id));
            Assert.False(lines.isConnectionTypeExists("Return"));
        }
    }

    [Fact]
    public void LinePropertiesAreAddedLinkedToTypesAndLineTypesAndRemoved()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            Assert.True(lines.InsertProperty("BendRadius", "Bend Radius", 2, 29, false));
            int property = lines.GetPropertyIDByInternalName("BendRadius");
            Assert.True(lines.LinkPropertytoConnectionType(1, property, lines.GetMaxSortKey(1) + 1));
            Assert.Equal("BendRadius", Names(lines.GetConnectionProperties("Pressure", EnumUnitType.Metric)).Last());
            // The property was inserted with no unit text; the imperial unit "in" is resolved from
            // the numeric arguments given at 359.
            Assert.Equal("in", lines.GetPropertyUnits("BendRadius", EnumUnitType.Imperial));

            // A design property's generated name follows the design properties' own IDs.
            Assert.True(lines.InsertDesignProperty("Design Temperature", 2, 0, true));
            Assert.Equal("DesignProperty4", lines.GetDesignPropertyInternalName("Design Temperature"));

            // The property dialog relinks a property to its line types; the property set of a
            // line type read after that is ordered by sort keys the links get.
            int hose = lines.GetLineTypeID("Hose");
            int design = lines.GetDesignPropertyID("Design Temperature");
            Assert.True(lines.InsertLinkedPhysicalConnectionModelProperty(property, hose));
            Assert.True(lines.InsertLinkedPhysicalConnectionDesignProperty(design, hose));
            PropertySpec bend = lines.GetConnectionModelPropertiesForPhysicalConnectionChanged(EnumUnitType.Metric, "Hose").Item("BendRadius");
            // The two expected sort keys, 7 and 3, are those the new links get in the hose's model
            // and design property sets.
            Assert.Equal(7, bend.SortKey);
            Assert.Equal(3, lines.GetConnectionDesignPropertiesForPhysicalConnectionChanged(EnumUnitType.Metric, "Hose").Item("DesignProperty4").SortKey);
            Assert.Contains(Rows(lines.GetConnectionTypeModelPropertiesTable(hose)), r => (string)r["DisplayName"] == "Bend Radius");

            // Material, NominalSize and RatedPressure stay linked to pipes; a hose may drop Material.
            int material = lines.GetPropertyIDByInternalName("Material");
            // Material stays linked to pipes whatever this call does, as 384 checks, whereas the
            // hose link at 383 is removed.
            lines.DeleteConnectionModelPropertylink(1, material);
            lines.DeleteConnectionModelPropertylinkHose(hose, material);
            Assert.True(lines.IsModelPropertyLinkedToLineType(1, material));
            Assert.False(lines.IsModelPropertyLinkedToLineType(hose, material));

            // Links to line types are removed before the type link and the property itself, and
            // ReturnLineTypeID then finds none.
            lines.DeleteLinkedPhysicalConnectionModelProperties(property);
            Assert.Equal(0, lines.ReturnLineTypeID(property).Rows.Count);
            Assert.True(lines.DeleteConnectionPropertylink(1, property));
            Assert.True(lines.DeleteProperty("Bend Radius"));
            Assert.False(lines.isPropertyExistsByInternalName("BendRadius"));
        }
    }

    [Fact]
    public void PipesTubesAndHosesOfTwoMaterialsAreStoredFoundAndChanged()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            Assert.Equal(-1, lines.AddPipeOrTube("Pipe", "Steel", 250, "DN20", 20.9, 26.9, 3));
            Assert.Equal(-1, lines.AddPipeOrTube("Tube", "Copper", 100, "10x1", 8, 10, 1));
            Assert.True(lines.PTMaterialExists("Copper"));
            // A nominal size too long for its Text(20) column stores no line, nor sizes for another.
            Assert.Equal(0, lines.AddPipeOrTube("Tube", "Copper", 100, "10x1 beyond twenty chars", 1, 2, 0.5));
            // Checking with ID 1, the value the failed call tried, shows that the rejected insert
            // left no row behind.
            Assert.False(lines.isPipeOrTubeExists("Tube", "Copper", "10x1", 1));
            Assert.True((bool)lines.AddHoseMandatory("Hose", "350", "DN10"));
            int hose = (int)lines.GetHoseLineIDMandatory("Hose", "DN10", "350");
            Assert.True((bool)lines.AddPipeOrTubeOtherProperties(hose, "10", "ID"));

            int pipe = lines.GetPipeOrTubeID("Pipe", "Steel", "DN20", 20.9);
            // The fixture already holds the DN15 pipe with line ID 1 (see 453), so the new pipe's
            // ID is above 1.
            Assert.True(pipe > 1);
            Assert.True(lines.isPipeOrTubeExists("Tube", "Copper", "10x1", 8));
            DataRow[] pipes = Rows(lines.GetPipesOrTubes("Pipe", "", new[] { "ID", "OD", "WallThickness" }));
            Assert.Equal(new[] { "DN20", "DN15" }, pipes.Select(r => (string)r["NominalSize"]));
            Assert.Equal(26.9, (double)pipes[0]["OD"]);
            Assert.Equal("Copper", Rows(lines.GetPipeOrTubeMaterials("Tube")).Single()["Material"]);
            Assert.Equal(10.0, Rows(lines.GetHoses("Hose", new[] { "ID" })).Single()["ID"]);
            // Searching for ID 18 mm and 200 bar among steel pipes is expected to match only the
            // new DN20 pipe, with ID 20.9 and 250 bar.
            DataRow found = Rows(lines.SelectPipeOrTubeByPressureAndID("Pipe", "Steel", 18, 200, EnumUnitType.Metric)).Single();
            Assert.Equal(20.9, (double)found["ID"]);

            // The update returns -1 on success, like the add, and its new ID of 21 is read back
            // through GetValueOfOtherProperties.
            Assert.Equal(-1, lines.UpdatePipeOrTube(pipe, "Pipe", "Brass", 260, "DN20", 21, 27, 3));
            Assert.Equal(21.0, lines.GetValueOfOtherProperties("ID", pipe));
            Assert.Equal("Brass", Rows(lines.GetPipesOrTubes("Pipe", "Brass")).Single()["Material"]);
            Assert.True(lines.IsMaterialInuse("Steel"));
            // Renaming the material changes it on every line that uses it, so the copper tube now
            // reads CuNi.
            Assert.True(lines.UpdateMaterial("Copper", "CuNi"));
            Assert.Equal("CuNi", Rows(lines.GetPipesOrTubesWithoutID("Tube", "")).Single()["Material"]);
            // DeletePipeOrTube also removes a hose by its line ID, after which no hose is left.
            Assert.True(lines.DeletePipeOrTube(hose));
            Assert.Equal(0, lines.GetHosesWithoutID("Hose").Rows.Count);
        }
    }

    [Fact]
    public void PipeSearchesTakeAndGiveTheAskedUnitsAndACommaLocale()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            lines.AddPipeOrTube("Pipe", "Steel", 250, "DN20", 20.9, 26.9, 3);
            // 0.7 in and 3000 psi are 17.8 mm and 206.8 bar: only DN20, whose values come back in
            // inches and psi.
            DataRow imperial = Rows(lines.SelectPipeOrTubeByPressureAndID("Pipe", "", 0.7, 3000, EnumUnitType.Imperial)).Single();
            // The values are converted back: 20.9 mm / 25.4 ≈ 0.823 in, and 250 bar × 14.5038 ≈
            // 3626 psi.
            Assert.Equal(0.823, (double)imperial["ID"]);
            Assert.Equal(3626.0, (double)imperial["RatedPressure"]);
            // The ForApps variant is given the metric figures 17.8 and 206.8 and returns the
            // stored 20.9 mm, even though imperial units are asked for.
            Assert.Equal(20.9, (double)Rows(lines.SelectPipeOrTubeByPressureAndIDForApps("Pipe", "", 17.8, 206.8, EnumUnitType.Imperial)).Single()["ID"]);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting writes decimals with a comma, so these calls must still find the
            // rows when numbers such as 17.5 are formatted under that culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("DN20", Rows(lines.SelectPipeOrTubeByPressureAndID("Pipe", "Steel", 17.5, 0, EnumUnitType.Metric)).Single()["NominalSize"]);
                // The fixture's DN15 steel pipe is rated "400", given here as a string.
                Assert.True((bool)lines.isPipeOrTubeExistMandatory("Pipe", "Steel", "400", "DN15"));
                Assert.Equal(1, (int)lines.GetPipeOrTubeLineIDMandatory("Pipe", "Steel", "DN15", "400"));
            }
            finally
            {
                // The thread's culture is restored in finally so that later tests on the thread
                // are unaffected, even if an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    [Fact]
    public void PipesAndHosesListMoreThanFifteenPropertiesThroughDerivedTables()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            lines.AddPipeOrTube("Tube", "Copper", 100, "10x1", 8, 10, 1);
            int tube = lines.GetPipeOrTubeID("Tube", "Copper", "10x1", 8);
            lines.AddHoseMandatory("Hose", "350", "DN10");
            int hose = (int)lines.GetHoseLineIDMandatory("Hose", "DN10", "350");
            var properties = new[] { "ID", "OD", "WallThickness" }.ToList();
            // Fourteen extra properties plus ID, OD and WallThickness make 17, so the first 16 and
            // the full list test both query forms.
            for (int i = 1; i <= 14; i++)
            {
                lines.InsertProperty("Extra" + i, "Extra " + i, 2, 0, false);
                lines.AddPipeOrTubeOtherProperties(tube, i.ToString(), "Extra" + i);
                lines.AddPipeOrTubeOtherProperties(hose, (i * 2).ToString(), "Extra" + i);
                properties.Add("Extra" + i);
            }
            // 16 properties make one derived table, 17 make two joined on LineID.
            DataRow tubeRow = Rows(lines.GetPipesOrTubes("Tube", "", properties.Take(16).ToArray())).Single();
            Assert.Equal(tube, tubeRow["LineID"]);
            // Extra13 holds 13 on the tube, the loop's i; the hose's Extra14 holds 14 × 2 = 28.
            Assert.Equal(13.0, tubeRow["Extra13"]);
            DataRow hoseRow = Rows(lines.GetPipesOrTubes("Hose", "", properties.ToArray())).Single();
            Assert.Equal(28.0, hoseRow["Extra14"]);
            // The hose was never given an OD, so that column comes back as DBNull.
            Assert.Equal(DBNull.Value, hoseRow["OD"]);
        }
    }

    [Fact]
    public void ALinesPropertySetComesForItsTypeAndLineTypes()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            Properties model = lines.GetConnectionProperties("Pressure", EnumUnitType.Metric);
            // The order of this array is asserted as well, LineSize first.
            Assert.Equal(new[] { "LineSize", "RatedPressure", "NominalSize", "ID", "OD", "WallThickness", "Material" }, Names(model));
            // The WCF variant returns an array as long as the property set, and null for an
            // unknown connection type.
            Assert.Equal(model.PropertyCount, lines.GetConnectionPropertiesWCF("Tank", EnumUnitType.Metric).Length);
            Assert.Null(lines.GetConnectionPropertiesWCF("NoSuchType", EnumUnitType.Metric));
            // In the imperial set the display name carries its unit in braces, whereas the WCF
            // variant on the next line gives the bare name.
            Assert.Equal("Design Flow {gpm}", lines.GetConnectionDesignProperties("Pressure", EnumUnitType.Imperial).Item("DesignFlow").Name);
            Assert.Equal("Design Flow", lines.GetConnectionDesignPropertiesWCF("Pressure", EnumUnitType.Imperial)[0].Name);

            // External lines take the pipe's properties, internal ones the drill hole's once linked.
            Assert.Equal(6, lines.GetConnectionModelPropertiesForAppsExternal("Pressure", EnumUnitType.Metric).PropertyCount);
            // No internal properties exist until the drill hole is linked to type 1 and LineSize
            // is linked to the drill hole, after which LineSize is the only one.
            Assert.Equal(0, lines.GetConnectionModelPropertiesForAppsInternal("Pressure", EnumUnitType.Metric).PropertyCount);
            int drillHole = lines.GetLineTypeID("DrillHole");
            lines.InsertIntoLinkedConnectionLineWithLineType(1, drillHole);
            lines.LinkModelPropertyToLineType(drillHole, lines.GetPropertyIDByInternalName("LineSize"), 1);
            Assert.Equal(new[] { "LineSize" }, Names(lines.GetConnectionModelPropertiesForAppsInternal("Pressure", EnumUnitType.Metric)));
            Assert.Equal(3, lines.GetConnectionDesignPropertiesForAppsInternal("Pressure", EnumUnitType.Metric).PropertyCount);
        }
    }

    [Fact]
    public void LineDisplayFormatsAreBuiltLinkedAndRemoved()
    {
        using (var data = new TestData())
        using (var lines = new ConnectionLineData(data.DataFolder))
        {
            Assert.True((bool)lines.AddDisplayProperty("Size at pressure", "SizePressure"));
            int display = lines.GetDisplayPropertyIDByInternalName("SizePressure");
            lines.AddDisplayPropertyInfo(display, lines.GetPropertyIDByInternalName("NominalSize"), false, "", "", false, 1);
            lines.AddDisplayPropertyInfo(display, lines.GetPropertyIDByInternalName("RatedPressure"), false, " @ ", "", true, 2);
            // The third part is a design property, marked true; its display name is read back as
            // DesignDispName at 533.
            lines.AddDisplayPropertyInfo(display, lines.GetDesignPropertyIDInternalName("DesignFlow"), true, "Q=", "", true, 3);
            Assert.True((bool)lines.UpdateDisplayPropertyInfo(display, lines.GetPropertyIDByInternalName("RatedPressure"), false, " at ", " max", true, 2));

            // The format query takes a table of display property IDs in a PropertyID column rather
            // than a single ID.
            var ids = new DataTable();
            ids.Columns.Add("PropertyID", typeof(int));
            ids.Rows.Add(display);
            DataRow[] format = Rows(lines.GetDisplayPropertyInfoWithPropDetails(ids));
            Assert.Equal(new[] { "NominalSize", "RatedPressure" }, format.Take(2).Select(r => (string)r["InternalName"]));
            // The second part's PropertyID is that of RatedPressure, 2, rather than the display
            // property's own ID.
            Assert.Equal(2, format[1]["PropertyID"]);
            Assert.Equal("Design Flow", format[2]["DesignDispName"]);
            Assert.Equal("psi", Rows(lines.GetDisplayProperty("Imperial")).Single(r => (string)r["Prefix"] == " at ")["unit"]);

            lines.LinktConnectionTypeToDisplayProperty(display, 1, true);
            lines.LinkDisplayPropertyToLineType(1, display, true);
            Assert.Contains(Rows(lines.GetConnectionLinkedDisplayPropertiesExternal(1)), r => (int)r["PropertyID"] == display);
            Assert.Contains(Rows(lines.GetConnectionLinkedDisplayProperties(1)), r => (string)r["InternalName"] == "SizePressure");

            // The type and line type links are removed before the display property is deleted; its
            // info rows then go as well, and the ID lookup by name gives 0.
            lines.DeleteDisplayPropertyConnectionTypelink(1, display);
            lines.DeleteLinkedPhysicalConnectionDisplayProperties(display);
            Assert.True(lines.DeleteDisplayProperty("Size at pressure"));
            Assert.Equal(0, lines.GetDisplayPropertyInfo(display).Rows.Count);
            Assert.Equal(0, lines.GetDisplayPropertyID("Size at pressure"));
        }
    }
}
