// Units of measure in HyDrawData.mdb: a user category with a metric and an imperial unit
// and factors both ways, its default units, and the current unit system as HyDrawGenData,
// ComponentData and SubSystemsData set and read it.
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using FenroVel;
using HyDrawSystem.Utilities;
using Xunit;

public class UnitTests
{
    [Fact]
    public void AUserCategoryConvertsBothWaysAndTheUnitSystemSwitches()
    {
        using (var data = new TestData())
        using (var hyDraw = new HyDrawGenData(data.DataFolder))
        using (var components = new ComponentData(data.DataFolder))
        using (var subsystems = new SubSystemsData(data.SubSystemFolder, data.DataFolder))
        {
            Assert.True(hyDraw.InsertUnit("kPa", 1));
            Assert.True(hyDraw.InsertUnit("ksi", 3));
            int kiloPascal = hyDraw.GetUnitID("kPa"), kiloPsi = hyDraw.GetUnitID("ksi");
            Assert.True(hyDraw.InsertUnitCategory("Stress", "Stress", kiloPsi, kiloPascal, true));
            int stress = hyDraw.GetUnitCategoryID("Stress");
            hyDraw.LinkedUnints(kiloPascal, stress);
            hyDraw.LinkedUnints(kiloPsi, stress);
            Assert.True(hyDraw.UpdateUnitConversionFactor(kiloPascal, kiloPsi, 0.000145038));
            Assert.True(hyDraw.UpdateUnitConversionFactor(kiloPsi, kiloPascal, 6894.76));

            Assert.Equal(new[] { "kPa", "ksi" }, hyDraw.GetUnitsByCategoryID(stress).Rows.Cast<DataRow>().Select(r => (string)r["Unit"]).OrderBy(u => u));
            Assert.Equal("kPa", hyDraw.GetDefaultUnit(stress, EnumUnitType.Metric));
            Assert.Equal("ksi", hyDraw.GetDefaultUnit("Stress", EnumUnitType.Imperial));
            Assert.Equal(3, hyDraw.GetUnitPrecision(stress, ((int)EnumUnitType.Imperial).ToString()));
            double inKsi = 1000 * hyDraw.GetUnitConversionFactor(kiloPascal, kiloPsi);
            Assert.Equal(0.145038, inKsi, 6);
            Assert.Equal(1000, inKsi * hyDraw.GetUnitConversionFactor(kiloPsi, kiloPascal), 2);

            Assert.Equal(EnumUnitType.Metric, components.GetCurrentDataUnitType());
            Assert.True(hyDraw.SetCurrentUnit(EnumUnitType.Imperial));
            Assert.Equal(EnumUnitType.Imperial, components.GetCurrentDataUnitType());
            Assert.Equal(EnumUnitType.Imperial, subsystems.GetCurrentDataUnitType());
            Assert.True(subsystems.SetCurrentUnit(EnumUnitType.UNIT_METRIC));
            Assert.Equal(EnumUnitType.Metric, hyDraw.GetCurrentDataUnitType());
        }
    }

    [Fact]
    public void UnitRulesRefuseDuplicatesAndFallBack()
    {
        using (var data = new TestData())
        using (var hyDraw = new HyDrawGenData(data.DataFolder))
        {
            // Names are unique, ignoring case; a rename onto a used category name is refused.
            Assert.False(hyDraw.InsertUnit("BAR", 2));
            Assert.False(hyDraw.InsertUnitCategory("pressure", "Pressure2", 2, 1, true));
            Assert.False(hyDraw.UpdateCategoryName("Flow", "Pressure"));
            Assert.True(hyDraw.UpdateCategoryName("Flow", "Flow Rate"));
            Assert.Equal(2, hyDraw.GetUnitCategoryID("Flow Rate"));
            Assert.False(hyDraw.IsUerCategory("Pressure"));

            // A second factor for a pair replaces the first, and reads the same in another culture;
            // a pair with no factor converts by 1.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(hyDraw.UpdateUnitConversionFactor(1, 2, 14.5));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Single(hyDraw.UnitConversion().Select("FromUnitID = 1 AND ToUnitID = 2"));
            Assert.Equal(14.5, hyDraw.GetUnitConversionFactor(1, 2));
            Assert.Equal(1, hyDraw.GetUnitConversionFactor(1, 4));

            // Defaults can be moved; a category's links and the category itself can be deleted.
            Assert.True(hyDraw.SetDefaultUnit(1, 2, 3));
            Assert.Equal("MPa", hyDraw.GetDefaultUnit(1, EnumUnitType.Metric));
            Assert.True(hyDraw.UpdateUnitNameAndPrecision("MPa", "N/mm2", 3));
            Assert.Equal("N/mm2", hyDraw.GetCategoriesWithDefaultUnits(EnumUnitType.Metric).Select("UnitCategoryID = 1")[0]["Unit"]);
            // A unit is renamed to a free name, or keeps its name with a new precision, but not onto a used name.
            Assert.True(hyDraw.UpdateUnit("N/mm2", "MN/m2", 2));
            Assert.True(hyDraw.UpdateUnit("MN/m2", "MN/m2", 3));
            Assert.False(hyDraw.UpdateUnit("MN/m2", "bar", 3));
            hyDraw.DeleteLinkedUnints(5);
            Assert.Empty(hyDraw.GetUnitsByCategoryID(5).Rows);
            Assert.True(hyDraw.DeleteUnitCategory("Power"));
            Assert.False(hyDraw.isUnitCategoryExists(5));
        }
    }
}
