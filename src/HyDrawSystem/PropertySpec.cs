/*
 * Models properties: a PropertySpec carries one value with its type and display data, Properties
 * keeps specs in insertion order with lookup by index or by InternalName, ModelData is that list
 * for one model, and Accessory pairs a component type with its model data. The enums give several
 * names to the same few values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace HyDrawSystem
{
    /// <summary>One property of a component, connection line, port or subsystem.</summary>
    public class PropertySpec
    {
        public enum EnumDataType
        {
            Text = 1, Number = 2, Currency = 3, YesNo = 4,
            /// <summary>
            /// Aliases share their target's value, so eNumeric, Decimal and Unit all equal Number,
            /// which is 2, and compare equal to it.
            /// </summary>
            eNumber = Number, eNumeric = Number, edtNumeric = Number, Decimal = Number,
            Unit = Number, EnumUnit = Number, PDT_ENGUNIT = Number,
            eCurrency = Currency, eYesNo = YesNo, EnumBoolean = YesNo
        }

        public string Name { get; set; }
        public string InternalName { get; set; }
        public string Value { get; set; }
        public string InitalValue { get; set; }
        public EnumDataType Datatype { get; set; }
        public bool Displayable { get; set; }
        public bool Visible { get; set; }
        public int SortKey { get; set; }
        public int UnitCategory { get; set; }
        public string[] SelectionList { get; set; }
        public bool ShowList { get; set; }
        public bool ValueFromMasterList { get; set; }
        public bool IsReadonly { get; set; }

        /// <summary>The value as a Yes/No: "Yes" (also the localized word), "True" or a nonzero number.</summary>
        public bool ValueToBoolean()
        {
            string v = (Value ?? "").Trim();
            if (string.Equals(v, "Yes", StringComparison.OrdinalIgnoreCase) || string.Equals(v, new VestLocalization.ResManager().GetString("Yes"), StringComparison.OrdinalIgnoreCase))
                return true;
            if (bool.TryParse(v, out bool b))
                return b;
            // Parsed in the current culture: "0" gives false, "-1" or "0.5" gives true, and text
            // that is no number, such as "abc", gives false.
            return double.TryParse(v, out double d) && d != 0;
        }
    }

    /// <summary>An ordered, 0-based list of properties, looked up by InternalName ignoring case.</summary>
    public class Properties : IEnumerable
    {
        private readonly List<PropertySpec> items = new List<PropertySpec>();

        public void AddProperty(PropertySpec oProperty) => items.Add(oProperty);
        public int PropertyCount => items.Count;
        public PropertySpec Item(int index) => items[index];
        public PropertySpec get_Item(int index) => items[index];

        public PropertySpec Item(string internalName)
        {
            // Find returns the first match, and AddProperty accepts duplicates, so when two
            // properties share an InternalName, differing only in case or not at all, the later
            // one is never found by name.
            PropertySpec found = items.Find(p => string.Equals(p.InternalName, internalName, StringComparison.OrdinalIgnoreCase));
            // An unknown name throws instead of returning null, so callers can test PropertyExists
            // first.
            if (found == null)
                throw new ArgumentException("No property " + internalName);
            return found;
        }

        public bool PropertyExists(string internalName) => items.Exists(p => string.Equals(p.InternalName, internalName, StringComparison.OrdinalIgnoreCase));
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>The properties of one model.</summary>
    public class ModelData : Properties
    {
    }

    public class Accessory
    {
        public string ComponentType { get; set; }
        /// <summary>
        /// Starts as an empty list, so ModelData is not null unless a caller sets it to null.
        /// </summary>
        public ModelData ModelData { get; set; } = new ModelData();
    }

    public class Accessories : List<Accessory>
    {
    }
}

namespace HyDrawSystem.Utilities
{
    public enum EnumUnitType
    {
        Metric = 0, Imperial = 1,
        UNIT_METRIC = Metric, eImperial = Imperial, ENGLISH = Imperial
    }

    public static class MessageDispatcherUtilities
    {
    }
}
