/*
 * Declares the LOCATBM row that StreamContext maps by reflection. Each AttributeMapping gives the
 * table and column that a property is read from and written to, and StreamContext takes the table
 * name from these attributes. Strings start as "", so an entity that was never read holds no null.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of LOCATBM, the locations.
    /// </summary>
    public class LOCATBMEntity : EntityObject
    {
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "LOC_CODE")]
        public string LOC_CODE { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "LOC_NAME01")]
        public string LOC_NAME01 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE { get; set; }
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZADD_USER")]
        public string ZADD_USER { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE { get; set; }
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6 { get; set; } = "";
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "ZSECURITY_RIGHT")]
        public Int32 ZSECURITY_RIGHT { get; set; }
    }
}
