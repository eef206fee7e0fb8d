// Component types and groups, the property catalogue, which properties a type has and the
// display formats of components, through ComponentData on a laid-out data folder.
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using FenroVel;
using HyDrawSystem.Utilities;
using Xunit;

/// <summary>
/// Each test lays out its own folder with TestData and opens ComponentData on it. The IDs and names
/// the asserts rely on come from that laid-out data: Directional Valve 1, Pump 2, Cylinder 3,
/// Fitting 4, with the mandatory properties ModelCode, BaseModel, Manufacturer and Description.
/// </summary>
public class ComponentTypeTests
{
    [Fact]
    public void AGroupAndATypeAreAddedRenamedAndDeleted()
    {
        // The ComponentData using is nested inside the TestData one, so the connection is disposed
        // before the folder it reads from.
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            Assert.True(components.InsertComponentGroup("Filter", "Filter", true, false, false, false, false));
            // The insert only reports success, so the new group's ID is looked up afterwards by
            // its name.
            int group = components.GetCompGroupId("Filter");
            // The first argument, 1, is the application used throughout these tests; Pneumatic
            // Valve belongs to application 2, as a later test shows.
            Assert.Contains("Filter", TestData.Column(components.GetComponentTypeGroup(1, false, false), "GroupDisplayName"));

            // The type goes into the new group under application 1 with the code RF, which
            // GetComponentCode returns for it further down.
            Assert.True(components.InsertComponentType("Return Filter", group, "RF", true, 1, false));
            int type = components.GetCompTypeIDFromCompType("Return Filter", 1);
            Assert.Contains("Return Filter", components.GetComponentTypeList(1, false, false));
            Assert.Equal("Filter", components.GetComponentTypeGroupName("Return Filter"));
            Assert.Equal("RF", components.GetComponentCode(type));
            // The mandatory properties come with the type, in their fixed order.
            Assert.Equal(new[] { "ModelCode", "BaseModel", "Manufacturer", "Description" }, TestData.Column(components.GetComponentModelProperties(type), "InternalName"));

            // The row to change is found by its old name, the third argument, and its ID stays the
            // same, so reading the name back by the old ID gives the new name.
            Assert.True(components.UpdateComponentType("Suction Filter", group, "Return Filter", "SF", true, 1, false));
            Assert.Equal("Suction Filter", components.GetCompTypeFromCompTypeID(type));
            // The existence check takes the application ID as text and finds nothing under the old
            // name after the rename.
            Assert.False(components.IsComponentTypeExist("Return Filter", "1"));

            string message = "";
            // Deleting a type without models succeeds and reports through the ref message.
            Assert.True(components.DeleteCompType(type, ref message));
            Assert.False(components.IsComponentTypeExist("Suction Filter", "1"));
            // The type's property links go with it: the four mandatory properties added on insert
            // no longer come back for its ID.
            Assert.Empty(components.GetComponentModelProperties(type).Rows);
        }
    }

    [Fact]
    public void TypeLookUpsAndTheRuleThatAUsedTypeStays()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // Directional Valve (1) has a model; Fitting (4) is an accessory type.
            string message = "";
            // Because type 1 is in use, the delete returns false, fills message with a reason and
            // leaves the type in place.
            Assert.True(components.IsComponentTypeUsed(1));
            Assert.False(components.DeleteCompType(1, ref message));
            Assert.NotEmpty(message);
            Assert.True(components.IsComponentTypeExist("Directional Valve", "1"));

            Assert.Equal(2, components.GetApplicationIDFromComponentType("Pneumatic Valve"));
            // With several names, one that is not there, such as Unknown, is passed over and
            // Cylinder's ID, 3, comes back.
            Assert.Equal(2, components.GetCompTypeIDFromCompType(new[] { "Pump" }, 1));
            Assert.Equal(3, components.GetCompTypeIDFromCompType(new[] { "Unknown", "Cylinder" }, 1));
            // The last argument restricts the lookup to accessory groups: Fitting is in Accessory,
            // while Pump's group, also named Pump, is not one, so the accessory lookup gives an
            // empty string rather than null.
            Assert.Equal("Accessory", components.GetComponentTypeGroupName("Fitting", 1, true));
            Assert.Equal("Pump", components.GetComponentTypeGroupName("Pump", 1, false));
            Assert.Equal("", components.GetComponentTypeGroupName("Pump", 1, true));
            // The list can hold null entries, so they are filtered before comparing; the second
            // flag keeps only the accessory types and the third only Power Unit.
            Assert.Equal(new[] { "Fitting", "Motor Pump Adapter" }, components.GetComponentTypeList(1, true, false).Where(n => n != null));
            Assert.Equal(new[] { "Power Unit" }, components.GetComponentTypeList(1, false, true).Where(n => n != null));
        }
    }

    [Fact]
    public void AModelPropertyIsDefinedWithItsTablesAndDeletedWithThem()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            // Unit category 1 is Pressure (bar / psi).
            Assert.Equal("Max Pressure", components.InsertModelProperty("Number", 1, false, "Max Pressure"));
            // The internal name is the display name without spaces, so MaxPressure is used for
            // every lookup; Number makes it numeric, and category 1 gives bar as the metric unit
            // and psi as the imperial one.
            Assert.True(components.IsNumericProperty("MaxPressure"));
            Assert.Equal(1, components.GetPropertyUnitCategoryID("MaxPressure"));
            Assert.Equal("bar", components.GetPropertyUnits("MaxPressure", EnumUnitType.Metric));
            Assert.Equal("psi", components.GetPropertyUnits("MaxPressure", EnumUnitType.Imperial));
            Assert.Equal("MaxPressure", components.GetPropertyInternalName("Max Pressure"));
            // Each model property gets its own value table, named Component followed by the
            // internal name.
            Assert.True(components.CheckIfTableExists("ComponentMaxPressure"));
            // Punctuation is left out of the internal name, as spaces are.
            Assert.Equal("O'Ring Size", components.InsertModelProperty("Text", 0, false, "O'Ring Size"));
            Assert.True(components.CheckIfTableExists("ComponentORingSize"));
            // CreateModelPropTables returns the internal name it built, ORing from O'Ring, with
            // the apostrophe dropped.
            Assert.Equal("ORing", components.CreateModelPropTables("Text", false, "O'Ring"));

            Assert.Equal("Frame Size", components.InsertModelProperty("Text", 0, true, "Frame Size"));
            // A property with a master list also gets a table named by the bare internal name,
            // with an ID column and a value column.
            Assert.True(components.IsPRopertyHasMasterList("FrameSize"));
            Assert.Equal(new[] { "FrameSizeID", "FrameSize" }, components.GetTableData("FrameSize").Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            string message = "";
            // Deleting by display name removes the property row, its Component table and its
            // master-list table.
            Assert.True(components.DeleteModelProperty("Frame Size", ref message));
            Assert.False(components.IsModelPropertyExists("FrameSize"));
            Assert.False(components.CheckIfTableExists("ComponentFrameSize"));
            Assert.False(components.CheckIfTableExists("FrameSize"));
            // The name is free again.
            Assert.Equal("Frame Size", components.InsertModelProperty("Text", 0, true, "Frame Size"));
        }
    }

    [Fact]
    public void DataTypesAttributesAndDesignProperties()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            Assert.Equal("Has Drain", components.InsertModelProperty("Yes/No", 0, false, "Has Drain"));
            Assert.Equal("List Price", components.InsertModelProperty("Currency", 0, false, "List Price"));
            // With no display name given, the property gets a default one, here Property 3, whose
            // internal name Property3 is used below.
            Assert.Equal("Property 3", components.InsertModelProperty("Text", 0, false));
            // A second property with a display name that is already taken is refused with an empty
            // string instead of the name.
            Assert.Equal("", components.InsertModelProperty("Text", 0, false, "Has Drain"));
            Assert.True(components.IsYesNoProperty("HasDrain"));
            Assert.True(components.IsPropertyCurencyType("ListPrice"));
            Assert.False(components.IsNumericProperty("Property3"));
            // A Yes/No property gets a bool value column in its Component table;
            // CreateModelPropTables does the same for Has Cover.
            Assert.Equal(typeof(bool), components.GetTableData("ComponentHasDrain").Columns["HasDrain"].DataType);
            Assert.Equal("HasCover", components.CreateModelPropTables("Yes/No", false, "Has Cover"));
            Assert.Equal(typeof(bool), components.GetTableData("ComponentHasCover").Columns["HasCover"].DataType);

            // The property keeps its internal name Property3 while its display name becomes Stroke
            // and its type changes from Text to Number with the Length unit category.
            Assert.True(components.UpdateModelPropertyAttribute("Property3", "Stroke", true, "Stroke", false, "Number", "Length", false));
            Assert.Equal("Stroke", components.GetPropertyDisplayName("Property3"));
            Assert.True(components.IsNumericProperty("Property3"));
            // Length is unit category 29 in the laid-out data, as the unit migration test also
            // shows.
            Assert.Equal(29, components.GetPropertyUnitCategoryID("Property3"));

            // Unit category 2 is Flow.
            Assert.Equal("Design Property 1", components.InsertDesignProperty("Number", 2));
            // Number is data type 2 in PropertyDataType.
            Assert.Equal(2, components.GetDesignPropertyDataTypeID("DesignProperty1"));
            Assert.Equal("l/min", components.GetDesignPropertyUnits("DesignProperty1", EnumUnitType.Metric));
            string message = "";
            // The design property is linked to the Stroke model property with the operator >= and
            // the limit 10; the link is stored as Stroke's property ID.
            Assert.True(components.UpdateDesignPropertyAttributes("DesignProperty1", "Design Flow", true, "Number", "Flow", "Stroke", ">=", 10, ref message));
            Assert.Equal(components.GetPropertyIDByInternalName("Property3"), components.GetDesignPropLinkedModelPropertyID("DesignProperty1"));
            // A fractional search limit is stored under a decimal-comma culture as well.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 2.5 is written as 2,5, so a limit turned into text with the current
            // culture would not read back as 2.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(components.UpdateDesignPropertyAttributes("DesignProperty1", "Design Flow", true, "Number", "Flow", "Stroke", ">=", 2.5, ref message));
            }
            finally
            {
                // Restoring the culture in finally keeps the later asserts on the original
                // culture, even when the update throws.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(2.5, components.GetDesignPropSearchDeviation("DesignProperty1"));
            // This is the only design property, so after deleting it by display name the list is
            // empty.
            Assert.True(components.DeleteDesignProperty("Design Flow", ref message));
            Assert.Empty(components.GetDesignProperties().Rows);
        }
    }

    [Fact]
    public void APropertyIsLinkedBelowAnotherAndUnlinked()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            components.InsertModelProperty("Text", 0, false, "Seal Material");
            int seal = components.GetPropertyIDByInternalName("SealMaterial");
            // Pump (2) has ModelCode 0, BaseModel 1, Manufacturer 2, Description 3, PartNumber 4.
            Assert.True(components.InsertModelPropertyLinktoComponentType(2, seal, components.GetPropertyIDByInternalName("BaseModel")));
            Assert.Equal(new[] { "ModelCode", "BaseModel", "SealMaterial", "Manufacturer", "Description", "PartNumber" }, TestData.Column(components.GetComponentModelProperties(2), "InternalName"));
            // After the insert, Pump's six properties hold sort keys 0 to 5, so the largest is 5.
            Assert.Equal(5, components.GetMaxSortKey(2));
            Assert.True(components.IsPropertyLinkedToComponentType("Pump", seal, 1));
            Assert.Equal(new[] { "Pump" }, TestData.Column(components.GetComponentTypesLinkedToModelProperty(1, seal), "ComponentType"));
            Assert.DoesNotContain("Pump", TestData.Column(components.GetComponentTypesNotLinkedToModelProperty(1, seal), "ComponentType"));

            // Pump was the only type linked to Seal Material, so after unlinking, the property
            // counts as unused.
            Assert.True(components.DeleteModelPropertyCompTypelink(2, seal));
            Assert.False(components.IsPropertyUsed(seal));

            components.AddPropertyToAllComponentTypes(1, "Seal Material");
            // Of application 1, only Cylinder, Directional Valve and Pump get the property, not
            // the accessory types or Power Unit, and they are listed by name.
            Assert.Equal(new[] { "Cylinder", "Directional Valve", "Pump" }, TestData.Column(components.GetComponentTypesLinkedToModelProperty(1, seal), "ComponentType"));
            // On Cylinder (3) the property is added with sort key 5.
            Assert.Equal(5, components.GetModelPropertySortKey(3, seal));
        }
    }

    [Fact]
    public void DesignLinksAndTheDisplayablePropertiesOfAType()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            string message = "";
            components.InsertDesignProperty("Number", 2);
            components.InsertDesignProperty("Number", 1);
            // Only DesignProperty1 gets the true flag, and that is why it alone shows as
            // displayable for Pump below; the empty link, operator and limit 0 leave it without a
            // search link.
            components.UpdateDesignPropertyAttributes("DesignProperty1", "Design Flow", true, "Number", "Flow", "", "", 0, ref message);
            // The third argument orders the links, so DesignProperty2 with 0 comes before
            // DesignProperty1 with 2 when Pump's design properties are read.
            Assert.True(components.InsertDesignPropertyLinktoComponentType(2, 2, 0));
            Assert.True(components.InsertDesignPropertyLinktoComponentType(2, 1, 2));
            Assert.Equal(new[] { "DesignProperty2", "DesignProperty1" }, TestData.Column(components.GetComponentDesignProperties("Pump", 1), "InternalName"));
            Assert.True(components.IsDesignPropertyLinkedToComponentType("Pump", 1, 1));
            Assert.Equal(new[] { "Pump" }, TestData.Column(components.GetComponentTypesLinkedToDesignProperty(1, 1), "ComponentType"));

            // Only the displayable properties linked to the type, each once.
            Assert.Equal(new[] { "DesignProperty1" }, TestData.Column(components.GetDisplayableDesignProperties(2), "InternalName"));
            // Cylinder has no design property linked, so even the displayable DesignProperty1 does
            // not appear for it.
            Assert.Empty(components.GetDisplayableDesignProperties(3).Rows);
            components.InsertModelProperty("Number", 1, false, "Max Pressure");
            components.UpdateModelPropertyAttribute("MaxPressure", "Max Pressure", true, "MaxPressure", false, "Number", "Pressure", false);
            components.InsertModelPropertyLinktoComponentType(2, components.GetPropertyIDByInternalName("MaxPressure"), 0);
            // ModelCode is displayable in the laid-out data and linked to both types, while
            // MaxPressure was made displayable and linked to Pump only.
            Assert.Equal(new[] { "MaxPressure", "ModelCode" }, TestData.Column(components.GetDisplayableModelProperties(2), "InternalName"));
            Assert.Equal(new[] { "ModelCode" }, TestData.Column(components.GetDisplayableModelProperties(3), "InternalName"));

            Assert.True(components.DeleteDesignPropertyCompTypelink(2, 1));
            Assert.False(components.IsDesignPropertyLinkedToComponentType(2, 1));
        }
    }

    [Fact]
    public void D_ADisplayFormatIsDefinedLinkedToATypeAndDeleted()
    {
        using (var data = new TestData())
        using (var components = new ComponentData(data.DataFolder))
        {
            components.InsertModelProperty("Number", 1, false, "Max Pressure");
            int pressure = components.GetPropertyIDByInternalName("MaxPressure");
            // The format is added with a display name and an internal name, then looked up by
            // display name for its ID.
            Assert.Equal(true, components.AddDisplayProperty("Pressure Label", "PressureLabel"));
            int label = components.GetDisplayPropertyID("Pressure Label");
            // The format has two parts in PropIndex order: property 1, ModelCode, with the text "
            // / " and no unit, then MaxPressure with the prefix P= and its unit shown.
            Assert.Equal(true, components.AddDisplayPropertyInfo(label, 1, false, "", " / ", false, 1));
            Assert.Equal(true, components.AddDisplayPropertyInfo(label, pressure, false, "P=", "", true, 2));
            // The format is linked to Pump (2) with the true flag, so Pump's display properties
            // now list it next to Model Code.
            Assert.Equal(true, components.LinkDisplayPropertyToComponent(label, 2, true));

            Assert.Equal(new[] { "ModelCode", "PressureLabel" }, TestData.Column(components.GetComponentDisplayProperties("Pump", 1), "InternalName"));
            Assert.True(components.IsDisplayPropertyUsed(label));
            // GetDisplayPropertyInfoWithPropDetails takes the wanted format IDs as a table with a
            // single int column named ID.
            var ids = new DataTable();
            ids.Columns.Add("ID", typeof(int));
            ids.Rows.Add(label);
            DataTable details = components.GetDisplayPropertyInfoWithPropDetails(ids);
            Assert.Equal(new[] { "ModelCode", "MaxPressure" }, TestData.Column(details, "InternalName"));
            // TestData.Column gives the cells as text, so the property IDs are compared as
            // strings.
            Assert.Equal(new[] { "1", pressure.ToString() }, TestData.Column(details, "PropertyID"));
            // The rows of all formats are narrowed to this one with DataTable.Select and ordered
            // by PropIndex; Unit is empty for the part that hides its unit and bar, Pressure's
            // metric unit, for the other.
            Assert.Equal(new[] { "", "bar" }, components.GetDisplayProperty("0").Select("DisplayPropID = " + label, "PropIndex").Select(r => System.Convert.ToString(r["Unit"])));

            // The part to change is found by format and property, and its prefix becomes Pmax=.
            Assert.Equal(true, components.UpdateDisplayPropertyInfo(label, pressure, false, "Pmax=", "", true, 2));
            Assert.Equal(new[] { "", "Pmax=" }, TestData.Column(components.GetDisplayPropertyInfo(label), "Prefix"));
            // The second argument is the property ID, so this removes the ModelCode part.
            Assert.True(components.DeleteDisplayPropertyInfo(label, 1));
            Assert.False(components.DisplayPropertyInfoExist(label, 1));

            // Deleting the format drops its type link and its remaining parts, leaves only the
            // laid-out Model Code format, and a second delete of the same name returns false.
            Assert.True(components.DeleteDisplayProperty("Pressure Label"));
            Assert.False(components.IsDisplayPropertyUsed(label));
            Assert.Empty(components.GetDisplayPropertyInfo(label).Rows);
            Assert.Equal(new[] { "Model Code" }, TestData.Column(components.GetDisplayProperties(), "DisplayName"));
            Assert.False(components.DeleteDisplayProperty("Pressure Label"));
        }
    }
}
