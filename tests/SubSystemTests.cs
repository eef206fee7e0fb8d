// Subsystems, their categories, properties and pick-list values, through
// SubSystemsData on a laid-out data folder, with the optional properties that ship: Pressure
// (Number, unit category Pressure: bar / psi), Flow (Number, Flow), Coated (Yes/No), Color (Text(50)).
using System;
using System.Data;
using System.IO;
using System.Linq;
using FenroVel;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using Xunit;

/// <summary>
/// Each test builds its own Fixture, so every test starts from a freshly laid-out folder with no
/// subsystems added yet.
/// </summary>
public class SubSystemTests
{
    /// <summary>
    /// The fixture owns one TestData and one SubSystemsData. Dispose closes SubSystemsData before
    /// TestData deletes the folder.
    /// </summary>
    private sealed class Fixture : IDisposable
    {
        public readonly TestData Data = new TestData();
        public readonly SubSystemsData SubSystems;

        public Fixture()
        {
            // The field initializer for Data runs before this body, so the folder is laid out and
            // the MComponent paths are set before SubSystemsData opens it.
            SubSystems = new SubSystemsData(Data.SubSystemFolder, Data.DataFolder);
        }

        /// <summary>The property set the front end gets for a new hydraulic subsystem, filled in.</summary>
        public Properties NewSubSystem(string modelCode, string manufacturer, string pressure, string coated, string color, EnumUnitType unitType)
        {
            // GetHyDrawSubSystemProperties fills typeProperties through the ref argument and
            // returns the editable set. Only the returned set is filled in here.
            var typeProperties = new Properties();
            // unitType is later passed to AddSubSystem with these values. It decides which unit
            // Pressure is read in: for example, "3000" with Imperial is stored as 206.8 bar.
            Properties properties = SubSystems.GetHyDrawSubSystemProperties("Hydraulic", ref typeProperties, unitType);
            properties.Item("ModelCode").Value = modelCode;
            properties.Item("Description").Value = modelCode + " description";
            properties.Item("Manufacturer").Value = manufacturer;
            properties.Item("Pressure").Value = pressure;
            properties.Item("Coated").Value = coated;
            properties.Item("Color").Value = color;
            return properties;
        }

        /// <summary>Subsystem rows of application 1 by model code.</summary>
        public DataRow Row(string modelCode, EnumUnitType unitType = EnumUnitType.Metric) =>
            SubSystems.GetSubSystems("", "", "", 1, unitType).Rows.Cast<DataRow>().SingleOrDefault(r => (string)r["ModelCode"] == modelCode);

        public void Dispose()
        {
            SubSystems.Dispose();
            Data.Dispose();
        }
    }

    [Fact]
    public void SubsystemsAreAddedReadUpdatedAndDeletedWithTheirDrawingFiles()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            // This overload writes only the mandatory values: drawing name (PU100, the name of its
            // drawing files below), category, model code, description, manufacturer and
            // application.
            Assert.True(ss.AddSubSystem("PU100", "Power Unit", "PU-100", "Power unit", "Generic", "Hydraulic"));
            string missing = "";
            Properties manifold = f.NewSubSystem("MA-200", "Bosch", "210", "Yes", "Blue", EnumUnitType.Metric);
            Assert.True(ss.ValidateForRequiredData(manifold, ref missing));
            // The model code check ignores case: "ma-200" is found after "MA-200" is added.
            Assert.False(ss.IsModelCodeExist("MA-200"));
            Assert.True(ss.AddSubSystem(manifold, "MA200", "Hydraulic", "Manifold", EnumUnitType.Metric));
            Assert.True(ss.IsModelCodeExist("ma-200"));

            DataTable all = ss.GetSubSystems("", "", "", 1, EnumUnitType.Metric);
            // The expected order, PU-100 then MA-200, is the order of insertion in this test.
            Assert.Equal(new[] { "PU-100", "MA-200" }, TestData.Column(all, "ModelCode"));
            Assert.Equal(new[] { "Power Unit", "Manifold" }, TestData.Column(all, "Category"));
            DataRow row = f.Row("MA-200");
            Assert.Equal("Bosch", row["Manufacturer"]);
            // Stored values keep their types: the Number property comes back as the double 210,
            // and the Yes/No value "Yes" as the boolean true.
            Assert.Equal(210d, row["Pressure"]);
            Assert.Equal(true, row["Coated"]);
            Assert.Equal("Blue", row["Color"]);
            // The first argument of GetSubSystems filters by category.
            Assert.Equal(new[] { "MA-200" }, TestData.Column(ss.GetSubSystems("Manifold", "", "", 1, EnumUnitType.Metric), "ModelCode"));
            // Both subsystems were added under Hydraulic, which the Row helper reads as
            // application 1, so application 2 has none.
            Assert.Empty(ss.GetSubSystems("", "", "", 2, EnumUnitType.Metric).Rows);
            // GetSubsystemID returns the id as text; the update and delete calls below need it
            // parsed to int.
            string id = ss.GetSubsystemID("MA-200");
            Assert.Equal("Blue", ss.GetSubSystemProperties(id).Rows[0]["Color"]);

            var typeProperties = new Properties();
            // Through the ref argument, typeProperties comes back with the subsystem's Application
            // and Category.
            Properties read = ss.GetSubSystemProperties("MA-200", EnumUnitType.Metric, ref typeProperties);
            Assert.Equal("Manifold", read.Item("Category").Value);
            Assert.Equal("Bosch", read.Item("Manufacturer").Value);
            // Properties hold every value as text: the 210 comes back as "210" and the boolean as
            // "Yes".
            Assert.Equal("210", read.Item("Pressure").Value);
            Assert.Equal("Yes", read.Item("Coated").Value);
            Assert.Equal("Hydraulic", typeProperties.Item("Application").Value);
            Assert.Equal("Manifold", typeProperties.Item("Category").Value);

            read.Item("Description").Value = "Manifold block";
            read.Item("Manufacturer").Value = "Parker";
            read.Item("Color").Value = "Red";
            // The category argument takes effect over the Category property: read still says
            // "Manifold", yet the row below shows "Power Unit".
            Assert.True(ss.UpdatesubSystem(read, int.Parse(id), "Power Unit", EnumUnitType.Metric));
            row = f.Row("MA-200");
            // Pressure and Coated were not edited, so they keep 210 and true.
            Assert.Equal(new object[] { "Manifold block", "Power Unit", "Parker", 210d, "Red", true }, new[] { row["Description"], row["Category"], row["Manufacturer"], row["Pressure"], row["Color"], row["Coated"] });

            string symbols = Path.Combine(f.Data.SubSystemFolder, "Symbols");
            // Drawing files are named after the drawing name, one each under Symbols/dwg, gif and
            // vss. PU100.dwg belongs to the other subsystem.
            string[] files = { Path.Combine(symbols, "dwg", "MA200.dwg"), Path.Combine(symbols, "gif", "MA200.gif"), Path.Combine(symbols, "vss", "MA200.vss"), Path.Combine(symbols, "dwg", "PU100.dwg") };
            foreach (string file in files)
                File.WriteAllText(file, "drawing");
            // The deletion also removes MA200's three drawing files and its optional values.
            // PU100.dwg stays, so the last expected flag is true.
            Assert.True(ss.DeleteSubSystem(int.Parse(id)));
            Assert.Equal(new[] { "PU-100" }, TestData.Column(ss.GetSubSystems("", "", "", 1, EnumUnitType.Metric), "ModelCode"));
            Assert.Empty(ss.GetModelPropertyValues("Pressure").Rows);
            Assert.Empty(ss.GetModelPropertyValues("Color").Rows);
            Assert.Equal(new[] { false, false, false, true }, files.Select(File.Exists).ToArray());
        }
    }

    [Fact]
    public void NumberValuesAreKeptInTheDatabaseUnitAndGivenInTheCallersUnit()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            // 3000 psi is stored as 206.8 bar (bar has one decimal), and read back in psi (none).
            Assert.True(ss.AddSubSystem(f.NewSubSystem("IM-1", "Bosch", "3000", "No", "Red", EnumUnitType.Imperial), "IM1", "Hydraulic", "Manifold", EnumUnitType.Imperial));
            // The third argument makes the comparison accurate to six decimals.
            Assert.Equal(206.8, (double)f.Row("IM-1")["Pressure"], 6);
            // Read back in psi, the value is 2999 rather than 3000. The rounding to one decimal of
            // bar on storage lost the difference, and psi shows no decimals.
            Assert.Equal(2999d, f.Row("IM-1", EnumUnitType.Imperial)["Pressure"]);
            Assert.Equal(2999d, ss.GetSubSystemsforCAD("", "", "", 1, EnumUnitType.Imperial).Rows[0]["Pressure"]);
            var typeProperties = new Properties();
            Properties read = ss.GetSubSystemProperties("IM-1", EnumUnitType.Imperial, ref typeProperties);
            // The Properties path gives the same converted value, as text.
            Assert.Equal("2999", read.Item("Pressure").Value);

            read.Item("Pressure").Value = "1450";
            Assert.True(ss.UpdatesubSystem(read, int.Parse(ss.GetSubsystemID("IM-1")), "Manifold", EnumUnitType.Imperial));
            // 1450 psi comes to about 99.97 bar, which one decimal rounds to 100.
            Assert.Equal(100d, f.Row("IM-1")["Pressure"]);
            Assert.Equal("psi", ss.GetPropertyUnits("Pressure", EnumUnitType.Imperial));
            Assert.Equal("bar", ss.GetPropertyUnits("Pressure", EnumUnitType.Metric));
            Assert.Equal("gpm", ss.GetPropertyUnits("Flow", EnumUnitType.Imperial));
            // Color is a Text property with no unit category, so it has no unit and gives an empty
            // string.
            Assert.Equal("", ss.GetPropertyUnits("Color", EnumUnitType.Metric));
        }
    }

    [Fact]
    public void SearchesFilterByCategoryManufacturerModelCodeAndPropertyValues()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            Assert.True(ss.AddSubSystem(f.NewSubSystem("MA-200", "Bosch", "206.8", "Yes", "Blue", EnumUnitType.Metric), "MA200", "Hydraulic", "Manifold", EnumUnitType.Metric));
            Assert.True(ss.AddSubSystem(f.NewSubSystem("PU-100", "Generic", "350", "No", "Black", EnumUnitType.Metric), "PU100", "Hydraulic", "Power Unit", EnumUnitType.Metric));
            // SearchSubSystems takes three property conditions, each a name with a lower and an
            // upper value. The helper fills only the first one and leaves the others empty.
            Func<string, string, string, string[]> search = (property, value1, value2) =>
                TestData.Column(ss.SearchSubSystems("", "", "", 1, EnumUnitType.Metric, property, value1, value2, "", "", "", "", "", ""), "ModelCode");

            // The arguments are category, manufacturer and model code. Manufacturer matching
            // ignores case ("bosch"), and "MA" matches MA-200 as part of the model code.
            Assert.Equal(new[] { "MA-200" }, TestData.Column(ss.GetSubSystemsforCAD("", "bosch", "MA", 1, EnumUnitType.Metric), "ModelCode"));
            // The filters combine: PU-100 is a Power Unit but is made by Generic, so nothing
            // matches.
            Assert.Empty(ss.GetSubSystemsforCAD("Power Unit", "Bosch", "", 1, EnumUnitType.Metric).Rows);
            // A Number condition is a range: 200 to 250 takes 206.8. With the upper value empty,
            // 300 acts as a lower bound only and takes 350.
            Assert.Equal(new[] { "MA-200" }, search("Pressure", "200", "250"));
            Assert.Equal(new[] { "PU-100" }, search("Pressure", "300", ""));
            // A Text condition matches part of the value and ignores case, so "bl" finds both Blue
            // and Black.
            Assert.Equal(new[] { "MA-200", "PU-100" }, search("Color", "bl", ""));
            Assert.Equal(new[] { "MA-200" }, search("Coated", "Yes", ""));
            Assert.Equal(new[] { "PU-100" }, search("Coated", "No", ""));
            // The CAD search takes the Yes/No value as "True", and it combines two property
            // conditions with the category filter.
            Assert.Equal(new[] { "MA-200" }, TestData.Column(ss.SearchSubSystemsForCAD("Manifold", "", "", 1, EnumUnitType.Metric, "Coated", "True", "", "Color", "Blue", "", "", "", ""), "ModelCode"));
        }
    }

    [Fact]
    public void MandatoryAndOptionalValuesAreWrittenWhereTheyBelong()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            // A Pneumatic subsystem is listed under application 2.
            Assert.True(ss.AddSubSystem("PU100", "Power Unit", "PU-100", "Power unit", "Generic", "Pneumatic"));
            string id = ss.GetSubsystemID("PU-100");
            Assert.Equal(new[] { "PU-100" }, TestData.Column(ss.GetSubSystems("", "", "", 2, EnumUnitType.Metric), "ModelCode"));

            // A manufacturer or category not yet in its master list is added to it.
            Assert.True(ss.UpdateMandatoryProperty("Manufacturer", id, "Rexroth"));
            Assert.True(ss.UpdateMandatoryProperty("Category", id, "Pump Set"));
            // A model code change is read back through the subsystem's own row, not through the
            // custom-property lookup used above.
            Assert.True(ss.UpdateMandatoryProperty("ModelCode", id, "PU-101"));
            Assert.Equal(new[] { "Pump Set", "Rexroth" }, new[] { ss.GetCustPropDataBySubSystemID(id, "Category"), ss.GetCustPropDataBySubSystemID(id, "Manufacturer") });
            Assert.Contains("Pump Set", TestData.Column(ss.GetCategory(), "Category"));
            Assert.Equal("PU-101", ss.GetSubSystemProperties(id).Rows[0]["ModelCode"]);

            // An optional value is inserted once, then updated; an empty or too long value is refused.
            Assert.True(ss.UpdateOptionalProperty("Color", id, "Green"));
            // The second call updates the existing Color value; GetModelPropertyValues below holds
            // only "Yellow".
            Assert.True(ss.UpdateOptionalProperty("Color", id, "Yellow"));
            Assert.False(ss.UpdateOptionalProperty("Color", id, ""));
            // 51 characters is one more than Color's Text(50) allows.
            Assert.False(ss.UpdateOptionalProperty("Color", id, new string('x', 51)));
            Assert.True(ss.UpdateOptionalProperty("Coated", id, "Yes"));
            Assert.Equal(new[] { "Yellow" }, TestData.Column(ss.GetModelPropertyValues("Color"), "Color"));
            Assert.Equal("Yes", ss.GetCustPropDataBySubSystemID(id, "Coated"));
            // Only the Color value is removed; Coated keeps "Yes", and a missing value reads as
            // "".
            Assert.True(ss.DeleteOptionalProperty("Color", id));
            Assert.Equal("", ss.GetCustPropDataBySubSystemID(id, "Color"));
            Assert.Equal("Yes", ss.GetCustPropDataBySubSystemID(id, "Coated"));

            string missing = "";
            // The empty Pressure, Coated and Color are optional, so they do not appear in the
            // message. The empty manufacturer and the null description do.
            Properties incomplete = f.NewSubSystem("X-1", "", "", "", "", EnumUnitType.Metric);
            incomplete.Item("Description").Value = null;
            Assert.False(ss.ValidateForRequiredData(incomplete, ref missing));
            Assert.Equal("description and Manufacturer", missing);
            incomplete.Item("ModelCode").Value = "";
            // The ref string is rebuilt on each call rather than added to: it now starts with the
            // model code and does not repeat the earlier text.
            Assert.False(ss.ValidateForRequiredData(incomplete, ref missing));
            Assert.Equal("model code, description and Manufacturer", missing);
        }
    }

    [Fact]
    public void CategoriesAreAddedRenamedAndDeleted()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            Assert.True(ss.AddSubSystem("PU100", "Power Unit", "PU-100", "Power unit", "Generic", "Hydraulic"));
            Assert.False(ss.IsCategoryExist("Valve Stack"));
            Assert.True(ss.AddCategory("Valve Stack"));
            // The category check ignores case.
            Assert.True(ss.IsCategoryExist("valve stack"));
            // UpdateCategory can take the category's id or its current name; both renames are used
            // here.
            Assert.True(ss.UpdateCategory(ss.GetCategoryID("Valve Stack"), "Stack"));
            Assert.True(ss.UpdateCategory("Stack", "Valve Stacks"));
            Assert.Equal(new[] { "Power Unit", "Valve Stacks" }, TestData.Column(ss.GetCategory(), "Category"));
            // Only Power Unit has a subsystem, so only it counts as used. The unused Valve Stacks
            // can then be deleted.
            Assert.True(ss.IsCategoryUsed("Power Unit"));
            Assert.False(ss.IsCategoryUsed("Valve Stacks"));

            Assert.True(ss.DeleteCategory(ss.GetCategoryID("Valve Stacks")));
            Assert.Equal(new[] { "Power Unit" }, TestData.Column(ss.GetCategory(), "Category"));
            Assert.False(ss.IsCategoryExist("Valve Stacks"));
        }
    }

    [Fact]
    public void PropertiesAreChangedAndOfferTheirSelectionLists()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            Assert.True(ss.IsMandatoryProperty("ModelCode"));
            Assert.False(ss.IsMandatoryProperty("Color"));
            Assert.False(ss.IsPropertyUsed("Color", 3));
            // Before this update, IsPropertyUsed("Color", 3) is false; after it, it is true, and
            // GetProperties("Electrical") lists Color after the four mandatory properties.
            Assert.True(ss.UpdateProperty("Color", "Colour", 1, 0, true, false, true));
            // Sort key 9 puts Pressure last among the Hydraulic properties listed below.
            Assert.True(ss.UpdateSortKey("Pressure", 9));
            Assert.True(ss.IsPropertyUsed("Color", 3));
            Assert.Equal("Colour", ss.GetPropertyDisplayName("Color"));
            Assert.Equal(new[] { "ModelCode", "Description", "Manufacturer", "Category", "Color" }, TestData.Column(ss.GetProperties("Electrical"), "InternalName"));
            var typeProperties = new Properties();
            Assert.Equal(new[] { "ModelCode", "Description", "Manufacturer", "Category", "Flow", "Coated", "Color", "Pressure" },
                ss.GetHyDrawSubSystemProperties("Hydraulic", ref typeProperties, EnumUnitType.Metric).Cast<PropertySpec>().Select(p => p.InternalName).ToArray());

            // Yes/No offers Yes and No; a master list offers all values, an optional value list the last five.
            Assert.Equal(new[] { "Yes", "No" }, ss.GetPropertySelectionList("Coated"));
            // Before Color has any value, GetPropertySelectionList gives null, not an empty array.
            Assert.Null(ss.GetPropertySelectionList("Color"));
            for (int id = 1; id <= 6; id++)
            {
                Assert.True(ss.UpdateOptionalProperty("Color", id.ToString(), "Colour " + id));
                // GetManufacturerID adds each new maker to the master list, so it ends with
                // Generic plus six makers: 7 values.
                ss.GetManufacturerID("Maker " + id);
            }
            // Six values were written and the list keeps the last five, so Colour 1 drops out.
            Assert.Equal(new[] { "Colour 2", "Colour 3", "Colour 4", "Colour 5", "Colour 6" }, ss.GetPropertySelectionList("Color"));
            Assert.Equal(7, ss.GetPropertySelectionList("Manufacturer").Length);
        }
    }

    [Fact]
    public void MasterValuesAreInsertedOnceRenamedAndDeleted()
    {
        using (var f = new Fixture())
        {
            var ss = f.SubSystems;
            Assert.True(ss.InsertMasterPropertyValue("Manufacturer", "Eaton"));
            // The same name in another case still returns true but adds no second row.
            Assert.True(ss.InsertMasterPropertyValue("Manufacturer", "EATON"));
            Assert.Equal(new[] { "Generic", "Eaton" }, TestData.Column(ss.GetManufacturers(), "Manufacturer"));
            Assert.True(ss.IsMasterPropertyValueExists("Manufacturer", "Manufacturer", "eaton"));

            Assert.True(ss.UpdateMasterPropertyValue("Manufacturer", "Eaton", "Eaton Hydraulics"));
            // "Unknown" is not in the list, yet the update returns true and Danfoss is added as a
            // new value.
            Assert.True(ss.UpdateMasterPropertyValue("Manufacturer", "Unknown", "Danfoss"));
            Assert.Equal(new[] { "Generic", "Eaton Hydraulics", "Danfoss" }, TestData.Column(ss.GetManufacturers(), "Manufacturer"));

            Assert.True(ss.AddSubSystem("PU100", "Power Unit", "PU-100", "Power unit", "Danfoss", "Hydraulic"));
            Assert.True(ss.IsMasterPropValueUsed("Manufacturer", "Danfoss"));
            Assert.False(ss.IsMasterPropValueUsed("Manufacturer", "Eaton Hydraulics"));
            Assert.True(ss.IsMasterPropValueUsed("Category", "Power Unit"));

            // Eaton Hydraulics has no subsystem using it, so it can be deleted; Generic and
            // Danfoss remain.
            Assert.True(ss.DeletePropertyValueFromMaster("Manufacturer", "Eaton Hydraulics"));
            Assert.False(ss.IsMasterPropertyValueExists("Manufacturer", "Manufacturer", "Eaton Hydraulics"));
            Assert.Equal(new[] { "Generic", "Danfoss" }, TestData.Column(ss.GetManufacturers(), "Manufacturer"));
        }
    }
}
