/*
 * Builds SQL text for the connection-line database and runs it through the class's shared helpers:
 * sort-key updates, line-type name and ID lookups, unit-category and display-property queries, and
 * pipe, tube and hose readers. The readers dispatch on line type and property count. Hoses go to
 * their own methods, up to 15 properties use one flat join chain, and more than 15 split the joins
 * into numbered derived tables. Each reader matches on LineTypeInternalName first and retries once
 * against LineType when that gives a null or empty table. Under FenvoRa.MComponent.UseSQLLibrary,
 * many string literals get the N prefix for SQL Server Unicode text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
    public partial class ConnectionLineData: IDisposable
    {        
        #region "Update Property Sort Key"  
      
        /// <summary>
        /// Sets SortKey on the LinkedPhysicalConnectionModelProperties row with this LineTypeID and
        /// PropertyID. All three arguments are ints, so they are concatenated without quoting. The
        /// bool comes from TransactedCommandExicuteNonQuery. If no row matches, the UPDATE affects
        /// zero rows.
        /// </summary>
        public bool UpdateModelPropertySortKey(int LineTypeID,int PropertyID, int sortKey)
        {
            string sqlUpd;
            OleDbTransaction Ot = default(OleDbTransaction);
            sqlUpd = "Update LinkedPhysicalConnectionModelProperties Set SortKey=" + sortKey + " Where LineTypeID =" + LineTypeID + " and PropertyID = " + PropertyID;
            return TransactedCommandExicuteNonQuery(sqlUpd);            
        }
        
        /// <summary>
        /// Same as UpdateModelPropertySortKey but against LinkedPhysicalConnectionDesignProperties,
        /// so model and design properties keep separate sort orders per line type.
        /// </summary>
        public bool UpdateDesignPropertySortKey(int LineTypeID, int PropertyID, int sortKey)
        {
            string sqlUpd;
            OleDbTransaction Ot = default(OleDbTransaction);
            sqlUpd = "Update LinkedPhysicalConnectionDesignProperties Set SortKey=" + sortKey + " Where LineTypeID =" + LineTypeID + " and PropertyID = " + PropertyID;
            return TransactedCommandExicuteNonQuery(sqlUpd);
        }
        #endregion

        /// <summary>
        /// Looks up the internal name for a display line-type name. Single quotes in LineType are
        /// doubled, so a name such as O'Ring stays one literal. A null LineType becomes an empty
        /// literal, because ?. yields null and string concatenation treats null as empty.
        /// </summary>
        public string GetLineTypeInternalName(string LineType)
        {
            string sqlStat = "Select LineTypeInternalName from ConnectionLineType where LineType='" + LineType?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlStat);            
        }

        /// <summary>
        /// Reverse lookup by internal name. GetStringValueUsingCommandExecuteScalar returns the
        /// scalar as text, and Conversions.ToInteger turns that text into the int ID.
        /// </summary>
        public int GetLineTypeIDByInternalName(string LineTypeInternalName)
        {
            string sqlStat = "Select LineTypeID from ConnectionLineType where LineTypeInternalName='" + LineTypeInternalName?.Replace("'", "''") + "'";
            
            return Conversions.ToInteger(GetStringValueUsingCommandExecuteScalar(sqlStat));            
        }

        /// <summary>
        /// Static, so one value is shared by every ConnectionLineData instance in the process.
        /// </summary>
        private static string PrevLibName = string.Empty;
        
        /// <summary>
        /// Drops the two named check constraints on the Prefix and Suffix columns of
        /// ConnectionDisplayPropertyInfo. Each statement is T-SQL guarded by IF EXISTS over
        /// sys.objects, where type C is a check constraint in schema dbo. Running it again, or on a
        /// database without the constraint, does nothing. The syntax targets SQL Server only.
        /// </summary>
        public void RemoveZeroLengthConstraints()
		{
            // The IF EXISTS(...) condition is followed directly by ALTER TABLE with no separator;
            // T-SQL accepts this because the closing parenthesis ends the condition.
            string SQL = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$ConnectionDisplayPropertyInfo$Prefix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            SQL = SQL + "ALTER TABLE ConnectionDisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$ConnectionDisplayPropertyInfo$Prefix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(SQL);

            // Separate guarded statement for the Suffix constraint. The bool results of both calls
            // are not checked.
            SQL = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$ConnectionDisplayPropertyInfo$Suffix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            SQL = SQL + "ALTER TABLE ConnectionDisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$ConnectionDisplayPropertyInfo$Suffix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(SQL);
        }

        #region "Getting unit Categproies"       
        /// <summary>
        /// Returns InternalName, UnitCategory and DisplayName from ConnectionProperty for the given
        /// internal names, one row per match. A single name uses equality; several names use an IN
        /// list. For example, {"Size", "", "Rating"} yields InternalName IN ('Size','Rating'),
        /// because entries after the first are skipped when null or blank. Single quotes are
        /// doubled in every name.
        /// </summary>
        public DataTable GetPropertyUnitCategoryIDFromInternalName( string[] InternalName)
        {
            string SQL;
            SQL = "Select InternalName,UnitCategory,DisplayName From ConnectionProperty where";
            // With one element, the name is trimmed only for the blank test; the literal itself
            // keeps any spaces.
            if (InternalName.Length == 1)
            {
                if (!string.IsNullOrEmpty(InternalName[0].Trim()))
                {
                    // With UseSQLLibrary the literal gets the N prefix, so SQL Server treats it as
                    // Unicode (nvarchar); the other branch emits a plain literal.
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        SQL = SQL + " InternalName = N'" + InternalName[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        SQL = SQL + " InternalName='" + InternalName[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (InternalName.Length > 1)
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    // The first element always opens the list and is not blank-checked. The ?.
                    // operator lets a null first element through as an empty literal ''.
                    SQL = SQL + " InternalName IN (N'" + InternalName[0]?.Replace("'", "''") + "'";
                }
                else
                {
                    SQL = SQL + " InternalName IN ('" + InternalName[0]?.Replace("'", "''") + "'";
                }
                // Each remaining element is appended as another quoted literal after a comma. Null
                // or whitespace-only entries are dropped. Duplicates are kept, which is harmless
                // inside an IN list.
                for (int j = 1, loopTo = InternalName.Length - 1; j <= loopTo; j++)
                {
                    if (InternalName[j] != null && !string.IsNullOrEmpty(InternalName[j].Trim()))
                    {
                        if (FenvoRa.MComponent.UseSQLLibrary)
                        {
                            SQL = SQL + ",N'" + InternalName[j].Replace("'", "''") + "'";
                        }
                        else
                        {
                            SQL = SQL + ",'" + InternalName[j].Replace("'", "''") + "'";
                        }
                    }
                }
                // Closes the IN list that was opened before the loop.
                SQL = SQL + ")";
            }

            return FillUsingAdapterAndReturnDataTable(SQL, "Unitcategory");
            
        }
        #endregion

        #region "Pipes And Tubes"

        /// <summary>
        /// Lists Material, RatedPressure and NominalSize for a pipe or tube line type, ordered by
        /// RatedPressure and optionally narrowed to one material. Material must not be null,
        /// because it is trimmed. An empty or blank Material means all materials.
        /// </summary>
        public DataTable GetPipesOrTubesWithoutID(string LineType, string Material)
        {
            DataTable _PipesOrTubes = new DataTable();
            // "Hose" is compared exactly and case-sensitively, so any other spelling goes down the
            // pipe and tube path.
            if (LineType == "Hose") { return GetHosesWithoutID(LineType); } //Return Method for only Hoses, "Where" clause is different for Hoses.

            // Uses a comma join; the WHERE clause pairs each PipesNTubes row with its material
            // through MaterialID.
            string sqlStat = "Select Material,RatedPressure,NominalSize From PipesNTubes,PipeNTubeMaterial";
            sqlStat = sqlStat + " where  PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID";
            // LineType is first treated as an internal name, and AddQuotes supplies the quoting.
            sqlStat = sqlStat + " And  PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + FenvoRa.MComponent.AddQuotes(LineType) + ")";
            // The material filter is a scalar subquery, so Material is expected to match at most
            // one PipeNTubeMaterial row.
            if (!string.IsNullOrEmpty(Material.Trim()))
                sqlStat = sqlStat + " And  PipesNTubes.MaterialID = (Select MaterialID From PipeNTubeMaterial where Material =" + FenvoRa.MComponent.AddQuotes(Material) + ")";
            sqlStat = sqlStat + " order by RatedPressure";

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            // Fallback: when nothing matched as an internal name, the same query is rerun against
            // the display column, so "LineTypeInternalName = X" becomes "LineType = X". Replace
            // changes every occurrence, which here is only the line-type subquery.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }
            return _PipesOrTubes;
        }

        /// <summary>
        /// Hose variant: no material join, only RatedPressure and NominalSize from PipesNTubes,
        /// filtered by line type and ordered by RatedPressure.
        /// </summary>
        public DataTable GetHosesWithoutID(string LineType)
        {
            DataTable _PipesOrTubes = new DataTable();
            string sqlStat;
            string _sqlStat = "Select RatedPressure,NominalSize From PipesNTubes";
            string LineTypename = FenvoRa.MComponent.AddQuotes(LineType);
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                // Under UseSQLLibrary the quoted name gets the N prefix for a Unicode literal.
                LineTypename = "N" + LineTypename;
            }
            string whereCnd = " where PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + LineTypename + ")";
            whereCnd = whereCnd + " order by RatedPressure";
            sqlStat = _sqlStat + whereCnd;

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            // Same fallback from internal name to display name as the pipe path.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }

                return _PipesOrTubes;
        }

        /// <summary>
        /// Builds a flat join for 15 or fewer properties. Each property P whose table TableNameP
        /// exists adds the column TableNameP.P and a left join on LineID. Because the join is left,
        /// pipes with no row in that table still appear, with null. oProperties must hold at least
        /// one element, since index 0 is read in both branches.
        /// </summary>
        public DataTable GetPipesOrTubesForLessProps(string LineType, string Material, string[] oProperties)
        {
            DataTable _PipesOrTubes = new DataTable();
            string sqlStat;
            var _sqlStat = "Select PipesNTubes.LineID,PipeNTubeMaterial.Material as Material,PipesNTubes.RatedPressure as RatedPressure,PipesNTubes.NominalSize as NominalSize";
            string @from = " From ";
            // The base join is already wrapped in parentheses. Each later left join appends a
            // closing ")", while @from gains an opening "(", giving the nested form Access SQL
            // needs for more than one join.
            var fromTable = "(PipesNTubes inner join  PipeNTubeMaterial on PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID)";

            if (oProperties.Length == 1)
            {
                string TableName = "TableName" + oProperties[0];
                // A property without a TableName<prop> table is skipped silently, so the result
                // simply lacks that column.
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = _sqlStat + "," + TableName + "." + oProperties[0];
                    // Each "(" added here pairs with the ")" ending the join appended next. For
                    // example, properties A and B give " From ((" followed by "(PipesNTubes inner
                    // join PipeNTubeMaterial on ...) left Join TableNameA On ...) left Join
                    // TableNameB On ...)".
                    @from += "(";
                    fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }
            }
            else
            {
                string TableName = "TableName" + oProperties[0];
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = _sqlStat + "," + TableName + "." + oProperties[0];
                    @from += "(";
                    fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }

                // Entries from index 1 on go through the same existence check and join. Index 0
                // was handled just above.
                for (int j = 1, loopTo = oProperties.Length - 1; j <= loopTo; j++)
                {
                    if ((oProperties[j] != "RatedPressure") | (oProperties[j] != "NominalSize"))
                    {
                        TableName = "TableName" + oProperties[j];
                        if (CheckIfTableExists("TableName" + oProperties[j]))
                        {
                            _sqlStat = _sqlStat + "," + TableName + "." + oProperties[j];
                            @from += "(";
                            fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }
                    }
                }
            }

            // AddQuotes wraps the line type and the material; both get the N prefix only under
            // UseSQLLibrary.
            string LT = FenvoRa.MComponent.AddQuotes(LineType);
            string Mat;
            Mat = "";
            if (!string.IsNullOrEmpty(Material.Trim()))
            {
                Mat = FenvoRa.MComponent.AddQuotes(Material);
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    Mat = "N" + Mat;
                }
            }
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                LT = "N" + LT;
            }
            string whereCnd = " where  PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID";
            whereCnd = whereCnd + " And  PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + LT + ")";
            // Mat stays empty when Material is blank, so no material filter is added.
            if (!string.IsNullOrEmpty(Mat.Trim()))
                whereCnd = whereCnd + " And  PipesNTubes.MaterialID = (Select MaterialID From PipeNTubeMaterial where Material =" + Mat + ")";
            whereCnd = whereCnd + " order by PipesNTubes.RatedPressure";

            // Final shape: SELECT list, then " From ", the opening parentheses, the join chain,
            // and the WHERE clause ending in order by RatedPressure.
            sqlStat = _sqlStat + @from + fromTable + whereCnd;

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");

            // Same fallback to the LineType display column as the other readers.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }

            return _PipesOrTubes;
        }

        /// <summary>
        /// Entry point for pipe or tube rows with property columns. "Hose" goes to GetHoses, and 15
        /// or fewer properties go to GetPipesOrTubesForLessProps. Only longer lists reach the
        /// chunked query below. It spreads the property joins over derived tables Table1, Table2
        /// and so on, each a SELECT * over the base join plus its share of left joins, then chains
        /// these tables together on LineID.
        /// </summary>
        public DataTable GetPipesOrTubes(string LineType, string Material, string[] oProperties)
        {
            if (LineType == "Hose") { return GetHoses(LineType, oProperties); } //Return Method for only Hoses, "Where" clause is different for Hoses.

            string sqlStat, innerJoinTableNames = null, closeBraces = null, joinTablesMiaQuery = null;
            string finalTableName;
            // Name of the derived table currently being filled; it advances to Table2, Table3 and
            // so on as chunks close.
            string finalTableNameParam = "Table1";
            string finalTableNameParamPoint;
            if (oProperties.Length > 15)
            {
                // Fixed at "Table1." before the loop. The base columns, the WHERE clause and the
                // ORDER BY therefore all refer to the first derived table, even after
                // finalTableNameParam moves on.
                finalTableNameParamPoint  = finalTableNameParam + ".";
            }
            else { return GetPipesOrTubesForLessProps(LineType, Material, oProperties); } //Return method when property items are 15 or less.

            DataTable _PipesOrTubes = new DataTable();
            var _sqlStat = "Select " + finalTableNameParamPoint + "PipesNTubes.LineID as LineID, " + finalTableNameParamPoint + "PipeNTubeMaterial.Material as Material, " + finalTableNameParamPoint + "PipesNTubes.RatedPressure as RatedPressure, " + finalTableNameParamPoint + "PipesNTubes.NominalSize as NominalSize";
            // The trailing ")" closes one of the two "(" that open each chunk's " (( SELECT * From
            // " prefix.
            var fromTable = "PipesNTubes inner join  PipeNTubeMaterial on PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID)";
            string LT;
            string Mat;
            string whereCnd;

            if (oProperties.Length == 1)
            {
                string TableName = "TableName" + oProperties[0];
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = ", " + TableName + "." + oProperties[0];
                    closeBraces += "(";
                    innerJoinTableNames = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }
            }
            else
            {
                string newJoinParam = null;
                // Each chunk starts with two "(" and gains one more per joined property table. The
                // ")" after the base join and the one after "As TableN" close the first two, and
                // each joined table's ")" closes one of the added ones.
                closeBraces = " (( SELECT * From ";
                // Remembers the previous chunk's name, so the next chunk can be joined to it on
                // LineID.
                string previousTableInJoin = finalTableNameParam;              
                // Per-chunk FROM body; it is reset to the base join whenever a new chunk starts.
                string ptoMiaQuerytable = fromTable;              

                for (int j = 0, loopTo = oProperties.Length - 1; j <= loopTo; j++)
                {
                    if(j == 0)
                    {
                        string TableName = "TableName" + oProperties[0];
                        if (CheckIfTableExists(TableName))
                        {                            
                            // The column is written as TableN.TableName<prop>.<prop>, reaching the
                            // property column through the derived table that holds this chunk.
                            _sqlStat = _sqlStat + ", " + finalTableNameParam + "." + TableName + "." + oProperties[0];
                            closeBraces += "(";
                            ptoMiaQuerytable = ptoMiaQuerytable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }
                    }
                    else if ((oProperties[j] != "RatedPressure") | (oProperties[j] != "NominalSize"))
                    {
                        string TableName = "TableName" + oProperties[j];
                        if (CheckIfTableExists("TableName" + oProperties[j]))
                        {
                            _sqlStat = _sqlStat + ", " + finalTableNameParam + "." + TableName + "." + oProperties[j];
                            closeBraces += "(";
                            ptoMiaQuerytable = ptoMiaQuerytable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }                        
                    }

                    // A chunk closes at every positive multiple of 15 and at the last index. With
                    // 20 properties, indices 0 to 15 (16 properties) go into Table1, which closes
                    // at j = 15. Indices 16 to 19 go into Table2, which closes at j = 19.
                    if(j > 0 && ((j % 15) == 0 || j == (oProperties.Length -1)))
                    {
                        // Wraps the chunk as a derived table ending in "As TableN)" and appends it
                        // to the running FROM text.
                        innerJoinTableNames = innerJoinTableNames + (closeBraces + ptoMiaQuerytable + " As " + finalTableNameParam + ")");
                        if (oProperties.Length > 15)
                        {
                            // From Table2 on, the ON clause joins the previous derived table to the
                            // current one on LineID. One extra "(" is prepended to the whole FROM
                            // clause for each ON added this way.
                            if ((Math.Floor((decimal)j) / 15) > 1)
                            {
                                // Math.Floor leaves an integer unchanged, so the test is really j
                                // / 15 > 1, true only for j above 15. At j = 15 the first chunk
                                // has nothing before it to join to. With 20 properties this branch
                                // runs once, at j = 19, adding " On Table1.PipesNTubes.LineID =
                                // Table2.PipesNTubes.LineID) ".
                                joinTablesMiaQuery += "(";
                                innerJoinTableNames = innerJoinTableNames + " On " + previousTableInJoin + ".PipesNTubes.LineID = " + finalTableNameParam + ".PipesNTubes.LineID) ";
                            }
                            // After the last chunk no further join is started, so the FROM text
                            // ends with that chunk's ON clause.
                            if(j != (oProperties.Length - 1))
                            {
                                innerJoinTableNames += " left Join ";
                                // Reached only when j is a positive multiple of 15, so the floor
                                // is at least 1 and the next number is j / 15 + 1. For example, j
                                // = 15 gives "2" and j = 30 gives "3".
                                newJoinParam = Conversions.ToString(Math.Floor((double)j / 15) > 0 ? (object)(Math.Floor((double)j / 15) + 1) : newJoinParam);
                                previousTableInJoin = finalTableNameParam;
                                // previousTableInJoin now holds the chunk just closed and
                                // finalTableNameParam the one about to be filled, so the next ON
                                // clause links the two.
                                finalTableNameParam = "Table" + newJoinParam;
                                closeBraces = " (( SELECT * From ";
                                ptoMiaQuerytable = fromTable;
                            }
                        }   
                    }
                }
            }

            // The "(" collected once for each ON clause are placed in front of the whole chained
            // FROM text here.
            finalTableName = joinTablesMiaQuery + innerJoinTableNames;

            LT = FenvoRa.MComponent.AddQuotes(LineType);
            Mat = "";
            if (!string.IsNullOrEmpty(Material.Trim()))
            {
                Mat = FenvoRa.MComponent.AddQuotes(Material);
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    Mat = "N" + Mat;
                }
            }
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                LT = "N" + LT;
            }
            // Filters through Table1's copies of the PipesNTubes and PipeNTubeMaterial columns.
            whereCnd = " where " + finalTableNameParamPoint + "PipesNTubes.MaterialID = " + finalTableNameParamPoint + "PipeNTubeMaterial.MaterialID";
            whereCnd = whereCnd + " And " + finalTableNameParamPoint + "PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + LT + ")";
            if (!string.IsNullOrEmpty(Mat.Trim()))
                whereCnd = whereCnd + " And " + finalTableNameParamPoint + "PipesNTubes.MaterialID = (Select MaterialID From PipeNTubeMaterial where Material =" + Mat + ")";
            whereCnd = whereCnd + " order by " + finalTableNameParamPoint + "PipesNTubes.RatedPressure";

            // Assembled as the SELECT list, " From ", the chained derived tables, and then the
            // WHERE clause.
            sqlStat = _sqlStat  +  " From " + finalTableName + whereCnd;

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");

            // Reruns with the LineType display column when the internal-name match returned
            // nothing.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }

            return _PipesOrTubes;
        }

        /// <summary>
        /// Hose counterpart of GetPipesOrTubes with the same 15-property chunking. The base is
        /// PipesNTubes alone, with no material join and no material filter, and rows are ordered by
        /// LineID.
        /// </summary>
        public DataTable GetHoses(string LineType, string[] oProperties)
        {
            string sqlStat, innerJoinTableNames = null, closeBraces = null, joinTablesMiaQuery = null;
            string finalTableName;
            string finalTableNameParam = "Table1";
            string finalTableNameParamPoint;
            if (oProperties.Length > 15)
            {
                finalTableNameParamPoint = finalTableNameParam + ".";
            }
            else { return GetHosesForLessProps(LineType, oProperties); } //Return method when property items are 15 or less.

            DataTable _PipesOrTubes = new DataTable();
            var _sqlStat = "Select " + finalTableNameParamPoint + "PipesNTubes.LineID, " + finalTableNameParamPoint + "PipesNTubes.RatedPressure as RatedPressure, " + finalTableNameParamPoint + "PipesNTubes.NominalSize as NominalSize";
            // Unlike the pipe base join, this string has no closing ")". That is why each chunk
            // drops one "(" before it is wrapped.
            var fromTable = "PipesNTubes";
            string LT;
            string whereCnd;

            if (oProperties.Length == 1)
            {
                string TableName = "TableName" + oProperties[0];
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = _sqlStat + ", " + TableName + "." + oProperties[0];
                    closeBraces += "(";
                    innerJoinTableNames = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }
            }
            else
            {
                string newJoinParam = null;
                closeBraces = " (( SELECT * From ";
                string previousTableInJoin = finalTableNameParam;
                string ptoMiaQuerytable = fromTable;

                for (int j = 0, loopTo = oProperties.Length - 1; j <= loopTo; j++)
                {
                    if (j == 0)
                    {
                        string TableName = "TableName" + oProperties[0];
                        if (CheckIfTableExists(TableName))
                        {
                            _sqlStat = _sqlStat + ", " + finalTableNameParam + "." + TableName + "." + oProperties[0];
                            closeBraces += "(";
                            ptoMiaQuerytable = ptoMiaQuerytable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }
                    }
                    else if ((oProperties[j] != "RatedPressure") | (oProperties[j] != "NominalSize"))
                    {
                        string TableName = "TableName" + oProperties[j];
                        if (CheckIfTableExists("TableName" + oProperties[j]))
                        {
                            _sqlStat = _sqlStat + ", " + finalTableNameParam + "." + TableName + "." + oProperties[j];
                            closeBraces += "(";
                            ptoMiaQuerytable = ptoMiaQuerytable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }
                    }

                    if (j > 0 && ((j % 15) == 0 || j == (oProperties.Length - 1)))
                    {
                        // Removes the last "(" from the chunk prefix to match the missing ")" of
                        // the base. The index comes from the untrimmed string but is applied to
                        // the trimmed one, and that one-place shift lands on the last "(". For "
                        // (( SELECT * From ((" LastIndexOf gives 19; minus 1 is 18, and character
                        // 18 of "(( SELECT * From ((" is the last "(", leaving "(( SELECT * From
                        // (".
                        closeBraces = closeBraces.TrimStart().Remove(closeBraces.LastIndexOf('(') - 1, 1);
                        innerJoinTableNames = innerJoinTableNames + (closeBraces + ptoMiaQuerytable + " As " + finalTableNameParam + ")");
                        if (oProperties.Length > 15)
                        {
                            // Same ON-clause rule as the pipe path: added only for chunks after
                            // Table1.
                            if ((Math.Floor((decimal)j) / 15) > 1)
                            {
                                joinTablesMiaQuery += "(";
                                innerJoinTableNames = innerJoinTableNames + " On " + previousTableInJoin + ".PipesNTubes.LineID = " + finalTableNameParam + ".PipesNTubes.LineID) ";
                            }
                            if (j != (oProperties.Length - 1))
                            {
                                innerJoinTableNames += " left Join ";
                                // As in the pipe path, j = 15 yields "2" and j = 30 yields "3".
                                newJoinParam = Conversions.ToString(Math.Floor((double)j / 15) > 0 ? (object)(Math.Floor((double)j / 15) + 1) : newJoinParam);
                                previousTableInJoin = finalTableNameParam;
                                finalTableNameParam = "Table" + newJoinParam;
                                closeBraces = " (( SELECT * From ";
                                ptoMiaQuerytable = fromTable;
                            }
                        }
                    }
                }
            }

            finalTableName = joinTablesMiaQuery + innerJoinTableNames;

            LT = FenvoRa.MComponent.AddQuotes(LineType);
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                LT = "N" + LT;
            }
            // The hose WHERE clause has only the line-type condition, applied through Table1's
            // PipesNTubes.
            whereCnd = " where " + finalTableNameParamPoint + "PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + LT + ")";
            // Hose rows are ordered by LineID, not by RatedPressure as in the pipe queries.
            whereCnd = whereCnd + " order by " + finalTableNameParamPoint + "PipesNTubes.LineID";

            sqlStat = _sqlStat + " From " + finalTableName + whereCnd;

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");

            // Same fallback to LineType as above.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }

            return _PipesOrTubes;
        }

        public DataTable GetHosesForLessProps(string LineType, string[] oProperties)
        {
            DataTable _PipesOrTubes = new DataTable();
            string sqlStat;
            var _sqlStat = "Select PipesNTubes.LineID, PipesNTubes.RatedPressure as RatedPressure, PipesNTubes.NominalSize as NominalSize ";
            string @from = " From ";
            var fromTable = "PipesNTubes";

            // oProperties must have at least one element, since index 0 is read in both branches.
            if (oProperties.Length == 1)
            {
                string TableName = "TableName" + oProperties[0];
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = _sqlStat + "," + TableName + "." + oProperties[0];
                    @from += "(";
                    fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }
            }
            else
            {
                string TableName = "TableName" + oProperties[0];
                if (CheckIfTableExists(TableName))
                {
                    _sqlStat = _sqlStat + "," + TableName + "." + oProperties[0];
                    @from += "(";
                    fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                }

                for (int j = 1, loopTo = oProperties.Length - 1; j <= loopTo; j++)
                {
                    if ((oProperties[j] != "RatedPressure") | (oProperties[j] != "NominalSize"))
                    {
                        TableName = "TableName" + oProperties[j];
                        if (CheckIfTableExists("TableName" + oProperties[j]))
                        {
                            _sqlStat = _sqlStat + "," + TableName + "." + oProperties[j];
                            @from += "(";
                            fromTable = fromTable + " left Join " + TableName + " On PipesNTubes.LineID = " + TableName + ".LineID)";
                        }
                    }
                }
            }

            // Only the line-type filter applies; hoses have no material condition.
            string LT = FenvoRa.MComponent.AddQuotes(LineType);
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                LT = "N" + LT;
            }
            string whereCnd = " where PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + LT + ")";
            whereCnd = whereCnd + " order by PipesNTubes.LineID";
            // With no existing property tables, the FROM is just " From PipesNTubes" followed by
            // the WHERE clause.
            sqlStat = _sqlStat + @from + fromTable + whereCnd;

            _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");

            // Internal-name match first, then the LineType display column.
            if (_PipesOrTubes is null || _PipesOrTubes.Rows.Count == 0)
            {
                sqlStat = sqlStat.Replace("LineTypeInternalName", "LineType");
                _PipesOrTubes = FillUsingAdapterAndReturnDataTable(sqlStat, "PipesNTubes");
            }

            return _PipesOrTubes;
        }        
        #endregion

        #region "Display info prop details"
        /// <summary>
        /// Returns display-property settings (prefix, suffix, unit flag, index) joined with their
        /// ConnectionProperty and ConnectionDesignProperty details. The IDs come from the first
        /// column of DisplayPropIDs, and rows are ordered by PropIndex. A first query decides how
        /// strict the ConnectionProperty join is.
        /// </summary>
        public DataTable GetDisplayPropertyInfoWithPropDetails(DataTable DisplayPropIDs)
        {
            string sqlStat;            
            bool isdesignprop = false;
            string DispPropIDs = string.Empty;
            string sqlQry;
            DataTable dtb;            
            // The IDs are joined as comma-separated raw values; for example, rows 3 and 7 give
            // "3,7". They are not quoted, so the column is expected to hold numbers.
            if (DisplayPropIDs.Rows.Count == 1)
            {
                DispPropIDs = DispPropIDs + DisplayPropIDs.Rows[0][0];
            }
            else if (DisplayPropIDs.Rows.Count > 1)
            {
                DispPropIDs = DispPropIDs + DisplayPropIDs.Rows[0][0].ToString();
                for (int i = 1, loopTo = DisplayPropIDs.Rows.Count - 1; i <= loopTo; i++)
                    DispPropIDs = DispPropIDs + "," + DisplayPropIDs.Rows[i][0];
            }
            // Checks whether any requested display property is flagged as a design property,
            // meaning isDesignProperty is nonzero.
            sqlQry = "Select * from ConnectionDisplayPropertyInfo where DisplayPropID In (" + DispPropIDs + ") and isDesignProperty <> 0";
            dtb = FillUsingAdapterAndReturnDataTable(sqlQry, "isDesignProperty");
            if (dtb.Rows.Count > 0)
            {
                isdesignprop = true;
            }

            sqlStat = "Select  ConnectionDisplayPropertyInfo.DisplayPropID ,ConnectionDisplayPropertyInfo.isDesignProperty,ConnectionDisplayPropertyInfo.Prefix,";
            sqlStat = sqlStat + " ConnectionDisplayPropertyInfo.Suffix, ConnectionDisplayPropertyInfo.ShowUnit, ConnectionDisplayPropertyInfo.PropIndex,ConnectionProperty.PropertyID, ConnectionProperty.InternalName,";
            sqlStat = sqlStat + " ConnectionProperty.DisplayName, ConnectionProperty.PropertyDataType, ConnectionProperty.UnitCategory, ";
            sqlStat = sqlStat + " ConnectionDesignProperty.InternalName as DesignInternalName, ConnectionDesignProperty.DisplayName As DesignDispName,";
            sqlStat = sqlStat + " ConnectionDesignProperty.UnitCategory as DesignUnitCat FROM ConnectionDisplayProperties INNER JOIN ";
            // When a design property is present, ConnectionProperty is left-joined, so rows with
            // no ConnectionProperty match are kept with null columns. Otherwise an inner join
            // drops those display rows.
            if (isdesignprop)
            {
                sqlStat = sqlStat + "((ConnectionDisplayPropertyInfo LEFT JOIN ConnectionProperty ON ConnectionDisplayPropertyInfo.PropertyID = ConnectionProperty.PropertyID) ";
            }
            else
            {
                sqlStat = sqlStat + "((ConnectionDisplayPropertyInfo INNER JOIN ConnectionProperty ON ConnectionDisplayPropertyInfo.PropertyID = ConnectionProperty.PropertyID) ";
            }
            // ConnectionDesignProperty is always left-joined on the same PropertyID. This fills
            // DesignInternalName, DesignDispName and DesignUnitCat when a design row exists.
            sqlStat = sqlStat + "LEFT JOIN ConnectionDesignProperty ON ConnectionDisplayPropertyInfo.PropertyID = ConnectionDesignProperty.PropertyID) ";
            // The outer INNER JOIN keeps only display-info rows whose DisplayPropID appears as a
            // PropertyID in ConnectionDisplayProperties.
            sqlStat = sqlStat + "ON ConnectionDisplayProperties.PropertyID = ConnectionDisplayPropertyInfo.DisplayPropID WHERE DisplayPropID In (" + DispPropIDs;
            sqlStat = sqlStat + ") order by PropIndex";
            return FillUsingAdapterAndReturnDataTable(sqlStat, "DisplayPropertyInfo");            
        }  

        #endregion
        
        /// <summary>
        /// Counts the ConnectionDesignProperty rows with this internal name and lets
        /// GetBooleanValueUsingCommandExecuteScalar turn the count into the result.
        /// </summary>
        public bool isDesignProperty(string internalName)
        {
            string sqlStat;
            sqlStat = "Select Count (*) From ConnectionDesignProperty Where InternalName = " + FenvoRa.MComponent.AddQuotes(internalName);
            return GetBooleanValueUsingCommandExecuteScalar(sqlStat);            
        }

        /// <summary>
        /// Returns the whole ConnectionProperty table, unfiltered.
        /// </summary>
        public DataTable GetConnetionProperty()
        {
            string sqlStat;
            sqlStat = "Select * From ConnectionProperty";
            return FillUsingAdapterAndReturnDataTable(sqlStat, "ConnetionProperty");
        }

        public DataTable GetUnitCategorywithInternalName()
        {
            string sqlStat;
            sqlStat = "Select UnitCategory, InternalName From ConnectionProperty ";            
            return FillUsingAdapterAndReturnDataTable(sqlStat,"ConnetionProperty");
        }

        /// <summary>
        /// Returns unit categories for exactly three internal names. Each name is trimmed and its
        /// single quotes doubled, so none may be null. Repeated or unmatched names just yield fewer
        /// rows.
        /// </summary>
        public DataTable GetUnitCategorywithInternalNameForDisplayFormat(string prop1, string prop2, string prop3)
        {
            string sqlStat;
            sqlStat = "select unitcategory ,internalname from ConnectionProperty where internalname in "
            + " ('" + prop1.Trim().Replace("'", "''") + "','" + prop2.Trim().Replace("'", "''") + "','" + prop3.Trim().Replace("'", "''") + "') ";
            return FillUsingAdapterAndReturnDataTable(sqlStat,"ConnetionProperty");
        }

        /// <summary>
        /// Joins each display property (table1) to the unit of its property's unit category
        /// (table2). unittype is parsed case-sensitively as an EnumUnitType name or number.
        /// Imperial selects UnitCategory.UnitIDImperial, and any other parsed value selects
        /// UnitIDMetric. The left join keeps display properties with no unit, leaving unit null.
        /// Rows are ordered by DisplayPropID.
        /// </summary>
        public DataTable GetDisplayProperty(string unittype)
        {
            string sqlStat;
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                sqlStat = "select  table1.*, table2.unit from";
                sqlStat = sqlStat + " (SELECT DisplayPropID , ConnectionDisplayPropertyInfo.PropertyID, isDesignProperty, Prefix , Suffix, ConnectionProperty.UnitCategory  , ShowUnit , PropIndex ,DisplayName ";
                sqlStat = sqlStat + " FROM ConnectionDisplayPropertyInfo , ConnectionProperty";
                sqlStat = sqlStat + " where ConnectionDisplayPropertyInfo.PropertyID = ConnectionProperty.PropertyID ) As table1 ";
                sqlStat = sqlStat + " Left  Join ";
                sqlStat = sqlStat + " (Select Unit.unit , UnitCategory.UnitCategoryID ,ConnectionProperty.PropertyID ";
                sqlStat = sqlStat + " From ConnectionProperty, Unit, UnitCategory ";
                if (Enum.TryParse<HyDrawSystem.Utilities.EnumUnitType>(unittype, out var unit))
                {
                    if ((short)unit == (short)HyDrawSystem.Utilities.EnumUnitType.Imperial)
                    {
                        sqlStat = sqlStat + "WHERE Unit.UnitId = UnitCategory.UnitIDImperial AND ";
                    }
                    else
                    {
                        sqlStat = sqlStat + "WHERE Unit.UnitId = UnitCategory.UnitIDMetric AND ";
                    }
                }
                // Links each unit category to the properties that use it; together with the unit
                // condition added just before, it picks one unit per property.
                sqlStat = sqlStat + " UnitCategory.UnitCategoryID = ConnectionProperty.UnitCategory) As table2 ";
                // table2 rows are matched back to display properties by PropertyID.
                sqlStat = sqlStat + " on table1.PropertyID  = table2.PropertyID ";
                sqlStat = sqlStat + " order by table1.DisplayPropID ";
                return FillUsingAdapterAndReturnDataTable(sqlStat,"DisplayPropertyInfo");
            }
            else
            {
                // Builds the same table1 and table2 join as the UseSQLLibrary branch.
                sqlStat = "select  table1.*, table2.unit from";
                sqlStat = sqlStat + " (SELECT DisplayPropID , ConnectionDisplayPropertyInfo.PropertyID, isDesignProperty, Prefix , Suffix, ConnectionProperty.UnitCategory  , ShowUnit , PropIndex ,DisplayName ";
                sqlStat = sqlStat + " FROM ConnectionDisplayPropertyInfo , ConnectionProperty ";
                sqlStat = sqlStat + " where ConnectionDisplayPropertyInfo.PropertyID = ConnectionProperty.PropertyID ) As table1 ";
                sqlStat = sqlStat + " Left  Join ";
                sqlStat = sqlStat + " (Select Unit.unit , UnitCategory.UnitCategoryID ,ConnectionProperty.PropertyID ";
                sqlStat = sqlStat + " From ConnectionProperty, Unit, UnitCategory ";
                if (Enum.TryParse<HyDrawSystem.Utilities.EnumUnitType>(unittype, out var unit2))
                {
                    if ((short)unit2 == (short)HyDrawSystem.Utilities.EnumUnitType.Imperial)
                    {
                        sqlStat = sqlStat + "WHERE Unit.UnitId = UnitCategory.UnitIDImperial AND ";
                    }
                    else
                    {
                        sqlStat = sqlStat + "WHERE Unit.UnitId = UnitCategory.UnitIDMetric AND ";
                    }
                }
                sqlStat = sqlStat + " UnitCategory.UnitCategoryID = ConnectionProperty.UnitCategory) As table2 ";
                sqlStat = sqlStat + " on table1.PropertyID  = table2.PropertyID ";
                sqlStat = sqlStat + " order by table1.DisplayPropID ";
                return FillUsingAdapterAndReturnDataTable(sqlStat, "DisplayPropertyInfo");
            }            
        }
    }
}
