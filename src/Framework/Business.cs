/*
 * Holds the data-backed services that screens call. Each BLogic subclass queries one ZZ
 * configuration table through ZZGeneral.Rows, using the shared Trans and ZZLOGON_ID that the
 * caller sets before any call. ZZSQLStatement loads a stored query into a ZZQLite, which gathers
 * filters as named parameters on Trans.Parameters and builds the SELECT in Make; a QueryRows
 * opened on the same Trans then binds and clears them. ZZCaptions and XLiveManagement open their
 * own short-lived context from DbName instead.
 */
using System;
using System.Collections.Generic;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string ZZLOGON_ID = "";
    }

    /// <summary>
    /// ZZSETTING: the user's row before the global one (LOGON_ID ''); true when the value is YES.
    /// </summary>
    public class ZZSetting : BLogic
    {
        public bool getBoolean(string cCode, string cDefault)
        {
            // ORDER BY LOGON_ID DESC puts the user's row before the global '' row, since '' sorts
            // lowest. The default is compared the same case-insensitive way, so a default of "yes"
            // gives true when no row exists.
            List<VContexts> wRows = ZZGeneral.Rows(Trans, "SELECT SET_VALUE FROM ZZSETTING WHERE SET_CODE = @p0 AND LOGON_ID IN (@p1, '') ORDER BY LOGON_ID DESC", cCode, ZZLOGON_ID);
            return (wRows.Count > 0 ? wRows[0]["SET_VALUE"] : cDefault).ToUpper() == "YES";
        }
    }

    public class ZZDefault : BLogic
    {
        public string UID_CODE = "";

        /// <summary>
        /// The value when not empty, else the column's DEFAULT_VALUE in ZZDEFAULT, else the value.
        /// </summary>
        public string getDefault(string cColumn, string cValue)
        {
            // A non-empty value always wins; only null or "" looks up ZZDEFAULT, and with no row
            // the original null or "" comes back.
            if (!string.IsNullOrEmpty(cValue)) { return cValue; }
            List<VContexts> wRows = ZZGeneral.Rows(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, cColumn);
            return wRows.Count > 0 ? wRows[0]["DEFAULT_VALUE"] : cValue;
        }
    }

    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string cUid, string cLogonId, string cRight)
        {
            // True only when an exact row exists for screen, user and right; no row means no
            // access.
            return ZZGeneral.Rows(Trans, "SELECT 1 FROM ZZDOCSAUTH WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", cUid, cLogonId, cRight).Count > 0;
        }
    }

    /// <summary>
    /// The user's ZZDATAAUTH row for TABLE_NAME; rows whose ZSECURITY_RIGHT is above its SECURITY_RIGHT
    /// (0 without a row) are out of reach.
    /// </summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME = "";
        public VContexts ACCESS_AUTH = new VContexts();

        /// <summary>
        /// Must run before the condition methods. Until then ACCESS_AUTH is empty, SECURITY_RIGHT
        /// reads as 0, and only rows with ZSECURITY_RIGHT below 1 pass.
        /// </summary>
        public void DataAccessRight()
        {
            List<VContexts> wRows = ZZGeneral.Rows(Trans, "SELECT * FROM ZZDATAAUTH WHERE TABLE_NAME = @p0 AND LOGON_ID = @p1", TABLE_NAME, ZZLOGON_ID);
            ACCESS_AUTH = wRows.Count > 0 ? wRows[0] : new VContexts();
        }
        public void AccessCondition(Condition objCondition)
        {
            // The +1 turns "less than" into "at most": with SECURITY_RIGHT 3 the term is
            // ZSECURITY_RIGHT < 4, so levels up to 3 pass; a non-numeric value reads as 0.
            objCondition.LessThan("ZSECURITY_RIGHT", ACCESS_AUTH.getInteger("SECURITY_RIGHT") + 1);
        }
        public void UpdateCondition(Condition objCondition)
        {
            // Updates and deletes are limited by the same rule as reads.
            AccessCondition(objCondition);
        }
        public void DeleteCondition(Condition objCondition)
        {
            AccessCondition(objCondition);
        }
    }

    public class ZZCOLUMN : BLogic
    {
        public bool PK_COLUMN_BIT = false;

        public void getDefault(string cTable, string cColumn)
        {
            // True only when the column is part of the table's primary key, compared
            // case-sensitively with the names SQLite reports.
            PK_COLUMN_BIT = Trans.KeyColumns(cTable).Contains(cColumn);
        }
    }

    public class ZZHDKeyLib : BLogic
    {
    }

    /// <summary>
    /// Reads a ZZSQL query (SQL_COLUMNS a ';'-list of TABLE.COLUMN, SQL_FROM, SQL_ORDER) into oZZQLite.
    /// </summary>
    public class ZZSQLStatement : BLogic
    {
        public string UID_CODE = "";
        public int Restrict = 0;
        public ZZQLite oZZQLite;

        public void Process(string cUsqlCode)
        {
            // Throws when no ZZSQL row has the code, since [0] is read from an empty list.
            VContexts objSql = ZZGeneral.Rows(Trans, "SELECT * FROM ZZSQL WHERE USQL_CODE = @p0", cUsqlCode)[0];
            oZZQLite = new ZZQLite();
            oZZQLite.Trans = Trans;
            oZZQLite.Restrict = Restrict;
            oZZQLite.SQL_FROM = objSql["SQL_FROM"];
            oZZQLite.SQL_ORDER = objSql["SQL_ORDER"];
            foreach (string cColumn in objSql["SQL_COLUMNS"].Split(';'))
            {
                if (cColumn == "") { continue; }
                AttributeMapping objMapping = new AttributeMapping();
                // The text before the last dot is the table and the rest is the column.
                // "LOCATBM.LOC_CODE" gives LOCATBM and LOC_CODE, "LOC_CODE" gives table ""
                // (LastIndexOf -1 is raised to 0), and "A.B.C" gives A.B and C.
                objMapping.TableName = cColumn.Substring(0, Math.Max(cColumn.LastIndexOf('.'), 0));
                objMapping.ColumnName = cColumn.Substring(cColumn.LastIndexOf('.') + 1);
                oZZQLite.AttributeMappings.Add(objMapping);
            }
        }
    }

    public class ZZQLite
    {
        public StreamContext Trans;
        public int Restrict = 0;
        public string SQL_FROM = "";
        public string SQL_ORDER = "";
        public string SQLStatement = "";
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
        private List<string> _Wheres = new List<string>();

        /// <summary>
        /// The column contains the value; in mode ZZLOOKUP_ANY_COLUMN cColumns is a ';'-list, any of
        /// which may. Skipped when the columns or the value are empty.
        /// </summary>
        public void AddXWhereClause(string cMode, string cColumns, string cValue)
        {
            if (string.IsNullOrEmpty(cColumns) || string.IsNullOrEmpty(cValue)) { return; }
            // Naming by the count of pending parameters gives each call a fresh name: @q0, @q1,
            // and so on. The value is bound once and shared by every column term.
            string cName = "@q" + Trans.Parameters.Count;
            List<string> wTerms = new List<string>();
            foreach (string cColumn in cMode == "ZZLOOKUP_ANY_COLUMN" ? cColumns.Split(';') : new string[] { cColumns })
            {
                if (cColumn != "") { wTerms.Add(StreamContext.Quote(cColumn) + " LIKE '%' || " + cName + " || '%'"); }
            }
            // When every list entry is empty, no clause is added and no parameter is bound.
            if (wTerms.Count == 0) { return; }
            Trans.Parameters[cName] = cValue;
            _Wheres.Add("(" + string.Join(" OR ", wTerms) + ")");
        }
        public void Make()
        {
            // Clauses are ANDed. Example: columns T.A and B, one lookup clause, SQL_ORDER "B" and
            // Restrict 10 give SELECT "T"."A", "B" FROM ... WHERE (...) ORDER BY B LIMIT 10.
            // Restrict 0 adds no LIMIT.
            List<string> wColumns = new List<string>();
            foreach (AttributeMapping objMapping in AttributeMappings)
            {
                wColumns.Add(StreamContext.Quote(objMapping.TableName == "" ? objMapping.ColumnName : objMapping.TableName + "." + objMapping.ColumnName));
            }
            SQLStatement = "SELECT " + string.Join(", ", wColumns) + " FROM " + SQL_FROM
                + (_Wheres.Count > 0 ? " WHERE " + string.Join(" AND ", _Wheres) : "")
                + (SQL_ORDER != "" ? " ORDER BY " + SQL_ORDER : "")
                + (Restrict > 0 ? " LIMIT " + Restrict : "");
        }
    }

    /// <summary>
    /// The captions of ZZCAPTION; a missing caption reads as its label.
    /// </summary>
    public class ZZCaptions
    {
        public string DbName = "";
        private VContexts _Captions = new VContexts();

        public void LoadCaption()
        {
            // Opens and closes its own context on DbName, so DbName must be set first. A later row
            // with the same UID_CODE and LABEL_ID overwrites an earlier one.
            StreamContext objTrans = new StreamContext(DbName);
            foreach (VContexts objRow in ZZGeneral.Rows(objTrans, "SELECT * FROM ZZCAPTION"))
            {
                _Captions[objRow["UID_CODE"] + "." + objRow["LABEL_ID"]] = objRow["CAPTION"];
            }
            objTrans.Close();
        }
        public string Caption(string cUid, string cLabel)
        {
            string wCaption = _Captions[cUid + "." + cLabel];
            // Both a missing key and an empty caption fall back to the label, because VContexts
            // reads an absent key as "".
            return wCaption == "" ? cLabel : wCaption;
        }
    }

    /// <summary>
    /// The live blocks of ZZLIVE: the session that a block stands for (LOGON_ID, LOGON_LANG).
    /// </summary>
    public class XLiveManagement
    {
        /// <summary>
        /// One shared instance per process; its DbName must be set before the indexer is used.
        /// </summary>
        private static XLiveManagement _Instance = new XLiveManagement();
        public string DbName = "";

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }
        public VContexts this[string cLiveBlock]
        {
            get
            {
                // Each lookup opens, queries and closes a fresh context; an unknown block gives an
                // empty VContexts whose fields all read as "".
                StreamContext objTrans = new StreamContext(DbName);
                List<VContexts> wRows = ZZGeneral.Rows(objTrans, "SELECT * FROM ZZLIVE WHERE LIVE_BLOCK = @p0", cLiveBlock);
                objTrans.Close();
                return wRows.Count > 0 ? wRows[0] : new VContexts();
            }
        }
    }

    /// <summary>
    /// The screen's custom fields, ZZCDF rows by ORDINAL.
    /// </summary>
    public class ZZCDF : BLogic
    {
        public string UID_CODE = "";
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = ZZGeneral.Rows(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    public class XDepend : BLogic
    {
        public string UID_CODE = "";
        public List<VContexts> Depends = new List<VContexts>();

        public void Process()
        {
            Depends = ZZGeneral.Rows(Trans, "SELECT * FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    public class XOption : BLogic
    {
        public string UID_CODE = "";
    }
}
