/*
 * Maps entity classes to SQLite tables by reflection. AttributeMapping names each property's table
 * and column; StreamContext builds parameterized SELECT, INSERT, UPDATE and DELETE text from them
 * and asks SQLite for the table's primary key. CriteriaRetrieve and its Condition tree describe a
 * filtered read, numbering parameters @p0, @p1 and on in the order ToSql walks them. QueryRows
 * runs free SQL and binds the named parameters left in StreamContext.Parameters. All commands
 * share the context's one connection and, while Writeable, its transaction, which must be
 * committed before Close.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// Maps an entity property to a column of a table; Name is ColumnName unless set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName = "";
        public string ColumnName = "";
        private string _Name = "";
        public string Name
        {
            // Example: ColumnName "LOC_CODE" with no Name set reads as "LOC_CODE", and setting
            // Name to "" restores that fallback.
            get { return _Name == "" ? ColumnName : _Name; }
            set { _Name = value; }
        }
    }

    public class EntityObject
    {
        /// <summary>
        /// True once the object was read from or written to its table.
        /// </summary>
        public bool Verified = false;
    }

    /// <summary>
    /// The entity store over SQLite: one connection, a transaction while Writeable.
    /// </summary>
    public class StreamContext
    {
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;
        /// <summary>
        /// Named parameters that ZZQLite makes and the next QueryRows.Open binds.
        /// </summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public StreamContext(string dbName)
        {
            // The connection string comes from the named connectionStrings entry, and the
            // connection stays open until Close.
            _Connection = new SqliteConnection(ConfigurationManager.ConnectionStrings[dbName].ConnectionString);
            _Connection.Open();
        }
        public bool Writeable
        {
            get { return _Transaction != null; }
            // Setting true begins a transaction only once; setting false does nothing, so only
            // Commit or RollBack ends it.
            set { if (value && _Transaction == null) { _Transaction = _Connection.BeginTransaction(); } }
        }
        public void Commit()
        {
            if (_Transaction != null) { _Transaction.Commit(); _Transaction = null; }
        }
        public void RollBack()
        {
            if (_Transaction != null) { _Transaction.Rollback(); _Transaction = null; }
        }
        public void Close()
        {
            // Uncommitted work is rolled back here, so Commit must come before Close to keep it.
            RollBack();
            _Connection.Close();
        }
        /// <summary>
        /// A command in this context's transaction; values bind to @p0, @p1, ...
        /// </summary>
        public SqliteCommand CreateCommand(string cSql, params object[] values)
        {
            SqliteCommand objCommand = _Connection.CreateCommand();
            // Every command runs in the current transaction, or in none when not Writeable.
            objCommand.Transaction = _Transaction;
            objCommand.CommandText = cSql;
            for (int i = 0; i < values.Length; i++)
            {
                // Names follow position, so the SQL must use @p0 for the first value; a null value
                // is bound as DBNull, which is SQL NULL.
                objCommand.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return objCommand;
        }
        public static string Quote(string cName)
        {
            // Each dotted part is quoted on its own and inner quotes are doubled: T.C gives
            // "T"."C", and a"b gives "a""b".
            string[] wParts = cName.Split('.');
            for (int i = 0; i < wParts.Length; i++)
            {
                wParts[i] = "\"" + wParts[i].Replace("\"", "\"\"") + "\"";
            }
            return string.Join(".", wParts);
        }
        public List<string> KeyColumns(string cTable)
        {
            List<string> wKeys = new List<string>();
            using (SqliteCommand objCommand = CreateCommand("PRAGMA table_info(" + Quote(cTable) + ")"))
            using (SqliteDataReader objReader = objCommand.ExecuteReader())
            {
                while (objReader.Read())
                {
                    if (Convert.ToInt32(objReader["pk"]) > 0) { wKeys.Add(Convert.ToString(objReader["name"])); }
                }
            }
            return wKeys;
        }
        private static Dictionary<string, PropertyInfo> Mapping(Type objType, out string cTable)
        {
            // Keys are the column names from the attributes. The table name comes from the last
            // mapped property, so all mappings of one type are meant to name the same table; a
            // type with no mapped properties gives table "" and no columns.
            Dictionary<string, PropertyInfo> wColumns = new Dictionary<string, PropertyInfo>();
            cTable = "";
            foreach (PropertyInfo objProperty in objType.GetProperties())
            {
                AttributeMapping objMapping = (AttributeMapping)Attribute.GetCustomAttribute(objProperty, typeof(AttributeMapping));
                if (objMapping != null)
                {
                    wColumns[objMapping.ColumnName] = objProperty;
                    cTable = objMapping.TableName;
                }
            }
            return wColumns;
        }
        private string KeyWhere(EntityObject objEntity, string cTable, Dictionary<string, PropertyInfo> wColumns, List<object> wValues)
        {
            List<string> wTerms = new List<string>();
            foreach (string cKey in KeyColumns(cTable))
            {
                // Numbering continues from the values already gathered, so key parameters follow
                // any earlier ones. A key column with no mapped property throws
                // KeyNotFoundException.
                wTerms.Add(Quote(cKey) + " = @p" + wValues.Count);
                wValues.Add(wColumns[cKey].GetValue(objEntity, null));
            }
            return string.Join(" AND ", wTerms);
        }
        private List<EntityObject> Read(Type objType, Dictionary<string, PropertyInfo> wColumns, string cSql, List<object> wValues, EntityObject objTarget)
        {
            List<EntityObject> wEntitys = new List<EntityObject>();
            using (SqliteCommand objCommand = CreateCommand(cSql, wValues.ToArray()))
            using (SqliteDataReader objReader = objCommand.ExecuteReader())
            {
                while (objReader.Read())
                {
                    // With a target, every row is read into that same object. Without one, each
                    // row gets a new instance of the type, which therefore needs a public
                    // parameterless constructor.
                    EntityObject objEntity = objTarget ?? (EntityObject)Activator.CreateInstance(objType);
                    foreach (KeyValuePair<string, PropertyInfo> objColumn in wColumns)
                    {
                        // Every mapped column must be in the result. A NULL column leaves the
                        // property at its current value, and other values are converted to the
                        // property's type by Convert.ChangeType.
                        object wValue = objReader[objColumn.Key];
                        if (wValue != DBNull.Value)
                        {
                            objColumn.Value.SetValue(objEntity, Convert.ChangeType(wValue, objColumn.Value.PropertyType), null);
                        }
                    }
                    objEntity.Verified = true;
                    wEntitys.Add(objEntity);
                }
            }
            return wEntitys;
        }
        private List<EntityObject> Retrieve(CriteriaRetrieve objCriteria)
        {
            string cTable;
            Dictionary<string, PropertyInfo> wColumns = Mapping(objCriteria.EntityType, out cTable);
            List<object> wValues = new List<object>();
            string cWhere = objCriteria.NewCondition().ToSql(wValues);
            // OrderText already begins with a space when it is not empty; Top 0 adds no LIMIT.
            string cSql = "SELECT * FROM " + Quote(cTable) + (cWhere == "" ? "" : " WHERE " + cWhere) + objCriteria.OrderText
                + (objCriteria.Top > 0 ? " LIMIT " + objCriteria.Top : "");
            return Read(objCriteria.EntityType, wColumns, cSql, wValues, null);
        }
        public List<T> RetrieveEntitys<T>(CriteriaRetrieve objCriteria) where T : EntityObject
        {
            return Retrieve(objCriteria).ConvertAll<T>(delegate (EntityObject objEntity) { return (T)objEntity; });
        }
        /// <summary>
        /// The first entity that the criteria find, or null.
        /// </summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve objCriteria)
        {
            // Sets Top on the caller's criteria, so the object keeps a limit of 1 if it is reused.
            objCriteria.Top = 1;
            List<EntityObject> wEntitys = Retrieve(objCriteria);
            return wEntitys.Count > 0 ? wEntitys[0] : null;
        }
        /// <summary>
        /// Fills the entity from its row by key; Verified when the row exists.
        /// </summary>
        public void RetrieveEntity(EntityObject objEntity)
        {
            string cTable;
            Dictionary<string, PropertyInfo> wColumns = Mapping(objEntity.GetType(), out cTable);
            List<object> wValues = new List<object>();
            // The key values come from the entity's own properties. When no row matches, nothing
            // is set and Verified stays as it was.
            string cSql = "SELECT * FROM " + Quote(cTable) + " WHERE " + KeyWhere(objEntity, cTable, wColumns, wValues);
            Read(objEntity.GetType(), wColumns, cSql, wValues, objEntity);
        }
        /// <summary>
        /// INSERT when the entity is not Verified, else UPDATE by key. An unset date is stored as NULL.
        /// </summary>
        public void SaveChanges(EntityObject objEntity)
        {
            string cTable;
            Dictionary<string, PropertyInfo> wColumns = Mapping(objEntity.GetType(), out cTable);
            List<object> wValues = new List<object>();
            List<string> wNames = new List<string>();
            List<string> wParams = new List<string>();
            List<string> wSets = new List<string>();
            foreach (KeyValuePair<string, PropertyInfo> objColumn in wColumns)
            {
                object wValue = objColumn.Value.GetValue(objEntity, null);
                // MinValue, the unset date, is bound as NULL, matching how a NULL date reads back.
                if (wValue is DateTime && (DateTime)wValue == DateTime.MinValue) { wValue = null; }
                wNames.Add(Quote(objColumn.Key));
                wParams.Add("@p" + wValues.Count);
                wSets.Add(Quote(objColumn.Key) + " = @p" + wValues.Count);
                wValues.Add(wValue);
            }
            string cSql;
            if (!objEntity.Verified)
            {
                cSql = "INSERT INTO " + Quote(cTable) + " (" + string.Join(", ", wNames) + ") VALUES (" + string.Join(", ", wParams) + ")";
            }
            else
            {
                // SET uses @p0 to @pN-1 for all N mapped columns, and the key continues from @pN.
                // With LOCATBM's 13 columns and a one-column key, SET uses @p0 to @p12 and WHERE
                // uses @p13. Key columns are written back with their own current values.
                cSql = "UPDATE " + Quote(cTable) + " SET " + string.Join(", ", wSets) + " WHERE " + KeyWhere(objEntity, cTable, wColumns, wValues);
            }
            using (SqliteCommand objCommand = CreateCommand(cSql, wValues.ToArray()))
            {
                objCommand.ExecuteNonQuery();
            }
            // Set after either statement, so a second SaveChanges on the same object updates
            // instead of inserting again.
            objEntity.Verified = true;
        }
        public void DeleteEntity(EntityObject objEntity)
        {
            string cTable;
            Dictionary<string, PropertyInfo> wColumns = Mapping(objEntity.GetType(), out cTable);
            List<object> wValues = new List<object>();
            string cSql = "DELETE FROM " + Quote(cTable) + " WHERE " + KeyWhere(objEntity, cTable, wColumns, wValues);
            using (SqliteCommand objCommand = CreateCommand(cSql, wValues.ToArray()))
            {
                objCommand.ExecuteNonQuery();
            }
            // Cleared so that a later SaveChanges inserts the row again.
            objEntity.Verified = false;
        }
    }

    public class CriteriaRetrieve
    {
        public Type EntityType;
        /// <summary>
        /// The most rows to read; 0 reads all.
        /// </summary>
        public int Top = 0;
        private Condition _Condition = new Condition();
        private List<string> _Orders = new List<string>();

        public CriteriaRetrieve(Type objType)
        {
            EntityType = objType;
        }
        /// <summary>
        /// The root condition.
        /// </summary>
        public Condition NewCondition()
        {
            // Always the same object, so conditions added through it build up across calls; child
            // groups come from Condition.NewCondition.
            return _Condition;
        }
        public void OrderBy(string cColumn, bool bAsc)
        {
            // The column is quoted, so a dotted name sorts by table and column; orders apply in
            // the order they were added.
            _Orders.Add(StreamContext.Quote(cColumn) + (bAsc ? " ASC" : " DESC"));
        }
        public string OrderText
        {
            get { return _Orders.Count == 0 ? "" : " ORDER BY " + string.Join(", ", _Orders); }
        }
    }

    /// <summary>
    /// A condition's own terms are ANDed; its non-empty children are ORed together, and that group is
    /// ANDed with the terms.
    /// </summary>
    public class Condition
    {
        private List<string[]> _Terms = new List<string[]>();
        private List<object> _Values = new List<object>();
        private List<Condition> _Children = new List<Condition>();

        private void AddTerm(string cColumn, string cBefore, string cAfter, object wValue)
        {
            // A term keeps the text before and after the parameter name. ToSql chooses the name
            // itself, so one tree can be rendered after other values.
            _Terms.Add(new string[] { StreamContext.Quote(cColumn) + cBefore, cAfter });
            _Values.Add(wValue);
        }
        public void Equals(string cColumn, object wValue)
        {
            AddTerm(cColumn, " = ", "", wValue);
        }
        public void GreaterThan(string cColumn, object wValue)
        {
            AddTerm(cColumn, " > ", "", wValue);
        }
        public void LessThan(string cColumn, object wValue)
        {
            AddTerm(cColumn, " < ", "", wValue);
        }
        /// <summary>
        /// The column contains the value (LIKE); ignored when the column is empty.
        /// </summary>
        public void Expression(string cColumn, object wValue)
        {
            // Renders as "C" LIKE '%' || @pN || '%', so the value matches anywhere in the column.
            if (cColumn != "") { AddTerm(cColumn, " LIKE '%' || ", " || '%'", wValue); }
        }
        public Condition NewCondition()
        {
            Condition objCondition = new Condition();
            _Children.Add(objCondition);
            return objCondition;
        }
        public string ToSql(List<object> wValues)
        {
            List<string> wParts = new List<string>();
            for (int i = 0; i < _Terms.Count; i++)
            {
                // Parameters are numbered from wValues.Count, so this node's values follow
                // whatever the caller or earlier siblings added.
                wParts.Add(_Terms[i][0] + "@p" + wValues.Count + _Terms[i][1]);
                wValues.Add(_Values[i]);
            }
            List<string> wOrs = new List<string>();
            foreach (Condition objChild in _Children)
            {
                string cChild = objChild.ToSql(wValues);
                if (cChild != "") { wOrs.Add("(" + cChild + ")"); }
            }
            // Example: terms A and B with children (x), an empty one and (y) give A AND B AND ((x)
            // OR (y)). A node with no terms and no non-empty children gives "", which Retrieve
            // turns into no WHERE.
            if (wOrs.Count > 0) { wParts.Add("(" + string.Join(" OR ", wOrs) + ")"); }
            return string.Join(" AND ", wParts);
        }
    }

    /// <summary>
    /// A forward reader over CommandText, with the context's pending Parameters; Top (0 = all) caps it.
    /// </summary>
    public class QueryRows
    {
        public string CommandText = "";
        public int Top = 0;
        private StreamContext _Trans;
        private SqliteCommand _Command;
        private SqliteDataReader _Reader;
        private bool _HasRow = false;
        private int _Count = 0;

        public QueryRows(StreamContext objTrans)
        {
            _Trans = objTrans;
        }
        public void Open()
        {
            _Command = _Trans.CreateCommand(CommandText);
            // Every pending parameter is bound and the list is then cleared, so parameters made
            // for one query never reach a later one.
            foreach (KeyValuePair<string, object> objParameter in _Trans.Parameters)
            {
                _Command.Parameters.AddWithValue(objParameter.Key, objParameter.Value);
            }
            _Trans.Parameters.Clear();
            _Reader = _Command.ExecuteReader();
            // Reads the first row at once, so EOF is valid right after Open.
            _HasRow = _Reader.Read();
            _Count = 0;
        }
        public bool EOF
        {
            // Top counts MoveNext calls: with Top 2, EOF turns true after the second MoveNext even
            // if rows remain.
            get { return !_HasRow || (Top > 0 && _Count >= Top); }
        }
        public object this[int nIndex]
        {
            // Reads the current row by column position; it only has meaning while EOF is false.
            get { return _Reader.GetValue(nIndex); }
        }
        public void MoveNext()
        {
            _Count++;
            _HasRow = _Reader.Read();
        }
        public void Close()
        {
            // Disposes only the reader and the command; the connection stays with the
            // StreamContext.
            _Reader.Dispose();
            _Command.Dispose();
        }
    }
}
