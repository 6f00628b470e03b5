/*
 * Maintains location master records in the LOCATBM table, where each record is keyed by LOC_CODE
 * and carries a name in LOC_NAME01. Initialize copies the caller's transaction, live block and
 * logon id into the helper objects, so it belongs before any other call. Each operation first
 * checks the document permission for screen UID02150A. Problems are added to the entity's
 * Exceptions list instead of being thrown, and the same entity is handed back. Search fills a
 * result grid, Retrieves moves through single records by LOC_CODE, and AddNew, Update and Delete
 * write through Trans with data-permission conditions applied.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Entity;

namespace Ixlelin.UserPanel
{/// <summary>
 /// PROGRAM : UID02150AM 
 /// TITLE   : IxleLin UM.. LOC.. Upkeep
 /// GROUP   : IxleLin
 /// IXLELIN_EDITION=MIN
 /// </summary>
    public class UID02150AM : Ixlelin.Framework.Business.BLogic
    {
        /// <summary>
        /// Tag passed to ZZTrace.Debug so the trace lines written by Retrieves can be told apart.
        /// </summary>
        private const string ZFILE_NAME = "UID02150AM";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Shared with Update and Delete, which each replace it before use; Retrieves declares a
        /// local of the same name, so its criteria never reach this field.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity = null;
        private List<EntityObject> objEntityContainer = null;
        /// <summary>
        /// Set afresh by Retrieves, Update and Delete before they add filters, so no filter carries
        /// over from one call to the next.
        /// </summary>
        private Condition objCondition = null;
        
        private ZZDefault objDefault = new ZZDefault();
        private ZZDataPermission _DataPermission = new ZZDataPermission();
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        private ZZSetting _Setting = new ZZSetting();
        private XConvert _Convert = new XConvert();

        public UID02150AM()
        {
            // The default helper gets the same screen code that the permission checks and the SQL
            // lookup in Search use.
            objDefault.UID_CODE = "UID02150A";
        }
        
        /// <summary>
        ///  Trans 관련 빈도가 조금 많은 부분에 대한 초기화 내용정의함.
        ///   
        /// </summary>
        public void Initialize()
        {
            // The helpers are created empty with the fields, so until these assignments run they
            // hold no transaction or logon id.
            objDefault.ZZLiveBlock = this.ZZLiveBlock;
            objDefault.Trans = this.Trans;
            objDefault.ZZLOGON_ID  = this.ZZLOGON_ID;
            
            _Convert.ZZLiveBlock  = this.ZZLiveBlock;
            _Convert.Trans = this.Trans;
            
            _DataPermission.ZZLiveBlock = this.ZZLiveBlock;
            _DataPermission.Trans = this.Trans;
            _DataPermission.TABLE_NAME = "LOCATBM";
            _DataPermission.ZZLOGON_ID = this.ZZLOGON_ID;
            // Loads the data access rights for LOCATBM once here; Retrieves later turns them into
            // query restrictions through AccessCondition.
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = this.ZZLiveBlock;
            _DocsPermission.Trans = this.Trans;
            _Setting.ZZLOGON_ID = this.ZZLOGON_ID;
            _Setting.Trans = this.Trans;
        }
        
        /// <summary>
        /// 데이터 검증 함수.
        /// 테이블 설계시에 설정한 NOT NULL 필드들에 대해서 사전에 체크함.
        /// </summary>
        public UID02150AE Verify(UID02150AE _Entity)
        {
            // Trimming first means a code of only spaces counts as missing, and the trimmed value
            // is what AddNew stores; a null LOC_CODE makes Trim throw a NullReferenceException.
            _Entity.LOC_CODE = _Entity.LOC_CODE.Trim();
            if (Util.IsNullOrEmpty(_Entity.LOC_CODE))
            {
                // Errors are collected rather than returned at once, so one call can report both a
                // missing code and a missing name.
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataMiss",""));
            }
            
            if (Util.IsNullOrEmpty(_Entity.LOC_NAME01))
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_NAME01", "DataMiss",""));
            }
            return _Entity;
        }
        /// <summary>
        /// Returns a new list, but it holds the same entity objects, each changed in place by the
        /// single-entity Verify.
        /// </summary>
        public List<UID02150AE> Verify(List<UID02150AE> _Entitys)
        {
            List<UID02150AE> _ReturnEntitys = new List<UID02150AE>();
            foreach (UID02150AE _Entity in _Entitys)
            {
                _ReturnEntitys.Add(Verify(_Entity));
            }
            return _ReturnEntitys;
        }

        /// <summary>
        /// 데이타 초기 값 getting.
        /// </summary>
        public UID02150AE Default(UID02150AE _Entity)
        {
            // Each field passes its current value to the default helper and takes back whatever
            // the helper returns.
            _Entity.LOC_CODE = objDefault.getDefault("LOC_CODE", _Entity.LOC_CODE);
            _Entity.LOC_NAME01 = objDefault.getDefault("LOC_NAME01", _Entity.LOC_NAME01);
            return _Entity;
        }
        public List<UID02150AE> Default(List<UID02150AE> _Entitys)
        {
            List<UID02150AE> _ReturnEntitys = new List<UID02150AE>();
            foreach (UID02150AE _Entity in _Entitys)
            {
                _ReturnEntitys.Add(Default(_Entity));
            }
            return _ReturnEntitys;
        }
       /// <summary>
        /// Down Sizing 목록을 위한 검색 함수.
        /// </summary>
        public UID02150AE Search(XEventArgs objEventArgs, UID02150AE _Entity)
        {
            //
            // Step #1 : Access Right Validate.
            //
            if (!_DocsPermission.AccessRight("UID02150A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02150A", "NotAccessRight", ""));
                return _Entity;
            }
            
            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = this.Trans;
            objZZSQLStatement.UID_CODE = "UID02150A";
            objZZSQLStatement.ZZLiveBlock = this.ZZLiveBlock;
            // One row more than the page asks for: with Top of 20 the statement is limited to 21
            // rows.
            objZZSQLStatement.Restrict = objEventArgs.Top + 1;
            objZZSQLStatement.Process("QID02150A");
            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;
                // Up to three column/value filter pairs (T1/V1, T2/V2, T3/V3) from the event data
                // are added. Make builds the SQL from them, so every clause must be added before
                // it runs, and SQLStatement is read only after it.
                objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
                objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
                objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
                objZZQLite.Make();
            // Data 영역 생성.
            QueryRows objQueryRows = new QueryRows(this.Trans);
            objQueryRows.CommandText = objZZQLite.SQLStatement;
            // The reader reads as many rows as the statement's Restrict: the page and one more.
            objQueryRows.Top = objZZSQLStatement.Restrict;
            objQueryRows.Open();
            
            // wxf 생성.
            Wxf objWxf = new Wxf();
            // Grid columns are declared in AttributeMappings order, between XDeclareStart and
            // XDeclareFinal, before any row is added.
            objWxf.XDeclareStart();
            foreach (AttributeMapping cParameter in objZZQLite.AttributeMappings)
            {
                objWxf.XDeclare(cParameter);
            }
            objWxf.XDeclareFinal();

            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN(); objZZCOLUMN.Trans = this.Trans;

            string wPK_DATA = null;
            while (!objQueryRows.EOF)
            {
                // The key string is reset for each row, so PK_DATA holds only the keys of the
                // current row.
                wPK_DATA = "";
                objWxf.AddNew();
                int nIndex = 0;
                foreach (AttributeMapping cParameter in objZZQLite.AttributeMappings)
                {
                    // Values are read by position, which relies on the query's column order
                    // matching the AttributeMappings order.
                    Object wValue = objQueryRows[nIndex];
                    objWxf[cParameter.Name] = wValue;

                    //key Data 지정.
                    objZZCOLUMN.getDefault(cParameter.TableName, cParameter.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (wPK_DATA != "")
                        {
                            wPK_DATA += "|";
                        }
                        // Each key column becomes Base64 of "COLUMN=value", and the parts are
                        // joined with '|'. A LOC_CODE of A01 gives Base64("LOC_CODE=A01"), and two
                        // key columns give "x|y". Base64 output never contains '|', so the
                        // separator can't be confused with data. A null value gives "COLUMN=".
                        wPK_DATA += ZZGeneral.Base64Encoder(cParameter.ColumnName + "=" + wValue);
                    }

                    nIndex++;
                }
                objWxf.PK_DATA = wPK_DATA;
                objWxf.Update();
                objQueryRows.MoveNext();
            }
            objQueryRows.Close();
            // The reader is closed before the filled grid is attached to the returned entity.
            _Entity.Wxf = objWxf;
            return _Entity;
        }

        
        /// <summary>
        /// Down Sizing 목록을 위한 검색 함수.
        /// </summary>
        public UID02150AE Retrieves(XEventArgs objEventArgs, UID02150AE _Entity)
        {
            //
            // Step #1 : Access Right Validate.
            //
            if (!_DocsPermission.AccessRight("UID02150A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02150A", "NotAccessRight", ""));
                return _Entity;
            }
            // Criteria 생성
            CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(LOCATBMEntity));
            // Retrieves only ever uses the first entity it gets back, whatever Top is.
            objRetrieveEntity.Top = objEventArgs.Top;
            objCondition = objRetrieveEntity.NewCondition();
                        
             // bAsc sets the base sort direction; every mode below either keeps it or reverses it,
             // so that row 0 is the wanted record.
             Boolean bAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");

             // UDEF_CODE picks the navigation mode. FIRST takes the lowest code in the base
             // direction. LAST reverses the order, so the first row is the last record.
             switch ( objEventArgs.UDEF_CODE)
            {
                case "FIRST":
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);
                    break;
                case "LAST":
                    objRetrieveEntity.OrderBy("LOC_CODE", !bAsc);
                    break;
                case "NEXT":
                    // A non-empty P_DATA takes priority over LOC_CODE as the starting point. With
                    // ascending order and a start of "B", the filter is LOC_CODE > "B" sorted
                    // ascending, so row 0 is the next code after "B".
                    if (_Entity.P_DATA == "")
                    {
                        if (bAsc)
                        {
                                objCondition.GreaterThan("LOC_CODE", _Entity.LOC_CODE); 
                        }
                        else
                        {
                                objCondition.LessThan("LOC_CODE", _Entity.LOC_CODE);
                        }
                    }
                    else
                    {
                        if ( bAsc)
                        {
                                objCondition.GreaterThan("LOC_CODE", _Entity.P_DATA);
                        }
                        else
                        {
                                objCondition.LessThan("LOC_CODE", _Entity.P_DATA);
                        }
                    }
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);
                    break;
                case "PREV":
                    // Uses the opposite comparison and reverses the order. With ascending order
                    // and current code "C", the filter is LOC_CODE < "C" sorted descending, so "B"
                    // comes before "A".
                    if (bAsc)
                    {
                        objCondition.LessThan("LOC_CODE", _Entity.LOC_CODE);
                    }
                    else
                    {
                            objCondition.GreaterThan("LOC_CODE", _Entity.LOC_CODE);
                    }
                    objRetrieveEntity.OrderBy("LOC_CODE", !bAsc);
                    break;
                case "CANCEL":
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);
                    break;
                case "LOOKUP":
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
                    string wLOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string wLOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];
                    // A ';' is added before splitting, so "A;B" yields "A", "B" and a trailing
                    // empty entry, and the loop visits all three with the same LOOKUP_DATA.
                    wLOOKUP_COLUMN_NAME += ";";
                    string[] wLOOKUP_COLUMN_NAMES = wLOOKUP_COLUMN_NAME.Split(new char[] { ';' });

                    for (int i = 0; i < wLOOKUP_COLUMN_NAMES.Length;i++)
                    {
                        String wLOOKUP_COLUMN_NAME1 = wLOOKUP_COLUMN_NAMES[i];
                       // When the event data holds more than one entry, each column's expression
                       // goes into its own nested condition. Otherwise the expressions are added
                       // straight to the main condition.
                       if ( objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition1 = objCondition.NewCondition();
                            objCondition1.Expression(wLOOKUP_COLUMN_NAME1, wLOOKUP_DATA);
                        }
                        else
                        { 
                            objCondition.Expression(wLOOKUP_COLUMN_NAME1, wLOOKUP_DATA);
                        }
                    }
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);
                
                    break;
                case "ACTIVETAB":
                     // ACTIVETAB and the default case act the same way: an exact match when a code
                     // is given, otherwise all permitted records in LOC_CODE order.
                     if  ( _Entity.LOC_CODE != "" )    
                        {
                        objCondition.Equals("LOC_CODE", _Entity.LOC_CODE);
                        }
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);

                    break;
                default :
                     if  ( _Entity.LOC_CODE != "" )    
                        {
                        objCondition.Equals("LOC_CODE", _Entity.LOC_CODE);
                        }
                    objRetrieveEntity.OrderBy("LOC_CODE", bAsc);
                    
                    break;                 
             }
            //
            // Step #X : Data Permission Object를 이용하여 액세스 자료에 대한 정의.
            //
            _DataPermission.AccessCondition(objCondition);
            // 해당 조건에 해당하는 Entity 조회.
            List<LOCATBMEntity> _Entities = Trans.RetrieveEntitys<LOCATBMEntity>(objRetrieveEntity);
            // By here the condition holds both the navigation filter and the permission
            // restriction added by AccessCondition.
            ZZTrace.Debug(ZFILE_NAME, "...123456..." + "[" + _Entities.Count);


            //현재 Record 보다 큰 값이 temp 에 들어왔다면 next fetch.
            if (_Entities.Count == 0
                && objEventArgs.UDEF_CODE == "NEXT")
            {
                // When nothing is found, the result depends on the mode: NEXT reports DataEOF,
                // PREV reports DataBOF, and FIRST or LAST report DataBlank. LOOKUP and ACTIVETAB
                // return the entity untouched.
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataEOF", "DataEOF"));
                return _Entity;
            }
            //현재 Record 보다 작은 값이 temp 에 들어왔다면 prev fetch.
            else if (_Entities.Count == 0
                && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataBOF", "DataBOF"));
                return _Entity;
            }
            //Record 조회 값이 없고, first last 에서 데이터 조회했다면...Data blank..
            else if (_Entities.Count == 0
                && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataBlank", "DataBlank"));
                return _Entity;
            }
            //Search Pannel 을 통한 Search 일때는 outof boundary 체크가 없다....이것은 정상임.
            else if (_Entities.Count == 0
                 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            //활성탭 누르기 에서는 데이터 blank 이래도 정상임.
            else if ( _Entities.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB" )
            {
            }
            else if (_Entities.Count == 0)
            {
                // For any other mode an empty result adds no exception. Only CANCEL still marks
                // the entity Verified.
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else //정상적인 경우.
            {
            // Because of the ordering chosen above, the first row is the nearest record in the
            // requested direction.
            LOCATBMEntity objEntity = _Entities[0];
            // The debug flag is set through the type name, so this static setting stays on for all
            // later tracing.
            ZZTrace.IXLELIN_DEBUG_LOG = true;
                _Entity.LOC_CODE= objEntity.LOC_CODE;
                _Entity.LOC_NAME01= objEntity.LOC_NAME01;
                // The audit dates are returned as strings made by XConvert, not as DateTime
                // values.
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
                _Entity.UZADD_USER= objEntity.ZADD_USER;
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
                _Entity.UZCHG_USER= objEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1= objEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2= objEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3= objEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4= objEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5= objEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6= objEntity.ZSECURITY_CODE6;
                _Entity.USECURITY_RIGHT= objEntity.ZSECURITY_RIGHT;
                _Entity.DATA_STATUS_CODE = "Verified";
                
            }
            return _Entity;
        }
        /// <summary>
        /// AddNew 인 경우 데이터 저장 함수.
        /// </summary>
        public UID02150AE AddNew(UID02150AE _Entity)
        {
            //
            // Step #1 : Access Right Validate.
            //
            if (!_DocsPermission.AccessRight("UID02150A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02150A", "NotAddnewRight"));
                return _Entity;
            }

            // The activity code is set before validation, so it is present on the entity even when
            // validation fails.
            _Entity.ATVT_CODE = "ADDNEW";
            
            // Step #2 : Field Validate.
            _Entity = Verify(_Entity);
            // Nothing is read or written if Verify found a missing code or name.
            if (_Entity.Exceptions.Count > 0) { return _Entity; }

            
            LOCATBMEntity objEntity = new LOCATBMEntity();
            ZZHDKeyLib objZZHDKeyLib = new ZZHDKeyLib(); objZZHDKeyLib.Trans = this.Trans;
          
            //
            // Step #3 : 테이블에 Key 중복 자료 Check.
            //
            objEntity.LOC_CODE = _Entity.LOC_CODE;
            // Loads by key into objEntity. Verified being true means a row with this LOC_CODE
            // already exists.
            Trans.RetrieveEntity(objEntity);

            if (objEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataExist", _Entity.LOC_CODE));
                return _Entity;
            }
            objEntity.ZADD_DATE = System.DateTime.Now;
                objEntity.ZADD_USER = this.ZZLOGON_ID;
                
            //
            // Step #4 : 보안관련 Setting Data 참조.
            //
            _DataPermission.TABLE_NAME = "LOCATBM";
            // The rights are loaded again here, and the new row is stamped with the caller's
            // security codes and right from ACCESS_AUTH.
            _DataPermission.DataAccessRight();
            objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT"); 
            
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
            _Entity.UZADD_USER= objEntity.ZADD_USER;
            // The change date and user are never set on a new entity, so the values sent back are
            // whatever a fresh LOCATBMEntity holds.
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
            _Entity.UZCHG_USER= objEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1= objEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2= objEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3= objEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4= objEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5= objEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6= objEntity.ZSECURITY_CODE6;
            _Entity.USECURITY_RIGHT= objEntity.ZSECURITY_RIGHT;
            objEntity.LOC_CODE = _Entity.LOC_CODE ;
objEntity.LOC_NAME01 = _Entity.LOC_NAME01 ;
// The row is written only after the key check, the audit stamp and the security codes are all in
// place.
Trans.SaveChanges(objEntity);
            
            // The caller sees Verified only when the save has been reached without an exception.
            _Entity.DATA_STATUS_CODE = "Verified";

            return _Entity;
        }


       /// <summary>
        /// Update 인 경우 데이터 저장 함수.
        /// </summary>
        public UID02150AE Update(UID02150AE _Entity)
        {
            //
            // Step #1 : Access Right Validate.
            //
            if (!_DocsPermission.AccessRight("UID02150A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02150A", "NotUpdateRight"));
                return _Entity;
            }
            
            _Entity.ATVT_CODE = "UPDATE";
        
            // Step #2 : Field Validate.
            if (_Entity.LOC_CODE == "" ) 
                        { 
                // An empty code is flagged here and again inside Verify, so it produces two
                // DataMiss entries.
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataMiss")); }

            _Entity= Verify(_Entity);
            if (_Entity.Exceptions.Count > 0) { return _Entity; }
            
            //
            // Step #3 : 테이블에 Key 중복 자료 Check. 테이블과 문서 Detail 과의 차이점
            //
            objRetrieveEntity = new CriteriaRetrieve(typeof(LOCATBMEntity));
            // The exact key match is narrowed by UpdateCondition. A row the user may not update
            // comes back null or unverified and is reported as DataNotFd, just like a missing row.
            objCondition=objRetrieveEntity.NewCondition();
                        objCondition.Equals("LOC_CODE", _Entity.LOC_CODE);
//
// Step #X : Data Permission Object를 이용하여 액세스 자료에 대한 정의.
//
         _DataPermission.UpdateCondition(objCondition);
            
            EntityObject objEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (objEntity != null)
            {
                LOCATBMEntity cEntity = (LOCATBMEntity)objEntity;
                if (cEntity.Verified)
                {
                                cEntity.ZCHG_DATE = System.DateTime.Now;
                                cEntity.ZCHG_USER = this.ZZLOGON_ID;
                    // LOC_CODE is written back with the same value used to find the row, so the
                    // key never changes; only the name and the change stamp are new.
                    cEntity.LOC_CODE = _Entity.LOC_CODE;
cEntity.LOC_NAME01 = _Entity.LOC_NAME01;
// Saving before the copy-back means the audit and security fields returned are those of the saved
// entity.
Trans.SaveChanges(cEntity);
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(cEntity.ZADD_DATE);
                _Entity.UZADD_USER= cEntity.ZADD_USER;
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(cEntity.ZCHG_DATE);
                _Entity.UZCHG_USER= cEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1= cEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2= cEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3= cEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4= cEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5= cEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6= cEntity.ZSECURITY_CODE6;
                _Entity.USECURITY_RIGHT= cEntity.ZSECURITY_RIGHT;
                
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    // A returned entity that is not Verified is treated the same as no entity at
                    // all.
                    _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataNotFd"));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataNotFd"));
            }

            return _Entity;
        }

        /// <summary>
        /// Delete 인 경우 데이터 Deletion 함수.
        /// </summary>
        public UID02150AE Delete(UID02150AE _Entity)
        {
            //
            // Step #1 : Access Right Validate.
            //
            if (!_DocsPermission.AccessRight("UID02150A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02150A", "NotDeleteRight"));
                return _Entity;
            }

            // Unlike AddNew and Update, Delete doesn't call Verify, so the code isn't trimmed and
            // a missing name doesn't matter.
            _Entity.ATVT_CODE = "DELETE";
        
            // Step #2 : Field Validate.
            if (_Entity.LOC_CODE == "") 
            { _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataMiss")); return _Entity; }
            
            //
            // Step #3 : 해당 Master Key 로 자료 Detail Deletion.
            //
            objRetrieveEntity = new CriteriaRetrieve(typeof(LOCATBMEntity));
            // The key match is narrowed by DeleteCondition, so only rows the user may delete can
            // be found and removed.
            objCondition=objRetrieveEntity.NewCondition();
            objCondition.Equals("LOC_CODE", _Entity.LOC_CODE);
//
// Step #X : Data Permission Object를 이용하여 액세스 자료에 대한 정의.
//
         _DataPermission.DeleteCondition(objCondition);

            EntityObject objEntity = Trans.RetrieveEntity(objRetrieveEntity);

            if (objEntity != null) 
            {
                if (objEntity.Verified)
                {
                    // Only a Verified entity is deleted; on success the entity is returned with no
                    // exceptions and no status change.
                    Trans.DeleteEntity(objEntity);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataNotFd"));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("LOC_CODE", "DataNotFd"));
            }

            return _Entity;
        }

        /// <summary>
        /// Returns the entity exactly as received, whatever the event argument holds.
        /// </summary>
        public UID02150AE UserDefine(XEventArgs cMethod, UID02150AE _Entity)
        {
            return _Entity;
        }

    }

}
