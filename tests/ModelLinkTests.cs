// Model–symbol links, accessories, documents, master value lists and empty cavities: models
// are stored through InsertCompData, then linked and read back.
using System;
using System.Data;
using System.Linq;
using FenroVel;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using Xunit;

public class ModelLinkTests
{
    /// <summary>
    /// Builds a text property whose Name and InternalName are the same string, so a spec can be
    /// found later by either name.
    /// </summary>
    static PropertySpec Prop(string name, string value) =>
        new PropertySpec { Name = name, InternalName = name, Value = value, Datatype = PropertySpec.EnumDataType.Text };

    /// <summary>
    /// Every model starts with ModelCode, BaseModel (the family), Manufacturer and Description, in
    /// that order, and any extra specs follow them.
    /// </summary>
    static Properties Model(string code, string manufacturer, string description, string family, params PropertySpec[] more)
    {
        var model = new Properties();
        foreach (var p in new[] { Prop("ModelCode", code), Prop("BaseModel", family), Prop("Manufacturer", manufacturer), Prop("Description", description) }.Concat(more))
            model.AddProperty(p);
        return model;
    }

    /// <summary>
    /// Fails the test at once if the insert is refused, then returns the stored row's ID by looking
    /// up the model code, so callers never get an ID for a model that was not saved.
    /// </summary>
    static int Store(ComponentData components, Properties model, int componentTypeID)
    {
        Assert.True(components.InsertCompData(model, componentTypeID, 1, EnumUnitType.Metric));
        return components.getModelCodeIDbyModelCode(model.Item("ModelCode").Value);
    }

    /// <summary>
    /// Sorts the column's values so that the asserts do not depend on the row order the library
    /// returns.
    /// </summary>
    static string[] Sorted(DataTable table, string column) => TestData.Column(table, column).OrderBy(v => v).ToArray();

    [Fact]
    public void ModelsLinkToSymbolsPerLibrary()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // The next line looks the property up as "MaxPressure", so the test expects the
            // internal name to be the display name without its space.
            components.InsertModelProperty("Number", 1, false, "Max Pressure");
            Assert.True(components.LinkPropertytoComponentType(1, components.GetPropertyIDByInternalName("MaxPressure"), 5));
            // Valves A and B share the family AV, and the third model is in family BX; all three
            // are component type 1.
            int valveA = Store(components, Model("AV-100", "Acme", "Valve A", "AV", Prop("PartNumber", "PN-A1"), Prop("MaxPressure", "315")), 1);
            int valveB = Store(components, Model("AV-200", "Acme", "Valve B", "AV", Prop("PartNumber", "PN-A2")), 1);
            int other = Store(components, Model("BX-1", "Bolt", "Other", "BX"), 1);
            // The third argument keeps links apart: Sym1 holds A and B under 1 and the BX model
            // under 2, while Sym2 holds only A under 1.
            Assert.True(components.LinkComponentToSymbol("Sym1", valveA, 1));
            Assert.True(components.LinkComponentToSymbol("Sym1", valveB, 1));
            Assert.True(components.LinkComponentToSymbol("Sym1", other, 2));
            Assert.True(components.LinkComponentToSymbol("Sym2", valveA, 1));

            // Only the two links made under 1 come back, in the order they were stored; the BX
            // model, linked under 2, is left out.
            Assert.Equal(new object[] { valveA, valveB }, components.GetLinkedModelCodeID("Sym1", 1).Cast<object>());
            Assert.Equal(new[] { "AV-100", "AV-200" }, TestData.Column(components.GetModelDataLinkedToSymbol("Sym1", 1), "ModelCode"));
            // Starting from true proves that the call writes false, since A and B both belong to
            // family AV.
            bool severalFamilies = true;
            components.GetModelDataLinkedToSymbolMultModelFamily("Sym1", 1, ref severalFamilies);
            Assert.False(severalFamilies);
            Assert.Equal(new[] { "Sym1", "Sym2" }, Sorted(components.GetSymbolName(valveA), "SymbolName"));
            // Part number PN-A2 belongs only to valve B, which is linked to Sym1 alone.
            Assert.Equal(new[] { "Sym1" }, TestData.Column(components.GetSymbolNamesFromPartNumber("PN-A2"), "SymbolName"));
            // The BX model's link, made under 2 and for another manufacturer, adds no symbol.
            Assert.Equal(new[] { "Sym1", "Sym2" }, Sorted(components.GetSymbolsLinkedToManufacturer("Acme", 1), "SymbolName"));
            // An empty model code does not filter, so both valves come back, and Imperial converts
            // the stored metric values.
            DataTable linked = components.GetLinkedCompData(1, "Acme", "", "Sym1", 1, EnumUnitType.Imperial);
            Assert.Equal(new[] { "PN-A1", "PN-A2" }, Sorted(linked, "PartNumber"));
            // 315 bar given in psi.
            Assert.Equal(new[] { "", "4569" }, Sorted(linked, "MaxPressure"));
            // A model code that no stored code starts with is looked for inside the codes.
            Assert.Equal(new[] { "AV-200" }, TestData.Column(components.GetLinkedCompData(1, "Acme", "200", "Sym1", 1, EnumUnitType.Metric), "ModelCode"));
            // The application overload takes an array of manufacturers and gives the same
            // converted column: 315 × 14.5038 ≈ 4568.7, rounded to 4569, while valve B has no
            // MaxPressure and shows "", which sorts first.
            Assert.Equal(new[] { "", "4569" }, Sorted(components.GetLinkedCompDataForApplication(1, new[] { "Acme" }, "", "Sym1", 1, EnumUnitType.Imperial), "MaxPressure"));
            // Both manufacturers are allowed, but the part number narrows the rows to valve B.
            Assert.Equal(new[] { "AV-200" }, TestData.Column(components.GetLinkedCompDataByPartNumber(1, new[] { "Acme", "Bolt" }, "PN-A2", "Sym1", 1, EnumUnitType.Metric), "ModelCode"));

            // Removes one link (valve A to Sym2 under 1); the overload on the next line removes
            // every Sym1 link under 2, which is the BX model's.
            Assert.True(components.DeleteModelCodeSymbolLink(valveA, "Sym2", 1));
            Assert.True(components.DeleteModelCodeSymbolLink("Sym1", 2));
            Assert.Equal(new[] { "Sym1" }, TestData.Column(components.GetSymbolName(valveA), "SymbolName"));
            Assert.Empty(TestData.Column(components.GetSymbolName(other), "SymbolName"));
            // The overload with only an ID removes all of valve A's links, so the read without a
            // second argument finds valve B alone.
            Assert.True(components.DeleteModelCodeSymbolLink(valveA));
            Assert.Equal(new object[] { valveB }, components.GetLinkedModelCodeID("Sym1").Cast<object>());
            // Linking the BX model into Sym1 under 1 puts families AV and BX together; the flag
            // was false from before, so true proves that it is rewritten.
            Assert.True(components.LinkComponentToSymbol("Sym1", other, 1));
            components.GetModelDataLinkedToSymbolMultModelFamily("Sym1", 1, ref severalFamilies);
            Assert.True(severalFamilies);
        }
    }

    [Fact]
    public void AccessoriesAreSavedLinkedAndCounted()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            int valve = Store(components, Model("AV-100", "Acme", "Valve A", "AV"), 1);
            var accessories = new Accessories();
            // Two accessories share the type Fitting and one has another type, for the same-type
            // query below.
            foreach (var (code, type) in new[] { ("FT-1", "Fitting"), ("FT-2", "Fitting"), ("MPA-1", "Motor Pump Adapter") })
            {
                var accessory = new Accessory { ComponentType = type };
                // Properties is enumerated as PropertySpec items, so each of the model's four
                // specs is copied into the accessory.
                foreach (PropertySpec p in Model(code, "Acme", code + " part", "ACC"))
                    accessory.ModelData.AddProperty(p);
                accessories.Add(accessory);
            }
            components.SaveAccessories(accessories, "Hydraulic", EnumUnitType.Metric);
            // Saved again under the same model code, the accessory is overwritten, not doubled.
            Assert.True(components.SaveAccessory_WCF(Model("FT-1", "Acme", "changed", "ACC").Cast<PropertySpec>().ToArray(), "Fitting", "Hydraulic", EnumUnitType.Metric));
            // This one differs only by its new code and empty description, and the save is
            // expected to be refused.
            Assert.False(components.SaveAccessory_WCF(Model("FT-9", "Acme", "", "ACC").Cast<PropertySpec>().ToArray(), "Fitting", "Hydraulic", EnumUnitType.Metric));
            // The list holds all three accessories, whatever their type.
            DataTable fittings = components.GetAcessoryList(1, 0, "", "", null, EnumUnitType.Metric, null);
            Assert.Equal(new[] { "FT-1", "FT-2", "MPA-1" }, Sorted(fittings, "ModelCode"));
            // FT-1's description reads "changed", so the second save replaced the stored row.
            Assert.Equal("changed", fittings.Select("ModelCode='FT-1'")[0]["Description"]);

            // The IDs are looked up in the order of the codes, so ids[0] is FT-1, ids[1] is FT-2
            // and ids[2] is MPA-1.
            int[] ids = new[] { "FT-1", "FT-2", "MPA-1" }.Select(components.getModelCodeIDbyModelCode).ToArray();
            Assert.True(components.InsertAccessoryLink(valve, ids[0], 2));
            // Without a quantity the link stores 1, as the read below shows.
            Assert.True(components.InsertAccessoryLink(valve, ids[1]));
            Assert.True(components.InsertAccessoryLink(valve, ids[2]));
            // A second link of the same accessory only sets its quantity.
            Assert.False(components.InsertAccessoryLink(valve, ids[0], 7));
            // The accessory ID comes first and the model second; with the arguments swapped the
            // check fails.
            Assert.True(components.IsAcceessoryLinkedToModel(ids[0], valve));
            Assert.False(components.IsAcceessoryLinkedToModel(valve, ids[0]));
            Assert.Equal(new[] { "FT-1:7", "FT-2:1", "MPA-1:1" }, components.GetLinkedAccessory(valve).Rows.Cast<DataRow>().Select(r => r["ModelCode"] + ":" + r["Qty"]).OrderBy(v => v));
            // Only the two Fitting accessories come back; MPA-1, of another type, is left out.
            Assert.Equal(new[] { "FT-1", "FT-2" }, Sorted(components.GetLinkedAccessoryofSameComponentType(valve), "ModelCode"));

            Assert.True(components.DeleteAccessoryLink(valve, ids[1]));
            Assert.Equal(new[] { "FT-1", "MPA-1" }, Sorted(components.GetLinkAccessoryData(valve), "ModelCode"));
        }
    }

    [Fact]
    public void DocumentsKeepTheirFoldersAndSortOrder()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            int valve = Store(components, Model("AV-100", "Acme", "Valve A", "AV"), 1);
            // A web root with two sub folders first, so that folder and sub folder IDs differ.
            Assert.True(components.InsertDocuments("page.html", "Data Sheet", "av", "http://example.com/docs", true));
            // The call returns the new sub folder's ID, 2, under folder 1.
            Assert.Equal(2, components.InsertDocsSubFolder("pumps", 1));
            // The sub folder and root names hold apostrophes; the path reads below show that they
            // are stored and read back unchanged.
            Assert.True(components.InsertDocuments("av100.pdf", "Data Sheet", "Bob's", @"C:\O'Neil", false));
            Assert.True(components.InsertDocuments("av100.dwg", "Drawing", "Bob's", @"C:\O'Neil", false));
            int sheet = components.GetDocumentID("av100.pdf"), drawing = components.GetDocumentID("av100.dwg");
            // The full path is the root, then the sub folder, then the file, joined by
            // backslashes.
            Assert.Equal(new[] { @"C:\O'Neil\Bob's\av100.pdf" }, components.GetDocPath(sheet));
            Assert.Equal(@"C:\O'Neil", components.GetRootPath("av100.dwg"));

            // The last argument is the sort order: 2 for the sheet and 1 for the drawing, so the
            // drawing is listed first.
            Assert.True(components.InsertDocsLink(valve, sheet, 0, 2));
            Assert.True(components.InsertDocsLink(valve, drawing, 0, 1));
            Assert.Equal(new[] { "av100.dwg", "av100.pdf" }, TestData.Column(components.GetLinkDocs(valve), "FileName"));
            // Linking the same document again moves it by its link row ID.
            int sheetLink = Convert.ToInt32(components.GetLinkDocs(valve).Select("FileName='av100.pdf'")[0]["ComponentDocFileID"]);
            Assert.False(components.InsertDocsLink(valve, sheet, sheetLink, 0));
            Assert.Equal(new[] { "av100.pdf", "av100.dwg" }, TestData.Column(components.GetLinkDocs(valve), "FileName"));
            Assert.True(components.IsDocsDescriptionUsed("Drawing"));

            Assert.True(components.DeleteDocsLink(valve, drawing));
            Assert.True(components.DeleteDocument(drawing));
            Assert.True(components.DeleteDocument(components.GetDocumentID("page.html")));
            // Once the drawing and the web page are deleted, only the root that still holds the
            // sheet remains.
            components.CleanRootFolders();
            Assert.Equal(new[] { @"C:\O'Neil" }, TestData.Column(components.GetDocumentRootFolders(), "FolderPath"));
            // A root with no documents can be added and then deleted; after that its ID lookup
            // gives 0.
            Assert.NotEqual(0, components.InsertDocsMainFolder(@"D:\Unused", false));
            Assert.True(components.DeleteDocsRootFolder(@"D:\Unused"));
            Assert.Equal(0, components.GetDocsMainFolderID(@"D:\Unused"));

            // Moving a root's sub folders merges the one that the new root already has.
            Assert.True(components.InsertDocuments("a.pdf", "Data Sheet", "a", @"C:\Old", false));
            Assert.True(components.InsertDocuments("b.pdf", "Data Sheet", "b", @"C:\Old", false));
            Assert.True(components.InsertDocuments("b.dwg", "Drawing", "b", @"C:\New", false));
            Assert.True(components.ChangeRootFolder(@"C:\Old", @"C:\New"));
            // The new root ends with one "a" and one "b", so the two "b" folders became a single
            // one.
            DataRow[] moved = components.GetDocumentSubFolders().Select("FolderID=" + components.GetDocsMainFolderID(@"C:\New"));
            Assert.Equal(new[] { "a", "b" }, moved.Select(r => (string)r["FolderName"]).OrderBy(n => n));
        }
    }

    [Fact]
    public void MasterListsRenameAndRefuseToDropUsedValues()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // Inserting the property returns its internal name.
            Assert.Equal("Voltage", components.InsertModelProperty("Text", 0, true, "Voltage"));
            Store(components, Model("AV-100", "O'Neil", "Valve A", "AV", Prop("Voltage", "24V")), 1);
            Store(components, Model("P-1", "Acme", "Pump", "PF", Prop("Voltage", "230V")), 2);

            Assert.True(components.InsertManufacturer("Zeta"));
            Assert.True(components.UpdateManufacturer("Zeta", "Zeta Ltd"));
            // "Generic" is not added by this test, so it is in the starting data; the list comes
            // back in alphabetical order without Sorted.
            Assert.Equal(new[] { "Acme", "Generic", "O'Neil", "Zeta Ltd" }, TestData.Column(components.GetManufacturers(), "Manufacturer"));
            Assert.True(components.DeleteManufacturer("Zeta Ltd"));
            // Only the pump, stored as component type 2, has this manufacturer.
            Assert.Equal(new[] { "Acme" }, TestData.Column(components.GetManufacturersbyCompType("Pump"), "Manufacturer"));

            // A category of only a space is read back as "Undefined".
            Assert.True(components.InsertCavity("X-1", " "));
            Assert.Equal("Undefined", components.GetCavityCategory("X-1"));
            // "C10-2" in category ISO exists in the starting data; after the rename the ISO list
            // holds only the new name.
            Assert.NotEqual(0, components.GetCavityID("C10-2", "ISO"));
            Assert.True(components.UpdateCavityName("C10-2", "C10-2S", "ISO"));
            Assert.Equal(new[] { "C10-2S" }, TestData.Column(components.GetCavities("ISO"), "CavityName"));
            Assert.True(components.DeleteCavity("X-1"));
            Assert.False(components.IsCavityExists("X-1"));
            // A model's cavity; DeleteCavity refuses with a box while this in-use count of it holds.
            int cartridge = Store(components, Model("CV-1", "Acme", "Cartridge", "CV", Prop("CavityName", "R1")), 1);
            Assert.Equal("R1", components.GetCustPropDataByModelCodeID(cartridge.ToString(), "CavityName"));
            // The attribute row names the table that holds the cavities and the table that links
            // them to models; the query counts the link rows that point at R1's ID.
            DataRow cavity = components.GetPropertyAttributes("CavityName").Rows[0];
            dynamic inUse = Activator.CreateInstance(typeof(ComponentData).Assembly.GetType("System.Data.OleDb.OleDbCommand"),
                "Select Count( *) From " + cavity["LinkedTableName"] + " Where " + cavity["TableName"] + "ID = ?", components.oConn);
            inUse.Parameters.AddWithValue("id", components.GetCavityID("R1", ""));
            Assert.Equal(1, Convert.ToInt32(inUse.ExecuteScalar()));

            Assert.True(components.InsertMasterPropertyValue("Voltage", "12V"));
            Assert.True(components.UpdateMasterPropertyValue("Voltage", "12V", "12 V"));
            // Renaming "none" still succeeds, and "O'Hm" is in the list afterwards, since the next
            // rename finds it and the result shows "Ohm".
            Assert.True(components.UpdateMasterPropertyValue("Voltage", "none", "O'Hm"));
            Assert.True(components.UpdateMasterPropertyValue("Voltage", "O'Hm", "Ohm"));
            // The strings are sorted character by character: "230V" comes before "24V" because '3'
            // is less than '4'.
            Assert.Equal(new[] { "12 V", "230V", "24V", "Ohm" }, components.GetPropertySelectionList("Voltage", components.GetPropertyAttributes("Voltage")));
            // Only the AV model uses "24V"; the pump's "230V" belongs to family PF.
            Assert.Equal(new[] { "24V" }, TestData.Column(components.GetMasterTableByModelFamily("AV", "Voltage"), "Voltage"));

            // "12 V" is used by no model, so it can be dropped.
            Assert.True(components.DeletePropertyValueFromMaster("Voltage", "12 V"));
            // A value a model uses stays; the box that says so throws here (no display).
            Assert.ThrowsAny<Exception>(() => components.DeletePropertyValueFromMaster("Voltage", "24V"));
            Assert.Equal(new[] { "230V", "24V", "Ohm" }, TestData.Column(components.GetModelPropertyValues("Voltage"), "Voltage"));
        }
    }

    [Fact]
    public void EmptyCavityPropertiesAreStoredOncePerProperty()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // The application number is passed by ref; before any category exists, the folder name
            // is empty.
            short pneumatic = 2;
            Assert.Equal("", components.GetEmptyCavityFolderName(ref pneumatic));
            // The first category of an application also makes its empty cavity type.
            Assert.True(components.AddEmptyCavityCategory("Flanged", pneumatic));
            Assert.Equal("Miscellaneous Symbols", components.GetEmptyCavityFolderName(ref pneumatic));
            // Category IDs are kept per application: the one added under 2 is not found under 1.
            short category = components.GetEmptyCavityCategoryID("Flanged", pneumatic);
            Assert.NotEqual(0, category);
            Assert.Equal(0, components.GetEmptyCavityCategoryID("Flanged", 1));
            // The last argument becomes the cavity's category, as the next line reads back.
            Assert.True(components.AddEmptyCavityName("R1.5", category, "EC_R15", "ISO"));
            Assert.Equal("ISO", components.GetCavityCategory("R1.5"));

            short hydraulic = 1;
            // Under application 1 the property list holds just ModelCode and Description, the two
            // values set below.
            Assert.Equal(new[] { "ModelCode", "Description" }, TestData.Column(components.GetEmptyCavityProperties(ref hydraulic), "InternalName"));
            string message = "";
            var values = new Properties();
            values.AddProperty(Prop("ModelCode", "R1.5"));
            values.AddProperty(Prop("Description", "Flange"));
            Assert.True(components.UpdateEmptyCavitiesProperties(values, "R1.5", ref message, EnumUnitType.Metric));
            values.Item("Description").Value = "Flange R1.5";
            // The second call with the changed Description must update rather than add: the read
            // below finds exactly two rows.
            Assert.True(components.UpdateEmptyCavitiesProperties(values, "R1.5", ref message, EnumUnitType.Metric));

            // No method reads the values back: read them on the library's own connection.
            dynamic read = Activator.CreateInstance(typeof(ComponentData).Assembly.GetType("System.Data.OleDb.OleDbDataAdapter"),
                "Select PropertyValue From InterfaceCavityPropertyValue Where InterfaceCavityID = " + components.GetInterfaceCavityID("R1.5") + " Order By PropertyID", components.oConn);
            var stored = new DataTable();
            read.Fill(stored);
            Assert.Equal(new[] { "R1.5", "Flange R1.5" }, TestData.Column(stored, "PropertyValue"));
        }
    }
}
