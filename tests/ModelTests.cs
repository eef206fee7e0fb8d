// Store component models with their property values, give a model's
// property set for a symbol, import a model from another ComponentData.mdb, search and list models.
// The database unit is metric (UnitSetting); Max Pressure is in category Pressure (bar / psi).
using System.Data;
using System.IO;
using System.Linq;
using FenroVel;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using Xunit;

/// <summary>
/// Exercises ComponentData's model storage against a fresh TestData folder per test, with every
/// ComponentData opened in a using block so its connection is disposed before the folder is
/// removed. The database keeps metric values, so each number entered or read in psi passes through
/// a bar/psi conversion, and several asserts check the rounded result.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// Empty array passed wherever a search overload takes filter, range or extra-column arrays
    /// that a test does not use.
    /// </summary>
    private static readonly string[] None = new string[0];

    // Model properties made as the front end makes them: text, number (Pressure), Yes/No and a
    // text with a master list, linked to Directional Valve after the mandatory ones.
    private static void AddProperties(ComponentData components, int componentTypeID = 1)
    {
        components.InsertModelProperty("Text", 0, false, "Seal Material");
        components.InsertModelProperty("Number", 1, false, "Max Pressure");
        components.InsertModelProperty("Yes/No", 0, false, "Has Drain");
        components.InsertModelProperty("Text", 0, true, "Spool Type");
        // Sort keys 5 to 8 put the four properties after the five mandatory ones, in this order,
        // which is the order AddModel's values must follow.
        int sortKey = 5;
        foreach (string name in new[] { "SealMaterial", "MaxPressure", "HasDrain", "SpoolType" })
            Assert.True(components.LinkPropertytoComponentType(componentTypeID, components.GetPropertyIDByInternalName(name), sortKey++));
    }

    // Values in the order of the type's property set: ModelCode, BaseModel, Manufacturer,
    // Description, PartNumber, SealMaterial, MaxPressure, HasDrain, SpoolType.
    private static bool AddModel(ComponentData components, EnumUnitType unitType, params string[] values)
    {
        // Fills the nine-property set of type 1 and application 1 by position, so values needs at
        // least one entry per property; a shorter array throws IndexOutOfRange, and extra entries
        // are ignored.
        Properties properties = components.GetPropertiesInsertSymbolByID(1, 1, unitType);
        int i = 0;
        foreach (PropertySpec property in properties)
            property.Value = values[i++];
        // unitType says which unit the values are written in, and InsertCompData converts numbers
        // to bar before storing. The result is false, with nothing stored, when a text is longer
        // than its column.
        return components.InsertCompData(properties, 1, 1, unitType);
    }

    /// <summary>
    /// Adds DV-A entered in bar and DV-B entered in psi to the model already present in the test
    /// data. The caller owns the returned ComponentData and must dispose it.
    /// </summary>
    private static ComponentData WithTwoModels(TestData data)
    {
        var components = new ComponentData(data.DataFolder);
        AddProperties(components);
        // 210 is given in the database unit, so it is stored unchanged.
        Assert.True(AddModel(components, EnumUnitType.Metric, "DV-A", "FamA", "Acme", "Valve A", "PN-A", "NBR", "210", "Yes", "Closed"));
        // 3000 psi is stored as 3000 × 0.0689476 = 206.84, kept as 206.8 bar.
        Assert.True(AddModel(components, EnumUnitType.Imperial, "DV-B", "FamB", "Beta", "Valve B", "PN-B", "FKM", "3000", "No", "Open"));
        return components;
    }

    [Fact]
    public void StoresAndUpdatesAModelInTheDatabaseUnit()
    {
        using (var data = new TestData())
        using (var components = WithTwoModels(data))
        {
            // Ids are looked up by code because the two inserts do not return them.
            int a = components.getModelCodeIDbyModelCode("DV-A"), b = components.getModelCodeIDbyModelCode("DV-B");
            Assert.Equal("210", components.GetCustPropDataByModelCodeID(a.ToString(), "MaxPressure"));
            // The conversion from DV-B's 3000 psi, with one decimal kept.
            Assert.Equal("206.8", components.GetCustPropDataByModelCodeID(b.ToString(), "MaxPressure"));
            // Yes/No and master-list text values are stored as given, with no conversion.
            Assert.Equal("No", components.GetCustPropDataByModelCodeID(b.ToString(), "HasDrain"));
            Assert.Equal("Open", components.GetCustPropDataByModelCodeID(b.ToString(), "SpoolType"));
            Assert.Equal("PN-A", components.GetCustPropDataByModelCodeID(a.ToString(), "PartNumber"));

            // The edit form shows the model in psi and saves it back in psi.
            Properties shown = components.GetModelProperties("DV-A", EnumUnitType.Imperial);
            shown.Item("MaxPressure").Value = "4000";
            shown.Item("Description").Value = "Valve A2";
            shown.Item("SpoolType").Value = "Tandem";
            shown.Item("HasDrain").Value = "No";
            // Receives UpdateComponentData's message through ref; the test only checks the
            // returned bool.
            string message = "";
            Assert.True(components.UpdateComponentData(shown, a, ref message, EnumUnitType.Imperial));
            Assert.Equal("275.8", components.GetCustPropDataByModelCodeID(a.ToString(), "MaxPressure"));
            Assert.Equal("Tandem", components.GetCustPropDataByModelCodeID(a.ToString(), "SpoolType"));
            Assert.Equal("No", components.GetCustPropDataByModelCodeID(a.ToString(), "HasDrain"));
            // Description is a mandatory column, so it is read from GetMandatoryModelData's row
            // and not through the custom property lookup.
            Assert.Equal("Valve A2", components.GetMandatoryModelData("DV-A").Rows[0]["Description"]);
            // Read and saved unchanged in psi through the service, the value stays.
            PropertySpec[] psi = components.GetModelPropertiesWCF("DV-A", EnumUnitType.Imperial);
            // 275.8 / 0.0689476 = 4000.2, shown rounded as 4000, so this read matches what was
            // typed.
            Assert.Equal("4000", psi.First(p => p.InternalName == "MaxPressure").Value);
            Assert.True(components.UpdateComponentDataWCF(psi, a, ref message, EnumUnitType.Imperial));
            // Saving that 4000 again gives 275.8, showing that a psi read-and-save round trip does
            // not drift the stored value.
            Assert.Equal("275.8", components.GetCustPropDataByModelCodeID(a.ToString(), "MaxPressure"));

            // In metric nothing is converted, so 100 goes in and comes back as 100.
            PropertySpec[] wcf = components.GetModelPropertiesWCF("DV-B", EnumUnitType.Metric);
            wcf.First(p => p.InternalName == "MaxPressure").Value = "100";
            Assert.True(components.UpdateComponentDataWCF(wcf, b, ref message, EnumUnitType.Metric));
            Assert.Equal("100", components.GetCustPropDataByModelCodeID(b.ToString(), "MaxPressure"));

            // The two UpdatePropertyValue overloads take the model id as an int, or as a string
            // followed by a further number.
            Assert.True(components.UpdatePropertyValue("SealMaterial", b, "Viton"));
            Assert.True(components.UpdatePropertyValue("HasDrain", b.ToString(), "Yes", 4));
            Assert.True(components.UpdateMandatoryProperty("Manufacturer", b.ToString(), "Gamma"));
            Assert.True(components.UpdateModelComponentType(b.ToString(), 3));
            Assert.True(components.UpdateModelApplication(b.ToString(), 2));
            Assert.Equal("Viton", components.GetCustPropDataByModelCodeID(b.ToString(), "SealMaterial"));
            Assert.Equal("Yes", components.GetCustPropDataByModelCodeID(b.ToString(), "HasDrain"));
            Assert.Equal("Gamma", components.GetMandatoryModelData("DV-B").Rows[0]["Manufacturer"]);
            Assert.Equal("Cylinder", components.GetModelComponentType(b));
            Assert.Equal("Pneumatic", components.GetModelApplicationName(b));

            // Only four properties are given; the insert still succeeds, and MaxPressure is
            // converted: 1450 psi × 0.0689476 = 99.97, read back as 100.
            var saved = new[]
            {
                new PropertySpec { InternalName = "ModelCode", Value = "DV-W" },
                new PropertySpec { InternalName = "Manufacturer", Value = "Acme" },
                new PropertySpec { InternalName = "Description", Value = "From the service" },
                new PropertySpec { InternalName = "MaxPressure", Value = "1450" },
            };
            Assert.True(components.InsertCompDataWCF(saved, 1, 1, EnumUnitType.Imperial));
            Assert.Equal("100", components.GetCustPropDataByModelCodeID(components.getModelCodeIDbyModelCode("DV-W").ToString(), "MaxPressure"));
        }
    }

    [Fact]
    public void DeletingAModelClearsItsValuesAndLinks()
    {
        using (var data = new TestData())
        using (var components = WithTwoModels(data))
        {
            int a = components.getModelCodeIDbyModelCode("DV-A"), b = components.getModelCodeIDbyModelCode("DV-B");
            // Gives DV-A one link of each kind, to a symbol, as an accessory in both argument
            // positions, and to a document, so the delete below can be checked to remove all of
            // them.
            Assert.True(components.LinkComponentToSymbol("4-3 Valve", a, 1));
            Assert.True(components.InsertAccessoryLink(a, b, 2));
            Assert.True(components.InsertAccessoryLink(1, a, 1));
            Assert.True(components.InsertDocsLink(a, 7, 0, 0));
            string message = "";

            // Besides the model row, the delete removes its symbol links, both accessory links,
            // the document link, its property values and its part number.
            Assert.True(components.DeleteCompData(a, ref message));
            Assert.False(components.IsModelCodeExists("DV-A"));
            Assert.Equal(0, components.GetLinkedModelCodeID("4-3 Valve", 1).Count);
            Assert.False(components.IsAcceessoryLinkedToModel(b, a));
            Assert.False(components.IsAcceessoryLinkedToModel(a, 1));
            Assert.False(components.IsDocumentLinkedToModel(7, a));
            // A model with no stored value reads back as an empty string, not null.
            Assert.Equal("", components.GetCustPropDataByModelCodeID(a.ToString(), "SealMaterial"));
            Assert.False(components.IsPartNumberExists("PN-A"));

            // The overload with the property set clears the values it names.
            Assert.True(components.DeleteCompData(b, components.GetModelProperties("DV-B", EnumUnitType.Metric), ref message));
            Assert.False(components.IsModelCodeExists("DV-B"));
            Assert.Equal("", components.GetCustPropDataByModelCodeID(b.ToString(), "MaxPressure"));
        }
    }

    [Fact]
    public void TextLongerThanItsColumnIsNotStoredAndAnEmptyValueRemovesOne()
    {
        using (var data = new TestData())
        using (var components = WithTwoModels(data))
        {
            // Seal Material is Text(100), Description Text(255): the box is shown and nothing is saved.
            Assert.False(AddModel(components, EnumUnitType.Metric, "DV-L", "", "Acme", "Long seal", "", new string('x', 101), "", "", ""));
            // 256 characters is one over Description's 255.
            Assert.False(AddModel(components, EnumUnitType.Metric, "DV-M", "", "Acme", new string('d', 256), "", "", "", "", ""));
            // The failed inserts leave no partial model behind.
            Assert.False(components.IsModelCodeExists("DV-L"));
            Assert.False(components.IsModelCodeExists("DV-M"));
            // Exactly 100 characters, the Seal Material column's size, is accepted and read back
            // whole.
            Assert.True(AddModel(components, EnumUnitType.Metric, "DV-N", "", "Acme", "Full seal", "", new string('x', 100), "", "", ""));
            Assert.Equal(100, components.GetCustPropDataByModelCodeID(components.getModelCodeIDbyModelCode("DV-N").ToString(), "SealMaterial").Length);

            int a = components.getModelCodeIDbyModelCode("DV-A");
            // Saving an empty value deletes the stored one instead of keeping an empty entry.
            Assert.True(components.UpdatePropertyValue("SealMaterial", a, ""));
            Assert.Equal("", components.GetCustPropDataByModelCodeID(a.ToString(), "SealMaterial"));
        }
    }

    [Fact]
    public void GivesAModelsPropertySetInTheRequestedUnits()
    {
        using (var data = new TestData())
        using (var components = WithTwoModels(data))
        {
            int b = components.getModelCodeIDbyModelCode("DV-B");
            // Both the by-code and the by-id routes must give the same values in psi.
            foreach (Properties set in new[] { components.GetModelProperties("DV-B", EnumUnitType.Imperial), components.GetModelPropertiesNew(b, 1, "DV-B", EnumUnitType.Imperial) })
            {
                // The set's display name carries the requested unit in braces.
                Assert.Equal("Max Pressure {psi}", set.Item("MaxPressure").Name);
                // The stored 206.8 bar reads as 206.8 / 0.0689476 = 2999.4, shown as 2999, not the
                // 3000 first entered, because the stored value was rounded.
                Assert.Equal("2999", set.Item("MaxPressure").Value);
                Assert.Equal("No", set.Item("HasDrain").Value);
                Assert.Equal("Open", set.Item("SpoolType").Value);
                Assert.Equal("PN-B", set.Item("PartNumber").Value);
            }
            Properties metric = components.GetModelProperties("DV-B", EnumUnitType.Metric);
            Assert.Equal("Max Pressure {bar}", metric.Item("MaxPressure").Name);
            Assert.Equal("206.8", metric.Item("MaxPressure").Value);
            // GetModelData gives the converted number as a double, not as text.
            Assert.Equal(2999.0, components.GetModelData(1, "DV-B", EnumUnitType.Imperial).Rows[0]["MaxPressure"]);

            // Placing a symbol: the set of the type, filled from the model found by code or part number.
            Assert.Equal("NBR", components.GetPropertiesInsertSymbolByID(1, 1, EnumUnitType.Metric, "DV-A").Item("SealMaterial").Value);
            // Without a model code the set of the type comes back with empty values.
            Assert.Equal("", components.GetPropertiesInsertSymbolByID(1, 1, EnumUnitType.Metric).Item("SealMaterial").Value);
            Assert.Equal("DV-B", components.GetPropertiesInsertSymbolByPartNumber("Directional Valve", 1, EnumUnitType.Metric, "PN-B").Item("ModelCode").Value);
            Assert.Equal("Closed", components.GetPropertiesInsertSymbol("Directional Valve", "Hydraulic", EnumUnitType.Metric, "DV-A").Item("SpoolType").Value);
            Assert.Equal("Yes", components.GetPropertiesInsertSymbolWCF("Directional Valve", "Hydraulic", EnumUnitType.Metric, "DV-A").First(p => p.InternalName == "HasDrain").Value);
            // Type 0 gives a set of 11 properties, where type 1 gives 9.
            Assert.Equal(11, components.GetPropertiesInsertSymbolByID(0, 1, EnumUnitType.Metric).PropertyCount);

            DataRow info = components.getModelCodeInfobyModelCode("DV-A").Rows[0];
            Assert.Equal("Directional Valve", info["ComponentType"]);
            Assert.Equal("Hydraulic", info["Application"]);

            string message = "";
            // The new design property gets the internal name DesignProperty1, which the next line
            // uses to give it a name and the Pressure category.
            components.InsertDesignProperty("Number", 1);
            Assert.True(components.UpdateDesignPropertyAttributes("DesignProperty1", "Working Pressure", true, "Number", "Pressure", "", "", 0, ref message));
            Assert.True(components.LinkDesignPropertytoComponentType(1, 1, 0));
            // The two overloads select the application by id or by name, and each labels the
            // property in the unit asked for.
            Assert.Equal("Working Pressure {psi}", components.GetComponentDesignProperties("Directional Valve", 1, EnumUnitType.Imperial).Item(0).Name);
            Assert.Equal("Working Pressure {bar}", components.GetComponentDesignProperties("Directional Valve", "Hydraulic", EnumUnitType.Metric).Item(0).Name);
        }
    }

    [Fact]
    public void ImportsAModelFromAnotherComponentDatabase()
    {
        using (var source = new TestData())
        using (var data = new TestData())
        {
            // The source database is read by file path, not through the ComponentData bound to its
            // folder.
            string sourceFile = Path.Combine(source.DataFolder, "ComponentData.mdb");
            int sourceID;
            // The source ComponentData is disposed by this using before the reader opens the file.
            using (var other = new ComponentData(source.DataFolder))
            {
                AddProperties(other);
                Assert.True(AddModel(other, EnumUnitType.Metric, "IMP-1", "FamI", "Imported Inc", "Imported", "PN-I", "Viton", "350", "No", "Open"));
                // The id in the source database, which GetModelPropertiesImport needs along with
                // the code.
                sourceID = other.getModelCodeIDbyModelCode("IMP-1");
            }
            using (var components = new ComponentData(data.DataFolder))
            using (var reader = new ComponentData(data.DataFolder))
            {
                // The target needs the same four properties linked to the type before imported
                // values can be stored.
                AddProperties(components);
                // Nine rows: the five mandatory properties and the four added ones.
                Assert.Equal(9, reader.GetComponentModelPropertiesImport(1, sourceFile).Rows.Count);
                Properties imported = reader.GetModelPropertiesImport("IMP-1", EnumUnitType.Metric, sourceID, 1, sourceFile);
                Assert.Equal("Imported Inc", imported.Item("Manufacturer").Value);
                Assert.Equal("350", imported.Item("MaxPressure").Value);

                // The model is first created from its four mandatory values; the rest need the new
                // model's id, so they are written after it exists.
                var mandatory = new Properties();
                foreach (string name in new[] { "ModelCode", "BaseModel", "Manufacturer", "Description" })
                    mandatory.AddProperty(imported.Item(name));
                Assert.True(components.InsertCompData(mandatory, 1, 1, EnumUnitType.Metric));
                string id = components.getModelCodeIDbyModelCode("IMP-1").ToString();
                foreach (string name in new[] { "PartNumber", "SealMaterial", "MaxPressure", "HasDrain", "SpoolType" })
                    Assert.True(components.UpdatePropertyValueImport(name, id, imported.Item(name).Value));
                // A second import over the same model updates the values.
                Assert.True(components.UpdatePropertyValueImport("MaxPressure", id, "360"));
                // Importing over values already present replaces them rather than failing.
                Assert.True(components.UpdatePropertyValueImport("HasDrain", id, "Yes"));

                Properties stored = components.GetModelProperties("IMP-1", EnumUnitType.Metric);
                // Values come back in the order of the set, with the updated 360 and Yes.
                Assert.Equal(new[] { "IMP-1", "FamI", "Imported Inc", "Imported", "PN-I", "Viton", "360", "Yes", "Open" }, stored.Cast<PropertySpec>().Select(p => p.Value));
            }
        }
    }

    [Fact]
    public void SearchesAndListsModels()
    {
        using (var data = new TestData())
        using (var components = WithTwoModels(data))
        {
            int a = components.getModelCodeIDbyModelCode("DV-A"), b = components.getModelCodeIDbyModelCode("DV-B");
            // Empty filters list every model of type 1 and application 1, numbers shown in psi.
            DataTable all = components.GetComponentData(1, 1, "", "", "", EnumUnitType.Imperial, true, "");
            // DV-4/3-06 is the model the test data already holds; rows are ordered by model code.
            Assert.Equal(new[] { "DV-4/3-06", "DV-A", "DV-B" }, all.Rows.Cast<DataRow>().Select(r => (string)r["ModelCode"]));
            Assert.Equal(2999.0, all.Rows[2]["MaxPressure"]);
            Assert.Equal("DV-B", components.GetComponentData(1, 1, "Beta", "", "", EnumUnitType.Metric, true, "").Rows.Cast<DataRow>().Single()["ModelCode"]);
            Assert.Equal("DV-A", components.GetComponentData(1, 1, "", "", "", EnumUnitType.Metric, true, "PN-A").Rows.Cast<DataRow>().Single()["ModelCode"]);
            Assert.Equal("DV-A", components.GetComponentData(1, 1, "", "", "FamA", EnumUnitType.Metric, true, "").Rows.Cast<DataRow>().Single()["ModelCode"]);
            Assert.Equal("DV-A", components.GetModelList(1, 1, "Acme", "DV", true, false).Rows.Cast<DataRow>().Single()["ModelCode"]);
            // The part number text PN- matches all three models.
            Assert.Equal(3, components.GetModelListWithPartNumber(1, 1, "", "", true, false, "", "PN-").Rows.Count);
            Assert.Equal(3, components.GetModelCodes(true).Rows.Count);

            bool severalFamilies = false;
            // DVA finds DV-A, so the dash is not needed in the search text.
            Assert.Equal("DV-A", components.GetSearchDataBaseModel(1, "", "DVA", None, "ModelCode", 1, EnumUnitType.Metric, None, ref severalFamilies).Rows.Cast<DataRow>().Single()["ModelCode"]);
            Assert.Equal("PN-B", components.GetSearchDataBaseModel(1, "", "PNB", None, "PartNumber", 1, EnumUnitType.Metric, None, ref severalFamilies).Rows.Cast<DataRow>().Single()["PartNumber"]);
            // searchBy is passed by ref and comes back changed to Base, with the row matched by
            // its BaseModel FamB.
            string searchBy = "ModelCode";
            Assert.Equal("FamB", components.GetSearchDataBaseModel(new[] { 1 }, new[] { "" }, "FamB", ref searchBy, 1, EnumUnitType.Metric, None, None, ref severalFamilies).Rows.Cast<DataRow>().Single()["BaseModel"]);
            Assert.Equal("Base", searchBy);
            // A range in psi finds DV-B (206.8 bar) and shows it in psi.
            DataRow inRange = components.GetSearchDataBaseModel(1, "", "DV", new[] { "MaxPressure", "2990", "3010" }, "ModelCode", 1, EnumUnitType.Imperial, None, ref severalFamilies).Rows.Cast<DataRow>().Single();
            // The 2990 to 3010 psi range includes the stored 206.8 bar, which is 2999 psi, and the
            // row shows that value in psi.
            Assert.Equal(new object[] { "DV-B", 2999.0 }, new[] { inRange["ModelCode"], inRange["MaxPressure"] });
            // A range bound that is no number is an error, not an unfiltered result.
            Assert.ThrowsAny<System.Exception>(() => components.GetSearchDataBaseModel(1, "", "DV", new[] { "MaxPressure", "high", "3010" }, "ModelCode", 1, EnumUnitType.Imperial, None, ref severalFamilies));

            // Only the models of the family that are linked to a symbol, also over several types.
            Assert.True(AddModel(components, EnumUnitType.Metric, "DV-A2", "FamA", "Acme", "Valve A2", "", "", "", "", ""));
            // Only DV-A is linked, so DV-A2, of the same family but unlinked, must not appear in
            // the next two results.
            Assert.True(components.LinkComponentToSymbol("4-3 Valve", a, 1));
            Assert.Equal("DV-A", components.GetModelsLinkedByModelFamily(1, "", "FamA", None, 1, EnumUnitType.Metric, None).Rows.Cast<DataRow>().Single()["ModelCode"]);
            // The same lookup over types 1 and 3 still gives only DV-A.
            Assert.Equal("DV-A", components.GetModelsLinkedByModelFamily(new[] { 1, 3 }, new[] { "" }, "FamA", None, 1, EnumUnitType.Metric, None).Rows.Cast<DataRow>().Single()["ModelCode"]);
            Assert.Equal("DV-B", components.GetModelsLinkedByPartNumber(1, "", "PN-B", None, 1, EnumUnitType.Metric, None).Rows.Cast<DataRow>().Single()["ModelCode"]);

            Assert.Equal(b, components.getModelCodeIDbyPartNumber("PN-B"));
            // Returns a table; the first cell of its first row is the id.
            Assert.Equal(b, components.getModelCodeIDbyBaseModel("FamB").Rows[0][0]);
            Assert.Equal("FamB", components.GetModelFamilybyModelCode("DV-B"));
            Assert.Equal("DV-B", components.GetModelCodebyModelCodeID(b));
            Assert.Equal("Directional Valve", components.GetModelCompType("DV-B"));
            Assert.Equal(1, components.GetApplicationID(b.ToString()));
            // The model code check ignores case.
            Assert.True(components.IsModelCodeExists("dv-b"));
            Assert.False(components.IsModelCodeExists("DV-X"));
            Assert.True(components.IsPartNumberExists("PN-B"));
            Assert.False(components.IsPartNumberExists("PN-X"));

            // A part number is found typed with or without its dash.
            Assert.True(AddModel(components, EnumUnitType.Metric, "DV-R", "", "Acme", "Valve R", "R-60", "", "", "", ""));
            // R-6 and R6 both match R-60, so a part number matches on a partial text with or
            // without its dash.
            foreach (string typed in new[] { "R-6", "R6" })
                Assert.Equal("DV-R", components.GetModelListWithPartNumber(1, 1, "", "", true, false, "", typed).Rows.Cast<DataRow>().Single()["ModelCode"]);

            // The orifice data gives the metric value as a double.
            DataRow orifice = components.SelectOrificeData(1, 1, EnumUnitType.Metric).Rows.Cast<DataRow>().Single(r => (string)r["ModelCode"] == "DV-B");
            Assert.Equal(206.8, orifice["MaxPressure"]);
        }
    }

    [Fact]
    public void FindsPumpMotorAdaptorsByLengthFrameSizeAndPumpMount()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // Properties for type 5; Pumpmount gets the master-list flag, and Frame Size's
            // internal name is FrameSize.
            components.InsertModelProperty("Number", 29, false, "Length");
            components.InsertModelProperty("Text", 0, false, "Frame Size");
            components.InsertModelProperty("Text", 0, true, "Pumpmount");
            int sortKey = 5;
            foreach (string name in new[] { "Length", "FrameSize", "Pumpmount" })
                components.LinkPropertytoComponentType(5, components.GetPropertyIDByInternalName(name), sortKey++);
            // MPA-0 has no length, frame size or pump mount, to check how empty values are
            // treated.
            foreach (string[] adaptor in new[] { new[] { "MPA-0", "", "", "" }, new[] { "MPA-1", "120", "90L", "SAE A" }, new[] { "MPA-2", "150", "100L", "SAE B" } })
            {
                Properties properties = components.GetPropertiesInsertSymbolByID(5, 1, EnumUnitType.Metric);
                foreach (var value in new[] { ("ModelCode", adaptor[0]), ("Manufacturer", "Acme"), ("Description", "Adaptor"), ("PartNumber", "P" + adaptor[0]), ("Length", adaptor[1]), ("FrameSize", adaptor[2]), ("Pumpmount", adaptor[3]) })
                    properties.Item(value.Item1).Value = value.Item2;
                Assert.True(components.InsertCompData(properties, 5, 1, EnumUnitType.Metric));
            }

            // Distinct pump mounts, without MPA-0's empty one.
            Assert.Equal(new[] { "SAE A", "SAE B" }, components.GetPumpMount().Rows.Cast<DataRow>().Select(r => (string)r["Pumpmount"]));
            Assert.Equal(new[] { "90L", "100L" }, components.GetMotorFrameSize().Rows.Cast<DataRow>().Select(r => (string)r["FrameSize"]));
            // Only MPA-2's 150 reaches the 130 asked for; MPA-1's 120 is below it.
            Assert.Equal("MPA-2", components.SelectPumpMotorAdaptor(130, "", "", 1).Rows.Cast<DataRow>().Single()["ModelCode"]);
            // An adaptor with no length is below any length asked for.
            Assert.Equal(new[] { "MPA-1", "MPA-2" }, TestData.Column(components.SelectPumpMotorAdaptor(100, "", "", 1), "ModelCode"));
            // With length 0, the partial texts 90 and SAE leave only MPA-1, since 90 does not
            // occur in 100L.
            Assert.Equal("MPA-1", components.SelectPumpMotorAdaptor(0, "90", "SAE", 1).Rows.Cast<DataRow>().Single()["ModelCode"]);
            // This overload names its columns with spaces, "Model Code" and "Part Number".
            Assert.Equal("MPA-2", components.SelectPumpMotorAdaptor(new[] { "Acme" }, "MPA", 0, "", "SAE B", None, None, true, 1, false).Rows.Cast<DataRow>().Single()["Model Code"]);
            Assert.Equal("PMPA-1", components.SelectPumpMotorAdaptor(new[] { "" }, "PMPA-1", 0, "", "", None, None, false, 1, false).Rows.Cast<DataRow>().Single()["Part Number"]);
        }
    }
}
