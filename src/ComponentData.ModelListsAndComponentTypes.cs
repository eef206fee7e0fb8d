/*
 * Builds SQL text for component models, component types and manufacturers, runs each statement
 * through FillUsingAdapterAndReturnDataTable and returns the resulting DataTable. The two
 * GetAllModelProperties builders take property metadata from GetProperties and turn a slice of
 * CheckedProperties into a select list plus a chain of bracketed left joins onto a filtered
 * Components table. Several lookups run a first query and, when it finds nothing or the search
 * text holds special characters, rebuild only the search clauses with a different flag and run
 * again. Text values are concatenated in after doubling their single quotes, and ID lists pass
 * through ToIdList first. The shared MComponent.UseSQLLibrary switch decides whether literals get
 * the N prefix.
 */
using System.Collections.Generic;

namespace FenroVel
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using Microsoft.VisualBasic.CompilerServices;
    using FenvoRa;

    #region " Public Sites "  // Comonent Data Base

    public partial class ComponentData : IDisposable
    {
        #region " Common Methods for all components "

        /// <summary>
        /// Returns ModelCodeID plus one column for each entry of CheckedProperties from StartIndex
        /// up to EndIndex - 1, for the components whose type is in CompTypeIdstr. The query is
        /// built from four pieces joined at the end. QueryString is the select list. QueryString2
        /// is the From keyword with the opening brackets. QuertString3 is the base components
        /// subquery. SubQueryString2 holds the join clauses. Every property that is not ModelCode,
        /// Description or BaseModel adds one "(" up front, and its join clause ends with one ")",
        /// so the brackets balance.
        /// </summary>
        public DataTable GetAllModelProperties(List<string> CheckedProperties, int StartIndex, int EndIndex, string CompTypeIdstr, string Manufacture = "", string ModelCode = "", string ModelFamily = "", string PartNumber = "")
        {
            // Each ID is parsed as an integer and written back, so the IN list holds only numbers;
            // a non-numeric entry throws before any SQL is built.
            CompTypeIdstr = ToIdList(CompTypeIdstr);
            string QueryString = "Select finaltable.ModelCodeID,";
            string QueryString2 = " From ";
            string QuertString3 = "";
            // Starts as " on " so that a single-table join on the first property can append its
            // condition straight after it; a first property from the base table resets it to
            // empty.
            string SubQueryString2 = " on ";
            string DynamicPropQueryString;
            // Metadata rows are matched to a property by their InternalName column, and the other
            // values are read from them by position.
            var DynamicProps = GetProperties();
            string LastPart;

            // First we will build the sections which will always be there then the 
            // colomn select section then the brackets 
            for (int i = StartIndex; i <= EndIndex - 1; i++)
            {
                string Prop;

                // The opening brackets are counted once, on the first pass, over the whole slice.
                // For example, [ModelCode, X, Y] with StartIndex 0 and EndIndex 3 gives " From (("
                // because X and Y each need a join.
                if (i == StartIndex)
                {
                    for (int j = StartIndex; j <= EndIndex - 1; j++)
                    {
                        if ((!(CheckedProperties[j].ToString() == "ModelCode" | CheckedProperties[j].ToString() == "Description" | CheckedProperties[j].ToString() == "BaseModel"))) // These variables will be one table so no extra bracket is required
                            QueryString2 += "(";
                    }
                }
                // The base-column test below uppercases the name and looks it up in a comma-joined
                // string, so it is a substring test and ignores case; such properties are read
                // straight from finaltable and need no join.
                Prop = CheckedProperties[i];

                // Building the Select section to get the properties which are related to the Component table
                if ("MODELCODE,DESCRIPTION,BASEMODEL".Contains(Prop.ToUpper()))
                {
                    // When a base column comes first, no join precedes the components table. The
                    // From section is rebuilt with the brackets, the components subquery goes into
                    // QuertString3, and SubQueryString2 is emptied so that its leading " on " is
                    // dropped.
                    if (i == StartIndex)
                    {
                        QueryString = QueryString + "finaltable." + Prop;

                        // Building the From section which is at the start of the query
                        QueryString2 = " From ";

                        for (int j = StartIndex; j <= EndIndex - 1; j++)
                        {
                            if ((!(CheckedProperties[j].ToString() == "ModelCode" | CheckedProperties[j].ToString() == "Description" | CheckedProperties[j].ToString() == "BaseModel"))) // These variables will be one table so no extra bracket is required
                                QueryString2 += "(";
                        }
                        // The components table is restricted to the requested types and aliased
                        // finaltable, which every join condition and the order by clause refer to.
                        QuertString3 = QuertString3 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable ";

                        // Building the Sub Queries section which are between the Brackets
                        SubQueryString2 = "";
                    }
                    else
                        QueryString = QueryString + ",finaltable." + Prop;
                }
                else
                {
                    // Filters the metadata table with a DataTable filter expression that puts the
                    // property name between single quotes.
                    var Row = DynamicProps.Select("InternalName='" + Prop + "'");
                    // An unknown property adds no column and no join; the else branch still
                    // appends ")" so that the bracket opened for it in the first pass is closed.
                    if (Row.Length > 0)
                    {
                        // Position 8 gives the ID column name and position 1 the value column
                        // name. Later steps also use position 11 (the target value table),
                        // position 13 (the table linked by ModelCodeId) and position 14 (which
                        // join style to use).
                        string DynamicPropIDColumnName = Row[0].ItemArray[8].ToString(); // Column Name for the IDs like ColourID
                        string DynamicPropColumnName = Row[0].ItemArray[1].ToString(); // Column Name for the Values in the target table
                        // The value column name is used as an alias in the generated SQL, so
                        // PortSize is written as Port_Size there.
                        if (DynamicPropColumnName == "PortSize")
                            DynamicPropColumnName = "Port_Size";
                        // The join style is decided by position 14: the text "-1", or a value
                        // Conversions.ToBoolean reads as true, selects the two-table derived join;
                        // anything else joins the linked table directly. The single | evaluates
                        // both tests.
                        string DynamicPropTableName;

                        // Building the Select section to the special properties which require joins to other tables to get the value
                        if (Row[0].ItemArray[14].ToString() == "-1" | Conversions.ToBoolean(Row[0].ItemArray[14].ToString()))  // Join 2 Tables
                        {
                            // In the two-table case the value table comes from position 11, and
                            // the table that carries ModelCodeId comes from position 13.
                            DynamicPropTableName = Row[0].ItemArray[11].ToString(); // Target Value Table Name
                            if (i == StartIndex)
                            {
                                // The derived table is aliased "table" plus the loop index, so
                                // with i = 2 the column reads table2.Name, where Name is the value
                                // column name; the index keeps aliases unique within the query.
                                QueryString = QueryString + "table" + i.ToString() + "." + DynamicPropColumnName;
                                // When the first property is dynamic, the components subquery is
                                // written into QueryString2 after the brackets, followed by the
                                // derived table. That table selects the ID column from the value
                                // table under the value column name, together with the linked
                                // table's ModelCodeId.
                                QueryString2 = QueryString2 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable " + "left join(" + "select " + DynamicPropTableName + "." + DynamicPropIDColumnName + " As " + DynamicPropColumnName + "," + Row[0].ItemArray[13].ToString() + ".ModelCodeId from " + DynamicPropTableName + " left join " + Row[0].ItemArray[13].ToString();
                                // The value table and linked table are matched on the ID column
                                // name with "Id" appended; for an ID column named C the condition
                                // is ValueTable.CId = LinkTable.CId.
                                QueryString2 = QueryString2 + " on " + DynamicPropTableName + "." + DynamicPropIDColumnName + "Id = " + Row[0].ItemArray[13].ToString() + "." + DynamicPropIDColumnName + "Id) As table" + i.ToString();
                                // The on clause that ties the first derived table to finaltable
                                // goes into QuertString3, which is placed after QueryString2, so
                                // it follows that join directly in the final text.
                                QuertString3 = QuertString3 + " on table" + i.ToString() + ".ModelCodeID =finaltable.ModelCodeID)";
                                // Later joins start their own text here, without the leading " on
                                // ".
                                SubQueryString2 = "";
                            }
                            else
                            {
                                // Properties after the first append a complete left join with its
                                // own On condition and closing ")" to SubQueryString2, each using
                                // its own tableN alias.
                                QueryString = QueryString + ",table" + i.ToString() + "." + DynamicPropColumnName;
                                SubQueryString2 = SubQueryString2 + "left join (" + "select " + DynamicPropTableName + "." + DynamicPropIDColumnName + " As " + DynamicPropColumnName + "," + Row[0].ItemArray[13].ToString() + ".ModelCodeId from " + DynamicPropTableName + " left join " + Row[0].ItemArray[13].ToString();
                                SubQueryString2 = SubQueryString2 + " on " + DynamicPropTableName + "." + DynamicPropIDColumnName + "Id = " + Row[0].ItemArray[13].ToString() + "." + DynamicPropIDColumnName + "Id) As table" + i.ToString();
                                SubQueryString2 = SubQueryString2 + " On table" + i.ToString() + ".ModelCodeID = finaltable.ModelCodeID)";
                            }
                        }
                        else // Join a single Table
                        {
                            // The single-table style joins the position 13 table directly on
                            // ModelCodeID and selects its ID column; that table's name is the
                            // qualifier in the select list.
                            DynamicPropTableName = Row[0].ItemArray[13].ToString();
                            if (i == StartIndex)
                            {
                                QueryString = QueryString + DynamicPropTableName + "." + DynamicPropIDColumnName;
                                // The left join keyword is written here, and its condition comes
                                // from SubQueryString2, which still begins with " on " at this
                                // point.
                                QueryString2 = QueryString2 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable " + "left join " + DynamicPropTableName;
                                // Because SubQueryString2 still holds " on ", this produces " on
                                // T.ModelCodeID =finaltable.ModelCodeID)" for a linked table T,
                                // and the ")" closes one opening bracket.
                                SubQueryString2 = SubQueryString2 + DynamicPropTableName + ".ModelCodeID =finaltable.ModelCodeID)";
                            }
                            else
                            {
                                // Later single-table properties add their column to the select
                                // list with a comma and append their own left join with an On
                                // condition and closing ")".
                                QueryString = QueryString + "," + DynamicPropTableName + "." + DynamicPropIDColumnName;
                                SubQueryString2 = SubQueryString2 + " left Join " + DynamicPropTableName + " On " + DynamicPropTableName + ".ModelCodeID =finaltable.ModelCodeID)";
                            }
                        }
                    }
                    else // if invalid property name is selected
                        SubQueryString2 += ")";
                }
            }
            // Collects the search conditions; each one ends with " And " so that the last can be
            // cut off in one place.
            DynamicPropQueryString = null;
            // Only the exact value "All" skips the manufacturer filter. The default empty string
            // still adds the join, with the pattern Like '%'.
            if (Manufacture != "All")
            {
                // " From " is six characters long, so the extra "(" lands right after it and
                // matches the ")" that ends the manufacturer join below.
                QueryString2 = QueryString2.Insert(6, "(");
                SubQueryString2 += " left join manufacturer on manufacturer.manufacturerid = finaltable.manufacturerId) ";
                // The manufacturer matches as a prefix: "Ab" becomes Like 'Ab%'. Quotes inside the
                // value are doubled so that they stay inside the literal.
                DynamicPropQueryString = DynamicPropQueryString + " Manufacturer.Manufacturer Like '" + Manufacture?.Replace("'", "''") + "%' And ";
            }
            if (!string.IsNullOrEmpty(ModelCode))
            {
                // The helper is also given the conditions gathered so far, and its returned text
                // is appended to them.
                DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXML(ModelCode, "ModelCode", DynamicPropQueryString, true, false);
            }
            if (!string.IsNullOrEmpty(ModelFamily))
            {
                DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXML(ModelFamily, "BaseModel", DynamicPropQueryString, true, false);
            }
            if (!string.IsNullOrEmpty(PartNumber))
            {
                // Part number search needs its own join, so it opens another bracket after " From
                // " and closes it at the end of the appended left join.
                QueryString2 = QueryString2.Insert(6, "(");
                SubQueryString2 += " left join ComponentPartNumber on ComponentPartNumber.ModelCodeId = finaltable.ModelCodeId)";
                // The part number matches as a prefix, with the same quote doubling used for the
                // manufacturer.
                DynamicPropQueryString = DynamicPropQueryString + "ComponentPartNumber.PartNumber Like '" + PartNumber.Replace("'", "''") + "%' And ";
            }
            if (!string.IsNullOrEmpty(DynamicPropQueryString))
            {
                // Drops the trailing And. For example, a manufacturer-only string of length L
                // starts and ends with a space, so after Trim its length is L - 2, and keeping L -
                // 5 characters removes the last three, "And".
                DynamicPropQueryString = " Where " + DynamicPropQueryString.Trim().Substring(0, DynamicPropQueryString.Length - 5);
            }
            // Build the final Query
            LastPart = QueryString + QueryString2 + QuertString3 + SubQueryString2 + DynamicPropQueryString + " order by finaltable.ModelCode";
            // The pieces go together in a fixed order: select list, From and brackets, base table,
            // join clauses, where clause, then ordering by model code.
            return FillUsingAdapterAndReturnDataTable(LastPart, "Components");
        }

        /// <summary>
        /// Builds the same joined query as GetAllModelProperties, but with a culture-invariant
        /// base-column test and AddSearchByInQueryForXMLNew for the search clauses. If the first
        /// run returns null or no rows, only the where clause is rebuilt, with the third argument
        /// of the search helper set to false, and the query is run again. The joins and brackets
        /// from the first build are reused, because the manufacturer and part number joins are
        /// already part of QueryString2 and SubQueryString2.
        /// </summary>
        public DataTable GetAllModelPropertiesNew(List<string> CheckedProperties, int StartIndex, int EndIndex, string CompTypeIdstr, string Manufacture = "", string ModelCode = "", string ModelFamily = "", string PartNumber = "")
        {
            // A non-numeric ID throws here, before any query runs.
            CompTypeIdstr = ToIdList(CompTypeIdstr);
            string QueryString = "Select finaltable.ModelCodeID,";
            string QueryString2 = " From ";
            string QuertString3 = "";
            string SubQueryString2 = " on ";
            string DynamicPropQueryString;
            var DynamicProps = GetProperties();
            string LastPart;

            // The loop matches GetAllModelProperties: one bracket for each joined property, and
            // one select column and one join clause for each index in the slice.
            for (int i = StartIndex; i <= EndIndex - 1; i++)
            {
                string Prop;

                if (i == StartIndex)
                {
                    for (int j = StartIndex; j <= EndIndex - 1; j++)
                    {
                        if ((!(CheckedProperties[j].ToString() == "ModelCode" | CheckedProperties[j].ToString() == "Description" | CheckedProperties[j].ToString() == "BaseModel"))) // These variables will be one table so no extra bracket is required
                            QueryString2 += "(";
                    }
                }
                // The base-column test below lowercases the name with ToLowerInvariant, so the
                // match does not depend on the current culture's casing rules.
                Prop = CheckedProperties[i];

                // Building the Select section to get the properties which are related to the Component table
                if ("modelcode,description,basemodel".Contains(Prop.ToLowerInvariant()))
                {
                    if (i == StartIndex)
                    {
                        QueryString = QueryString + "finaltable." + Prop;

                        // Building the From section which is at the start of the query
                        QueryString2 = " From ";

                        for (int j = StartIndex; j <= EndIndex - 1; j++)
                        {
                            if ((!(CheckedProperties[j].ToString() == "ModelCode" | CheckedProperties[j].ToString() == "Description" | CheckedProperties[j].ToString() == "BaseModel"))) // These variables will be one table so no extra bracket is required
                                QueryString2 += "(";
                        }
                        QuertString3 = QuertString3 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable ";

                        // Building the Sub Queries section which are between the Brackets
                        SubQueryString2 = "";
                    }
                    else
                        QueryString = QueryString + ",finaltable." + Prop;
                }
                else
                {
                    var Row = DynamicProps.Select("InternalName='" + Prop + "'");
                    if (Row.Length > 0)
                    {
                        string DynamicPropIDColumnName = Row[0].ItemArray[8].ToString(); // Column Name for the IDs like ColourID
                        string DynamicPropColumnName = Row[0].ItemArray[1].ToString(); // Column Name for the Values in the target table
                        if (DynamicPropColumnName == "PortSize")
                            DynamicPropColumnName = "Port_Size";
                        string DynamicPropTableName;

                        // Building the Select section to the special properties which require joins to other tables to get the value
                        if (Row[0].ItemArray[14].ToString() == "-1" | Conversions.ToBoolean(Row[0].ItemArray[14].ToString()))  // Join 2 Tables
                        {
                            // As in the other builder, position 11 names the value table and
                            // position 13 the table joined through ModelCodeId.
                            DynamicPropTableName = Row[0].ItemArray[11].ToString();

                            // Target Value Table Name

                            if (i == StartIndex)
                            {
                                // With i = 4 the select column is table4 plus the value column
                                // name.
                                QueryString = QueryString + "table" + i.ToString() + "." + DynamicPropColumnName;
                                QueryString2 = QueryString2 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable " + "left join(" + "select " + DynamicPropTableName + "." + DynamicPropIDColumnName + " As " + DynamicPropColumnName + "," + Row[0].ItemArray[13].ToString() + ".ModelCodeId from " + DynamicPropTableName + " left join " + Row[0].ItemArray[13].ToString();
                                QueryString2 = QueryString2 + " on " + DynamicPropTableName + "." + DynamicPropIDColumnName + "Id = " + Row[0].ItemArray[13].ToString() + "." + DynamicPropIDColumnName + "Id) As table" + i.ToString();
                                QuertString3 = QuertString3 + " on table" + i.ToString() + ".ModelCodeID =finaltable.ModelCodeID)";
                                SubQueryString2 = "";
                            }
                            else
                            {
                                QueryString = QueryString + ",table" + i.ToString() + "." + DynamicPropColumnName;
                                SubQueryString2 = SubQueryString2 + "left join (" + "select " + DynamicPropTableName + "." + DynamicPropIDColumnName + " As " + DynamicPropColumnName + "," + Row[0].ItemArray[13].ToString() + ".ModelCodeId from " + DynamicPropTableName + " left join " + Row[0].ItemArray[13].ToString();
                                SubQueryString2 = SubQueryString2 + " on " + DynamicPropTableName + "." + DynamicPropIDColumnName + "Id = " + Row[0].ItemArray[13].ToString() + "." + DynamicPropIDColumnName + "Id) As table" + i.ToString();
                                SubQueryString2 = SubQueryString2 + " On table" + i.ToString() + ".ModelCodeID = finaltable.ModelCodeID)";
                            }
                        }
                        else // Join a single Table
                        {
                            DynamicPropTableName = Row[0].ItemArray[13].ToString();
                            if (i == StartIndex)
                            {
                                QueryString = QueryString + DynamicPropTableName + "." + DynamicPropIDColumnName;
                                QueryString2 = QueryString2 + "(select * from components where components.componenttypeid in (" + CompTypeIdstr + ")) as finaltable " + "left join " + DynamicPropTableName;
                                SubQueryString2 = SubQueryString2 + DynamicPropTableName + ".ModelCodeID =finaltable.ModelCodeID)";
                            }
                            else
                            {
                                QueryString = QueryString + "," + DynamicPropTableName + "." + DynamicPropIDColumnName;
                                SubQueryString2 = SubQueryString2 + " left Join " + DynamicPropTableName + " On " + DynamicPropTableName + ".ModelCodeID =finaltable.ModelCodeID)";
                            }
                        }
                    }
                    else // if invalid property name is selected
                        SubQueryString2 += ")";
                }
            }
            // The first pass builds the conditions with the third helper argument set to true.
            DynamicPropQueryString = null;
            if (Manufacture != "All")
            {
                // Adds the bracket for the manufacturer join right after the six characters of "
                // From ".
                QueryString2 = QueryString2.Insert(6, "(");
                SubQueryString2 += " left join manufacturer on manufacturer.manufacturerid = finaltable.manufacturerId) ";
                DynamicPropQueryString = DynamicPropQueryString + " Manufacturer.Manufacturer Like '" + Manufacture?.Replace("'", "''") + "%' And ";
            }
            if (!string.IsNullOrEmpty(ModelCode))
            {
                DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXMLNew(ModelCode, "ModelCode", DynamicPropQueryString, true, false);
            }
            if (!string.IsNullOrEmpty(ModelFamily))
            {
                DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXMLNew(ModelFamily, "BaseModel", DynamicPropQueryString, true, false);
            }
            if (!string.IsNullOrEmpty(PartNumber))
            {
                QueryString2 = QueryString2.Insert(6, "(");
                SubQueryString2 += " left join ComponentPartNumber on ComponentPartNumber.ModelCodeId = finaltable.ModelCodeId)";
                DynamicPropQueryString = DynamicPropQueryString + "ComponentPartNumber.PartNumber Like '" + PartNumber.Replace("'", "''") + "%' And ";
            }
            if (!string.IsNullOrEmpty(DynamicPropQueryString))
            {
                DynamicPropQueryString = " Where " + DynamicPropQueryString.Trim().Substring(0, DynamicPropQueryString.Length - 5);
            }
            // Build the final Query
            LastPart = QueryString + QueryString2 + QuertString3 + SubQueryString2 + DynamicPropQueryString + " order by finaltable.ModelCode";
            // The first attempt is kept and returned as is whenever it contains at least one row.
            var ModelData = FillUsingAdapterAndReturnDataTable(LastPart, "Components");

            // Nothing found, so the search clauses are rebuilt from scratch on the same joins.
            if (ModelData == null || ModelData.Rows.Count == 0)
            {
                // Reset to empty rather than null, and no new brackets or joins are added, because
                // both are still present in the query parts.
                DynamicPropQueryString = "";
                if (Manufacture != "All")
                {
                    DynamicPropQueryString = DynamicPropQueryString + " Manufacturer.Manufacturer Like '" + Manufacture?.Replace("'", "''") + "%' And ";
                }
                if (!string.IsNullOrEmpty(ModelCode))
                {
                    // The only difference from the first pass is false as the third argument for
                    // the model code and family searches.
                    DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXMLNew(ModelCode, "ModelCode", DynamicPropQueryString, false, false);
                }
                if (!string.IsNullOrEmpty(ModelFamily))
                {
                    DynamicPropQueryString = DynamicPropQueryString + AddSearchByInQueryForXMLNew(ModelFamily, "BaseModel", DynamicPropQueryString, false, false);
                }
                if (!string.IsNullOrEmpty(PartNumber))
                {
                    // The part number condition is the same prefix match as in the first pass.
                    DynamicPropQueryString = DynamicPropQueryString + "ComponentPartNumber.PartNumber Like '" + PartNumber.Replace("'", "''") + "%' And ";
                }
                if (!string.IsNullOrEmpty(DynamicPropQueryString))
                {
                    // Cuts the trailing And from the rebuilt conditions with the same Trim and
                    // Substring step as before.
                    DynamicPropQueryString = " Where " + DynamicPropQueryString.Trim().Substring(0, DynamicPropQueryString.Length - 5);
                }
                // Build the final Query
                LastPart = QueryString + QueryString2 + QuertString3 + SubQueryString2 + DynamicPropQueryString + " order by finaltable.ModelCode";
                // The fallback result is returned even if it is empty or null.
                return FillUsingAdapterAndReturnDataTable(LastPart, "Components");
            }

            return ModelData;
        }

        /// <summary>
        /// Lists models of one application with their manufacturer, using comma-separated tables
        /// joined in the where clause. The part number table is added only when a part number is
        /// searched, so in that case models without a matching part number row are left out. A
        /// compTypeId of 0 widens the search to every type whose HasSymbol and IsSubSystems flags
        /// match the two booleans. The manufacturer must match exactly, while model code, family
        /// and part number match as prefixes.
        /// </summary>
        public DataTable GetModelList(int ApplicationID, int compTypeId, string manufacturer, string modelCode, bool ModelsWithSymbols, bool IsSubSystem, string ModelFamily = "", string PartNumber = "")
        {
            string query = "Select Components.ModelCodeID,ModelCode,BaseModel, Description, Manufacturer";
            if (!string.IsNullOrEmpty(PartNumber))
            {
                query += " ,ComponentPartNumber.PartNumber";
            }
            query += " FROM Components,Manufacturer ";
            if (!string.IsNullOrEmpty(PartNumber))
            {
                query += " ,ComponentPartNumber ";
            }

            // The application ID is an int, so it is concatenated as a number.
            query += "   WHERE  Components.ApplicationID= " + ApplicationID;

            // Zero is the marker for "any type": the subquery then selects types by their symbol
            // and subsystem flags, using values from MComponent.GetBooleanValue.
            if (compTypeId != 0)
                query += " And ComponentTypeID = " + compTypeId;
            else
                query += " And ComponentTypeID In(Select ComponentTypeID From ComponentTypes where HasSymbol =" + MComponent.GetBooleanValue(ModelsWithSymbols) +
                    " And IsSubSystems =" + MComponent.GetBooleanValue(IsSubSystem) + ")";

            // This condition does the work of the inner join between components and manufacturers.
            query += " And Components.ManufacturerID=Manufacturer.ManufacturerID";
            if (!string.IsNullOrEmpty(PartNumber))
            {
                // Ties each part number row to its model; a model with several part numbers comes
                // back once per part number.
                query += " And Components.ModelCodeID=ComponentPartNumber.ModelCodeID";
            }
            if (!string.IsNullOrEmpty(manufacturer))
            {
                manufacturer = manufacturer.Replace("'", "''");
                // Exact match, after doubling quotes so that a name like O'Brien stays inside the
                // literal.
                query += " And manufacturer.Manufacturer='" + manufacturer + "'";
            }
            if (!string.IsNullOrEmpty(modelCode))
            {
                modelCode = modelCode.Replace("'", "''");
                // Prefix match: "AB" finds AB10 and ABC but not XAB.
                query = query + " and ModelCode Like '" + modelCode + "%'";
            }
            if (!string.IsNullOrEmpty(ModelFamily))
            {
                ModelFamily = ModelFamily.Replace("'", "''");
                query = query + " and BaseModel Like '" + ModelFamily + "%'";
            }
            if (!string.IsNullOrEmpty(PartNumber))
            {
                PartNumber = PartNumber.Replace("'", "''");
                query = query + " and PartNumber Like '" + PartNumber + "%'";
            }

            // The result table is named ComponentData.
            return this.FillUsingAdapterAndReturnDataTable(query, "ComponentData");
        }

        /// <summary>
        /// Like GetModelList, but uses explicit joins. Manufacturers are inner joined and part
        /// numbers left joined, so models without a part number still appear, with a null
        /// PartNumber. Search clauses come from AddSearchByInQuery. The query is run again with the
        /// third argument set to false for model code and family when the first run finds nothing,
        /// or when either search text contains a character that is not a letter or digit.
        /// </summary>
        public DataTable GetModelListWithPartNumber(int ApplicationID, int compTypeId, string manufacturer, string modelCode, bool ModelsWithSymbols, bool IsSubSystem, string ModelFamily = "", string PartNumber = "")
        {
            string query = "Select Components.ModelCodeID,ModelCode,BaseModel, Description, Manufacturer,ComponentPartNumber.PartNumber";
            // The joins are nested in brackets, one pair for each join.
            query += " from ((Components INNER JOIN Manufacturer ON Components.ManufacturerID=Manufacturer.ManufacturerID )";
            query += " LEFT JOIN ComponentPartNumber ON Components.ModelCodeID= ComponentPartNumber.ModelCodeID )";

            query += "   WHERE  Components.ApplicationID= " + ApplicationID;

            if (compTypeId != 0)
                query += " And ComponentTypeID = " + compTypeId;
            else
                query += " And ComponentTypeID In(Select ComponentTypeID From ComponentTypes where HasSymbol =" + MComponent.GetBooleanValue(ModelsWithSymbols) +
                    " And IsSubSystems =" + MComponent.GetBooleanValue(IsSubSystem) + ")";

            if (!string.IsNullOrEmpty(manufacturer))
            {
                manufacturer = manufacturer.Replace("'", "''");
                query += " And manufacturer.Manufacturer='" + manufacturer + "'";
            }
            // The text before any search clause is kept, so the retry can start again from the
            // fixed filters.
            string OrginalQuery = query;

            if (!string.IsNullOrEmpty(modelCode))
            {
                query = AddSearchByInQuery(modelCode, "ModelCode", query, true, false);
            }
            if (!string.IsNullOrEmpty(ModelFamily))
            {
                query = AddSearchByInQuery(ModelFamily, "BaseModel", query, true, false);
            }
            if (!string.IsNullOrEmpty(PartNumber))
            {
                query = AddSearchByInQuery(PartNumber, "PartNumber", query, true, false);
            }

            DataTable thisDataTable = this.FillUsingAdapterAndReturnDataTable(query, "ComponentData");

            // The single | evaluates all three tests, each guarded against null or blank text. A
            // model code such as "A-10" contains '-', so it always triggers the second run, and
            // that run's table replaces the first result.
            if ((thisDataTable == null || thisDataTable.Rows.Count == 0) | ((!string.IsNullOrWhiteSpace(modelCode) && modelCode.Any(ch => !Char.IsLetterOrDigit(ch)))
                | (!string.IsNullOrWhiteSpace(ModelFamily) && ModelFamily.Any(ch => !Char.IsLetterOrDigit(ch))))) // Allow user to find the special characters
            {
                // Search clauses from the first attempt are discarded by restoring the saved text.
                query = OrginalQuery;
                if (!string.IsNullOrEmpty(modelCode))
                {
                    query = AddSearchByInQuery(modelCode, "ModelCode", query, false, false);
                }
                if (!string.IsNullOrEmpty(ModelFamily))
                {
                    query = AddSearchByInQuery(ModelFamily, "BaseModel", query, false, false);
                }
                if (!string.IsNullOrEmpty(PartNumber))
                {
                    // The part number search keeps true as its third argument in the retry; only
                    // the model code and family searches switch to false.
                    query = AddSearchByInQuery(PartNumber, "PartNumber", query, true, false);
                }
                // The second result is returned even if it is empty.
                thisDataTable = this.FillUsingAdapterAndReturnDataTable(query, "ComponentData");
            }
            return thisDataTable;
        }

        /// <summary>
        /// Lists models, optionally filtered by manufacturer, type and model code prefix, sorted by
        /// manufacturer. When SearchCriteria is given and rows were found, AddSearchProperties then
        /// works on the table by reference. The base select and the extra conditions are built
        /// separately as query1 and query, and joined before the order by clause. The application
        /// ID is used only to pick types when compTypeId is 0.
        /// </summary>
        public DataTable GetAcessoryList(int ApplicationID, int compTypeId, string modelCode, string manufacturer, string[] SearchCriteria, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondition)
        {
            string query = string.Empty;
            string query1 = "SELECT ModelCodeID, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId";

            query1 += " FROM Components, manufacturer";
            query1 += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID ";
            if (!string.IsNullOrEmpty(manufacturer))
            {
                manufacturer = manufacturer.Replace("'", "''");
                // With UseSQLLibrary set, literals get the N prefix, which marks them as Unicode
                // (national character) strings.
                if (MComponent.UseSQLLibrary)
                {
                    query1 = query1 + " and manufacturer.Manufacturer=N'" + manufacturer + "'";
                }
                else
                {
                    query1 = query1 + " and manufacturer.Manufacturer='" + manufacturer + "'";
                }
            }

            // A non-zero type filters on that one type; zero expands to an IN list made from
            // GetComponentTypeAcce, the application's types without a symbol.
            if (compTypeId != 0)
            {
                query = query + " and ComponentTypeId = " + compTypeId;
            }
            else
            {
                query = query + " and ComponentTypeId IN (" + compTypeId;
                DataTable componentTypeTable = this.GetComponentTypeAcce(ApplicationID);
                // Appends the first column of each type row; rows after the first are preceded by
                // a comma.
                for (int i = 0; i <= componentTypeTable.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        query = Conversions.ToString(query + (componentTypeTable.Rows[i][0]?.ToString()));
                    }
                    else
                    {
                        query = Conversions.ToString(query + Conversions.ToString(Operators.ConcatenateObject(",", componentTypeTable.Rows[i][0])));
                    }
                }
                query = query + ")";
            }
            if (!string.IsNullOrEmpty(modelCode))
            {
                modelCode = modelCode.Replace("'", "''");
                if (MComponent.UseSQLLibrary)
                {
                    // The model code is a prefix match, with quotes doubled before it is placed in
                    // the literal.
                    query = query + " and ModelCode Like N'" + modelCode + "%'";
                }
                else
                {
                    query = query + " and ModelCode Like '" + modelCode + "%'";
                }
            }
            if (!string.IsNullOrEmpty(query))
            {
                query1 = query1 + query;
            }

            query1 += " order by Manufacturer";

            DataTable thisDataTable = this.FillUsingAdapterAndReturnDataTable(query1, "ComponentData");

            // A null result ends the method before any search properties are added.
            if (thisDataTable == null)
            {
                return null;
            }

            // Search properties are added only when criteria are given and there is at least one
            // row; the table is passed by reference, so the returned reference is whatever
            // AddSearchProperties leaves there.
            if (SearchCriteria != null && thisDataTable.Rows.Count > 0)
            {
                this.AddSearchProperties(ref thisDataTable, SearchCriteria, UnitType, SearchCondition, false, "");
            }
            return thisDataTable;
        }

        /// <summary>
        /// Returns the model codes of one application; the result is the DataTable from the fill
        /// helper, typed as object.
        /// </summary>
        public object GetAllModelCodes(int ApplicationID)
        {
            string query;
            // The two branches produce the same filter and differ only in a space before the
            // number.
            if (MComponent.UseSQLLibrary)
            {
                query = "Select ModelCode from Components Where ApplicationID = " + ApplicationID;
            }
            else
            {
                query = "Select ModelCode from Components Where ApplicationID =" + ApplicationID;
            }
            return this.FillUsingAdapterAndReturnDataTable(query, "ModelCodes");
        }

        /// <summary>
        /// Returns model codes across all applications whose component type has HasSymbol equal to
        /// the given flag.
        /// </summary>
        public DataTable GetModelCodes(bool ModelsWithSymbols)
        {
            string query = "Select  ModelCode  FROM Components ";

            query = query + " WHERE ComponentTypeID IN(Select ComponentTypeID From ComponentTypes where HasSymbol =" + MComponent.GetBooleanValue(ModelsWithSymbols) + ")";

            return this.FillUsingAdapterAndReturnDataTable(query, "ModelCodes");
        }

        /// <summary>
        /// Fetches one model by exact model code, then adds optional properties for compTypeId and
        /// converts the values to the requested units. The type is not part of the SQL filter; it
        /// is only passed to PopulateOptionalProperties. Unit conversion runs after the optional
        /// properties have been added.
        /// </summary>
        public DataTable GetModelData(int compTypeId, string modelCode, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {

            // Trim is called on modelCode itself, so the argument must not be null; a blank code
            // returns null without querying.
            if (string.IsNullOrEmpty(modelCode.Trim()))
            {
                return null;
            }
            modelCode = modelCode.Replace("'", "''");

            string query = "Select ModelCodeID, ModelCode ,BaseModel, Description, Manufacturer FROM Components,Manufacturer WHERE ";
            query += " Components.ManufacturerID=Manufacturer.ManufacturerID";
            if (MComponent.UseSQLLibrary)
            {
                query = query + " and ModelCode = N'" + modelCode + "'";
            }
            else
            {
                query = query + " and ModelCode = '" + modelCode + "'";
            }
            DataTable modelTable = this.FillUsingAdapterAndReturnDataTable(query, "ComponentData");
            // Both calls take the table by reference and work on the same table, in this order.
            this.PopulateOptionalProperties(ref modelTable, compTypeId, false);
            this.ChangeTableValuesToCurntUnit(ref modelTable, UnitType);
            return modelTable;
        }

        /// <summary>
        /// Same lookup as GetModelData, but passes IsAccessory to PopulateOptionalProperties and
        /// does no unit conversion.
        /// </summary>
        public DataTable GetModelDataForApp(int compTypeId, string modelCode, HyDrawSystem.Utilities.EnumUnitType UnitType, bool IsAccessory = false)
        {
            // Quotes are doubled before the blank check; doubling cannot turn a non-blank code
            // into a blank one, so the result of the check is the same either way.
            modelCode = modelCode.Replace("'", "''");
            if (string.IsNullOrEmpty(modelCode.Trim()))
            {
                return null;
            }

            string query = "Select ModelCodeID, ModelCode ,BaseModel, Description, Manufacturer FROM Components,Manufacturer WHERE ";
            query += " Components.ManufacturerID=Manufacturer.ManufacturerID";
            if (MComponent.UseSQLLibrary)
            {
                query = query + " and ModelCode = N'" + modelCode + "'";
            }
            else
            {
                query = query + " and ModelCode = '" + modelCode + "'";
            }
            DataTable modelTable = this.FillUsingAdapterAndReturnDataTable(query, "ComponentData");
            this.PopulateOptionalProperties(ref modelTable, compTypeId, IsAccessory);
            return modelTable;
        }

        /// <summary>
        /// Lists one application's component types with the given subsystem flag, ordered by name.
        /// A non-blank Name narrows this to an exact type name; Trim is called on Name, so it must
        /// not be null.
        /// </summary>
        public virtual DataTable GetComponentType(int applicationID, bool IsSubsytem, string Name = "")
        {
            string query = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where ApplicationID = " + applicationID + " and IsSubSystems=" + MComponent.GetBooleanValue(IsSubsytem);
            if (!string.IsNullOrEmpty(Name.Trim()))
            {
                query = query + " and ComponentType = '" + Name.Replace("'", "''") + "'";
            }
            query = query + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentType");
        }

        /// <summary>
        /// Same as the overload above, without the subsystem filter.
        /// </summary>
        public virtual DataTable GetComponentType(int applicationID, string Name = "")
        {
            string query = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where ApplicationID = " + applicationID;
            if (!string.IsNullOrEmpty(Name.Trim()))
            {
                query += " and ComponentType = '" + Name.Replace("'", "''") + "'";
            }
            query = query + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentType");
        }

        /// <summary>
        /// Returns the types whose group has the given internal name, across all applications; the
        /// group is matched exactly through ComponentTypeGroupID.
        /// </summary>
        public DataTable GetComponentTypeFromComponentGroup(string ComponentGroupInternalName)
        {
            string Query = "Select CT.ComponentType,CT.ComponentTypeID From ComponentTypes CT,ComponentTypeGroup CTG Where CT.ComponentTypeGroupID = CTG.ID ";
            Query += " and CTG.GroupInternalName = '" + ComponentGroupInternalName?.Replace("'", "''") + "'";
            return FillUsingAdapterAndReturnDataTable(Query, "ComponentType");
        }

        /// <summary>
        /// Same group lookup, limited to one application.
        /// </summary>
        public DataTable GetCompTypeFromCompGroupAndAppID(string ComponentGroupInternalName, int ApplicationID)
        {
            string Query = "Select CT.ComponentType,CT.ComponentTypeID From ComponentTypes CT,ComponentTypeGroup CTG Where CT.ComponentTypeGroupID = CTG.ID ";
            Query += " and CTG.GroupInternalName = '" + ComponentGroupInternalName?.Replace("'", "''") + "' and CT.ApplicationID =  " + ApplicationID;
            return FillUsingAdapterAndReturnDataTable(Query, "ComponentType");
        }

        /// <summary>
        /// Returns the names of the listed type IDs for one application, sorted. The list is read
        /// from the ComponentTypeID column, and row 0 is read unconditionally, so the table needs
        /// at least one row. For example, rows 3 and 8 give "IN  (3,8)".
        /// </summary>
        public DataTable GetComponentTypeNames(DataTable ComponentTypeID, int ApplicationID)
        {
            string query = Conversions.ToString(Operators.ConcatenateObject("Select ComponentType From ComponentTypes Where ApplicationID = " + ApplicationID + " and ComponentTypeID IN  (", ComponentTypeID.Rows[0]["ComponentTypeID"]));
            if (ComponentTypeID.Rows.Count > 1)
            {
                // Rows after the first are each added with a leading comma.
                for (int i = 1; i <= ComponentTypeID.Rows.Count - 1; i++)
                {
                    query = Conversions.ToString(query + Conversions.ToString(Operators.ConcatenateObject(",", ComponentTypeID.Rows[i]["ComponentTypeID"])));
                }
            }
            query = query + ")";
            query = query + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentTypes");
        }

        /// <summary>
        /// Same as the overload above, without the application filter, and it also returns the ID
        /// column.
        /// </summary>
        public DataTable GetComponentTypeNames(DataTable ComponentTypeID)
        {
            string query = Conversions.ToString(Operators.ConcatenateObject("Select  ComponentType,ComponentTypeID From ComponentTypes Where  ComponentTypeID IN  (", ComponentTypeID.Rows[0]["ComponentTypeID"]));
            if (ComponentTypeID.Rows.Count > 1)
            {
                for (int i = 1; i <= ComponentTypeID.Rows.Count - 1; i++)
                {
                    query = Conversions.ToString(query + Conversions.ToString(Operators.ConcatenateObject(",", ComponentTypeID.Rows[i]["ComponentTypeID"])));
                }
            }
            query = query + ")";
            query = query + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentTypes");
        }

        /// <summary>
        /// Like GetComponentType, but Name is a prefix match: "Val" finds every type name that
        /// starts with Val.
        /// </summary>
        internal DataTable SearchComponentTypes(int applicationID, string Name, bool IsSubSystem)
        {
            string query = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where ApplicationID = " + applicationID + " and IsSubSystems=" + MComponent.GetBooleanValue(IsSubSystem);
            if (!string.IsNullOrEmpty(Name.Trim()))
            {
                query = query + " and ComponentType Like '" + Name.Replace("'", "''") + "%'";
            }
            query = query + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentType");
        }

        /// <summary>
        /// Returns internal name, display name and sort key for the design properties linked to the
        /// named type, joining Properties, ComponentProperties and ComponentTypes in the where
        /// clause. The type name is wrapped by MComponent.AddQuotes.
        /// </summary>
        public DataTable GetDesignProperty(string componentType)
        {
            string query = "Select InternalName, Displayname, Sortkey";
            query += " From Properties, ComponentProperties, ComponentTypes";
            query = query + " Where Properties.PropertyID =  ComponentProperties.PropertyID and ComponentProperties.ComponentTypeID =ComponentTypes.ComponentTypeID and " +
                "  DesignProperty = " + MComponent.GetBooleanValue(true) + " and ComponentTypes.ComponentType = " + MComponent.AddQuotes(componentType);
            return FillUsingAdapterAndReturnDataTable(query, "DesignProperty");
        }

        /// <summary>
        /// Returns every type linked to a model property through ComponentProperties.
        /// </summary>
        public DataTable GetLinkedComponentTypeIDsForModelProperty(int PropertyID)
        {
            string query = "Select ComponentTypeID From ComponentProperties Where PropertyID = " + PropertyID;
            return FillUsingAdapterAndReturnDataTable(query, "ComponentTypeID");
        }

        /// <summary>
        /// Same lookup for design properties, which are linked through ComponentDesignProperties.
        /// </summary>
        public DataTable GetLinkedComponentTypeIDsForDesignProperty(int PropertyID)
        {
            string query = "Select ComponentTypeID From ComponentDesignProperties Where PropertyID = " + PropertyID;
            return FillUsingAdapterAndReturnDataTable(query, "ComponentTypeID");
        }

        /// <summary>
        /// HasSymbol &lt;&gt; 0 counts any non-zero stored value as true, whatever number
        /// represents true.
        /// </summary>
        public DataTable GetComponentTypesWithSymbol(int applicationID, bool IsSubSystem)
        {
            string query = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where HasSymbol <> 0  and IsSubsystems = " + MComponent.GetBooleanValue(IsSubSystem) + " and ApplicationID = " + applicationID + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentType");
        }

        /// <summary>
        /// Returns the distinct symbol-bearing types that have at least one component.
        /// </summary>
        public DataTable GetComponentTypesWithComponentData()
        {
            string query = "Select distinct Components.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes,Components";
            query += " Where ComponentTypes.ComponentTypeID = Components.ComponentTypeID and ComponentTypes.HasSymbol <> 0 order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "Manufacturer");
        }

        /// <summary>
        /// Returns one application's types without a symbol; GetAcessoryList uses its first column
        /// to build the type IN list.
        /// </summary>
        public DataTable GetComponentTypeAcce(int appID)
        {
            string query = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where ApplicationId = " + appID + " and HasSymbol = " + MComponent.GetBooleanValue(false) + " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(query, "ComponentType");
        }

        public DataTable GetManufacturers()
        {
            string query = "Select ManufacturerID,Manufacturer From Manufacturer order by Manufacturer";
            return FillUsingAdapterAndReturnDataTable(query, "Manufacturer");
        }

        /// <summary>
        /// No distinct is used, so there is one row per matching component, and a manufacturer name
        /// repeats once for each of its components of that type.
        /// </summary>
        public DataTable GetManufacturersbyCompType(string componentType)
        {
            string query = "Select Manufacturer from Manufacturer,ComponentTypes,Components";
            query = query + " Where ComponentTypes.ComponentTypeId = Components.ComponentTypeId and Manufacturer.ManufacturerId = Components.ManufacturerId and ComponentTypes.ComponentType = " + MComponent.AddQuotes(componentType) + "order by Manufacturer";
            return FillUsingAdapterAndReturnDataTable(query, "Manufacturer");
        }

        /// <summary>
        /// Returns each manufacturer that has at least one component, once, through distinct.
        /// </summary>
        public DataTable GetManufacturersWithComponentData()
        {
            string query = "Select distinct Components.ManufacturerID, Manufacturer.Manufacturer from Manufacturer,Components";
            query += " Where Manufacturer.ManufacturerId = Components.ManufacturerId order by Manufacturer";
            return FillUsingAdapterAndReturnDataTable(query, "Manufacturer");
        }

        /// <summary>
        /// Normalizes a comma-separated ID list. Blank input returns an empty string. Otherwise
        /// each entry is parsed with NumberStyles.Integer, which allows surrounding whitespace and
        /// a sign, and is written back in invariant form, so " 3, 12" becomes "3,12". An empty or
        /// non-numeric entry, as in "3,,4", makes int.Parse throw.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrWhiteSpace(ids))
                return string.Empty;
            return string.Join(",", ids.Split(',').Select(id => int.Parse(id, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        #endregion " Common Methods for all components "
    }

    #endregion " Public Sites "
}
