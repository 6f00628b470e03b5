/*
 * Supplies the shared plumbing: VContexts, a string bag that reads absent keys as "" and that
 * ZZGeneral.Rows fills once per result row. It also holds request and configuration lookups,
 * tracing to standard error, and Wxf, which collects a list's rows one at a time. Spliter parses
 * keyed text into a VContexts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Mono.Data.Sqlite;

namespace Ixlelin.Framework
{
    public class LogisticException : Exception
    {
        public string Name = "";
        public string Logistic = "";
        public string Refx = "";

        public LogisticException(string cName, string cLogistic) : this(cName, cLogistic, "")
        {
        }
        /// <summary>
        /// The message passed to Exception is cLogistic, so Message and Logistic carry the same
        /// text; the two-argument form leaves Refx as "".
        /// </summary>
        public LogisticException(string cName, string cLogistic, string cRefx) : base(cLogistic)
        {
            Name = cName;
            Logistic = cLogistic;
            Refx = cRefx;
        }
    }

    /// <summary>
    /// Writes to standard error: Debug only while IXLELIN_DEBUG_LOG, Error always.
    /// </summary>
    public class ZZTrace
    {
        /// <summary>
        /// A process-wide switch, off unless set; Error ignores it.
        /// </summary>
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string cFile, string cText)
        {
            if (IXLELIN_DEBUG_LOG) { Console.Error.WriteLine(cFile + " " + cText); }
        }
        public static void Error(string cFile, object objError)
        {
            Console.Error.WriteLine(cFile + " " + objError);
        }
    }

    /// <summary>
    /// A bag of strings; an absent key reads as "".
    /// </summary>
    public class VContexts
    {
        public Dictionary<string, string> Items = new Dictionary<string, string>();

        public string this[string cKey]
        {
            get
            {
                string wValue;
                return Items.TryGetValue(cKey, out wValue) ? wValue : "";
            }
            // A null value is stored as "", so reading never gives null.
            set { Items[cKey] = value ?? ""; }
        }
        public int Count
        {
            get { return Items.Count; }
        }
        public string getValue(string cKey)
        {
            return this[cKey];
        }
        public int getInteger(string cKey)
        {
            int nValue;
            // TryParse leaves 0 on failure, so an absent, empty or non-numeric value reads as 0.
            int.TryParse(this[cKey], out nValue);
            return nValue;
        }
        public bool getBoolean(string cKey)
        {
            // Case-insensitive: "yes", "y", "1" and "true" are true; anything else, including an
            // absent key, is false.
            string wValue = this[cKey].ToUpper();
            return wValue == "YES" || wValue == "Y" || wValue == "1" || wValue == "TRUE";
        }
        public void setValue(string cKey, string cValue)
        {
            this[cKey] = cValue;
        }
    }

    public class XEventArgs
    {
        public string UDEF_CODE = "";
        public string Events = "";
        public string STATUS_CODE = "";
        public string Sender = "";
        public int Top = 0;
        public VContexts Data = new VContexts();
    }

    public class ZZGeneral
    {
        public static string Base64Encoder(string cText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(cText));
        }
        /// <summary>
        /// A field of the current request, "" when absent.
        /// </summary>
        public static string XRequest(string cName)
        {
            // Empty outside a request, and empty when the name is not found.
            return HttpContext.Current == null ? "" : HttpContext.Current.Request[cName] ?? "";
        }
        public static string DbName()
        {
            // Null when the DbName app setting is absent.
            return ConfigurationManager.AppSettings["DbName"];
        }
        /// <summary>
        /// The rows of a query, values bound to @p0, @p1, ...
        /// </summary>
        public static List<VContexts> Rows(StreamContext objTrans, string cSql, params object[] values)
        {
            List<VContexts> wRows = new List<VContexts>();
            using (SqliteCommand objCommand = objTrans.CreateCommand(cSql, values))
            using (SqliteDataReader objReader = objCommand.ExecuteReader())
            {
                while (objReader.Read())
                {
                    VContexts objRow = new VContexts();
                    for (int i = 0; i < objReader.FieldCount; i++)
                    {
                        // Every value becomes a string, and a NULL column becomes "" through
                        // Convert.ToString. When two result columns share a name, the later value
                        // is kept.
                        objRow[objReader.GetName(i)] = Convert.ToString(objReader.GetValue(i));
                    }
                    wRows.Add(objRow);
                }
            }
            return wRows;
        }
        /// <summary>
        /// True when the comma list holds the value.
        /// </summary>
        public static bool Holds(string cList, string cValue)
        {
            // Matches whole items without trimming: "A,B" holds "B", but "A, B" does not.
            return Array.IndexOf(cList.Split(','), cValue) >= 0;
        }
    }

    public class XConvert
    {
        public string ZZLiveBlock = "";
        public StreamContext Trans;

        public string ToString(object objValue)
        {
            return objValue == null ? "" : Convert.ToString(objValue);
        }
        /// <summary>
        /// "" for an unset date, else yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public string ToDateTimeString(DateTime dValue)
        {
            // DateTime.MinValue is the unset date, the value that a NULL date column leaves in an
            // entity.
            return dValue == DateTime.MinValue ? "" : dValue.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>
    /// A list's declared columns and its rows; each row holds its cells by column name and its key under PK_DATA.
    /// </summary>
    public class Wxf
    {
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<VContexts> Rows = new List<VContexts>();
        private VContexts _Row = new VContexts();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }
        public void XDeclare(AttributeMapping objMapping)
        {
            Columns.Add(objMapping);
        }
        public void XDeclareFinal()
        {
        }
        public void AddNew()
        {
            // Starts a fresh row. Update adds this row object itself, so AddNew must come before
            // each new row, or one object is added twice.
            _Row = new VContexts();
        }
        public object this[string cName]
        {
            get { return _Row[cName]; }
            // Cells are kept as strings, and null becomes "".
            set { _Row[cName] = Convert.ToString(value); }
        }
        public string PK_DATA
        {
            get { return _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }
        public void Update()
        {
            Rows.Add(_Row);
        }
    }
}

namespace Ixlelin.Framework.Util
{
    public class Util
    {
        public static bool IsNullOrEmpty(string cText)
        {
            return string.IsNullOrEmpty(cText);
        }
    }

    /// <summary>
    /// Splits "key=value|key=value" (each part Base64 when DecodeBase64) into Values.
    /// </summary>
    public class Spliter
    {
        public char Separator = '|';
        public char Separatorb = '=';
        public bool DecodeBase64 = false;
        public VContexts Values = new VContexts();
        private string _Text;

        public Spliter(string cText)
        {
            _Text = cText ?? "";
        }
        public void Split()
        {
            // Only the first Separatorb splits, and a part without it or starting with it is
            // dropped: "a=1|b=x=y|=z|c" gives a "1" and b "x=y". With DecodeBase64, a part that is
            // not Base64 throws FormatException.
            foreach (string cPart in _Text.Split(Separator))
            {
                string wPart = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(cPart)) : cPart;
                int nIndex = wPart.IndexOf(Separatorb);
                if (nIndex > 0) { Values[wPart.Substring(0, nIndex)] = wPart.Substring(nIndex + 1); }
            }
        }
        public string this[string cKey]
        {
            get { return Values[cKey]; }
        }
    }
}
