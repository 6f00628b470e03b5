/*
 * Runs a single-record screen over LOCATBM rows, keyed by LOC_CODE and showing LOC_NAME01.
 * UID02150AUI sits between a view object (_UID02150AV), which holds request state, the entity and
 * the exception list, and a model (_UID02150AM), which does the data work. OnInit copies the
 * database name and event context from the view. Process then opens a writable StreamContext,
 * hands it to the model and runs the base processing inside a try block that rolls back on error
 * and always closes the context. Each handler calls one model operation and passes the resulting
 * UID02150AE entity and its exceptions back to the view.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;
using Dot.StreamObject;
using Ixlelin.UserPanel.Components;

namespace Ixlelin.UserPanel
{
    public class UID02150AUI : BaseAction
    {
        /// <summary>
        /// ZFILE_NAME is the tag written with every trace and error line this class logs.
        /// </summary>
        const string ZFILE_NAME = "UID02150AC"; private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// One XEventArgs instance serves every retrieve and user-defined event; it carries
        /// UDEF_CODE, Events, Sender and the Data entries that the model reads.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();

        /// <summary>
        /// The model receives Trans, ZZLiveBlock and ZZLOGON_ID from this class, and every handler
        /// goes through it.
        /// </summary>
        private UID02150AM _UID02150AM = new UID02150AM();
        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        /// <summary>
        /// Only VIEW_STATUS is set on this panel, in the ACTIVETAB branch of OnRetrieve.
        /// </summary>
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private ZZCaptions _Captions = new ZZCaptions();

        /// <summary>
        /// The view owns the entity on screen, the lookup text and option, the ZZPanels store and
        /// the Exceptions list that the handlers fill.
        /// </summary>
        private UID02150AV _UID02150AV = new UID02150AV();
        public UID02150AUI()
        {
        }
        /// <summary>
        /// cDefined_Code decides how the search input is set up. LOOKUP passes lookup text and
        /// columns, PICKUP and ACTIVETAB set LOC_CODE, and any other code, such as "NEXT" from
        /// OnDelete, passes the current entity unchanged to Retrieves.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
        {
            string zLOOKUP_COLUMNS = "";
            _XEventArgs.UDEF_CODE = cDefined_Code;
            UID02150AE _Entity = _UID02150AV.Entity;
            // Each LOOKUP path saves the lookup text and column choice under the "UID02150A" panel
            // key, so a later ACTIVETAB call can restore them.
            if (cDefined_Code == "LOOKUP")
            {
                if (_UID02150AV.ZZWebOption != "")
                {
                    if (_UID02150AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02150AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02150AV.ZZWebOption;
                        _UID02150AV.ZZPanels["UID02150A", "lookup"] = _UID02150AV.ZZLookup;
                        _UID02150AV.ZZPanels["UID02150A", "column"] = _UID02150AV.ZZWebOption;
                    }
                    else
                    {
                        // The list is built with a leading separator, giving
                        // ";LOCATBM.LOC_CODE;LOCATBM.LOC_NAME01". The panel store keeps the
                        // ZZLOOKUP_ANY_COLUMN marker rather than this list, so after a restore the
                        // next LOOKUP builds the list again.
                        zLOOKUP_COLUMNS = "";
                        zLOOKUP_COLUMNS += ";LOCATBM.LOC_CODE";
                        zLOOKUP_COLUMNS += ";LOCATBM.LOC_NAME01";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02150AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = zLOOKUP_COLUMNS;
                        _UID02150AV.ZZPanels["UID02150A", "lookup"] = _UID02150AV.ZZLookup;
                        _UID02150AV.ZZPanels["UID02150A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    // With no column option chosen, the search falls back to LOC_CODE alone.
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02150AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "LOC_CODE";
                    _UID02150AV.ZZPanels["UID02150A", "lookup"] = _UID02150AV.ZZLookup;
                    _UID02150AV.ZZPanels["UID02150A", "column"] = "LOC_CODE";
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts is split into pairs on '|', with '=' between key and value, and
                // Base64 decoding turned on. LOC_CODE is the same key name that PK_DATA writes.
                Spliter zPkey = new Spliter(_UID02150AV.ZZEventOpts);
                zPkey.Separator = '|'; zPkey.Separatorb = '=';
                zPkey.DecodeBase64 = true; zPkey.Split();
                _Entity.LOC_CODE = zPkey["LOC_CODE"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Lookup text, column, stage, view status and LOC_CODE all come from the panel
                // store here, not from the current request.
                _UID02150AV.ZZLookup = _UID02150AV.ZZPanels["UID02150A", "lookup"];
                _UID02150AV.ZZWebOption = _UID02150AV.ZZPanels["UID02150A", "column"];
                _UID02150AV.ZZEventStage = _UID02150AV.ZZPanels["UID02150A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02150AV.ZZPanels.getVContexts("UID02150A", "view_status");
                _Entity.LOC_CODE = _UID02150AV.ZZPanels["UID02150A", "XLOC_CODE"];
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

            // Retrieves gets both the event args, which carry UDEF_CODE and any lookup data, and
            // the entity holding the key.
            UID02150AE _Result = _UID02150AM.Retrieves(_XEventArgs, _Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _Result.DATA_STATUS_CODE);

            foreach (LogisticException el in _Result.Exceptions) {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + el.Name + " - " + el.Logistic + " - " + el.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + _Result.Exceptions.Count);
            ZZTrace.Debug(ZFILE_NAME, _Result.LOC_CODE);

            // Both branches apply the same rule. The view takes the result and the event status
            // and stage only when the model marks it "Verified"; otherwise the entity on screen
            // stays as it was.
            if (cDefined_Code == "LOOKUP")
            {
                if (_Result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02150AV.Entity = _Result;
                    _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                    _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
                }
            }
            else
            {
                if (_Result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02150AV.Entity = _Result;
                    _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                    _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
                }
            }
            // Exceptions are passed on whatever the status, so a failed retrieve can still show
            // its messages.
            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        public override void OnDefault()
        {
            // The model's defaults are committed and shown only when its result has no exceptions;
            // otherwise the transaction is left uncommitted and Process closes it.
            UID02150AE _Result = _UID02150AM.Default(_UID02150AV.Entity);
            if (_Result.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02150AV.Entity = _Result;
                _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
            }
            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        public override void OnUpdate()
        {
            // Same commit-then-show pattern as OnDefault, with the result status and each
            // exception traced first.
            UID02150AE _Result = _UID02150AM.Update(_UID02150AV.Entity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _Result.DATA_STATUS_CODE);
            foreach (LogisticException el in _Result.Exceptions) {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + el.Name + " - " + el.Logistic + " - " + el.Refx);
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + _Result.Exceptions.Count);
            if (_Result.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02150AV.Entity = _Result;
                _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
            }
            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        public override void OnAddNew()
        {
            // Same pattern as OnUpdate, applied to inserting the entity as a new row.
            UID02150AE _Result = _UID02150AM.AddNew(_UID02150AV.Entity);
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _Result.DATA_STATUS_CODE);
            foreach (LogisticException el in _Result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + el.Name + " - " + el.Logistic + " - " + el.Refx);
            }
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + _Result.Exceptions.Count);
            if (_Result.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02150AV.Entity = _Result;
                _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
            }
            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        public override void OnDelete()
        {
            // After a clean delete and commit, OnRetrieve("NEXT") loads whatever the model returns
            // for the old entity. That call sets the view's Exceptions to the retrieve's list, and
            // the line at the end of this method then replaces it with the delete's list.
            UID02150AE _Result = _UID02150AM.Delete(_UID02150AV.Entity);
            if (_Result.Exceptions.Count == 0)
            {
                Trans.Commit();
                OnRetrieve("NEXT");
                // These are set again after OnRetrieve, because that call changes them only when
                // its result is "Verified".
                _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
            }
            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        /// <summary>
        /// Unlike the other handlers, this one never commits. Any writes the model makes here stay
        /// uncommitted until something else commits the transaction.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            // The model sees the view status from before this event, since the view status is
            // updated only after a clean result.
            _XEventArgs.STATUS_CODE = _UID02150AV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02150A";

            UID02150AE _Result = _UID02150AM.UserDefine(_XEventArgs, _UID02150AV.Entity);
            if (_Result.Exceptions.Count == 0)
            {
                _UID02150AV.Entity = _Result;
                _UID02150AV.ZZVIEW_STATUS_CODE = _UID02150AV.ZZEventStatus;
                _UID02150AV.ZZVIEW_STAGEU_CODE = _UID02150AV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }

            _UID02150AV.Exceptions = _Result.Exceptions;
        }
        public override void Process()
        {
            try
            {
                // DbName is set in OnInit, so OnInit must run before Process. The model needs
                // Trans and ZZLiveBlock before Initialize, and Initialize runs before
                // base.Process.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;
                _UID02150AM.Trans = Trans;
                _UID02150AM.ZZLiveBlock = _UID02150AV.ZZLiveBlock;
                _UID02150AM.Initialize();
                base.Process();
                ZZTrace.Debug(ZFILE_NAME, "Process");
            }

            catch (LogisticException exp1)
            {
                // A LogisticException is added to the view's Exceptions as it is; any other
                // exception is added as a SystemError below, so the user sees either.
                _UID02150AV.Exceptions.Add(exp1);
                ZZTrace.Error(ZFILE_NAME, exp1);
                // The rollback has its own try block, so a failure to roll back is logged without
                // hiding the first exception, which is already in the view.
                try { Trans.RollBack(); }
                catch (System.Exception exp2) {
                    ZZTrace.Error(ZFILE_NAME, exp2);
                }
            }

            catch (System.Exception exp1)
            {
                // Errors other than LogisticException are wrapped as a "SystemError" from
                // "UID02150A" with the original message, so the view's list holds only
                // LogisticException items.
                _UID02150AV.Exceptions.Add(new LogisticException("UID02150A", "SystemError", exp1.Message));
                ZZTrace.Error(ZFILE_NAME, exp1);
                try { Trans.RollBack(); } catch (System.Exception exp2) { ZZTrace.Error(ZFILE_NAME, exp2); }
            }

            finally {
                // Close runs on both the success and the failure paths, after any commit or
                // rollback.
                Trans.Close(); 
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }
        public override void OnInit(HttpContext objHttpContext)
        {
            // The view is initialised from the request first, because DbName, the event args, the
            // view status and the logon id are all read from it next.
            _UID02150AV.OnInit(objHttpContext);

            DbName = _UID02150AV.DbName;

            ZZEventArgs = _UID02150AV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02150AV.ZZVIEW_STATUS_CODE;
            _UID02150AM.ZZLOGON_ID = _UID02150AV.ZZLOGON_ID;

            // setValue runs last, after the base class and the model have taken what they need
            // from the view.
            _UID02150AV.setValue();
        }
        public override void Render(HtmlTextWriter objTextWriter)
        {
            // getValue runs just before the view renders itself.
            _UID02150AV.getValue();
            _UID02150AV.Render(objTextWriter);
        }
    }
    /// <summary>
    /// Only LOC_CODE and LOC_NAME01 carry AttributeMapping to LOCATBM columns; the other members
    /// hold status, security, audit and panel data.
    /// </summary>
    public class UID02150AE : EntityObject
    {
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "LOC_CODE")]
        public string LOC_CODE
        {
            get { return _LOC_CODE; }
            set { _LOC_CODE = value; }
        }
        [AttributeMapping(TableName = "LOCATBM", ColumnName = "LOC_NAME01")]
        public string LOC_NAME01
        {
            get { return _LOC_NAME01; }
            set { _LOC_NAME01 = value; }
        }
        /// <summary>
        /// A new list is created for each entity, and the handlers hand it to the view whether or
        /// not it is empty.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }
        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }
        /// <summary>
        /// Computed on each read, never stored: for LOC_CODE "A01" it returns the Base64 encoding
        /// of "LOC_CODE=A01".
        /// </summary>
        public string PK_DATA
        {
            get { return ZZGeneral.Base64Encoder("LOC_CODE=" + LOC_CODE); }
        }
        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }
        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }
        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }
        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }
        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }
        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }
        public Int32 USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }
        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }
        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }
        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }
        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

        /// <summary>
        /// String members start as "" rather than null, so an entity that was never filled still
        /// gives empty strings.
        /// </summary>
        private string _LOC_CODE = "";
        private string _LOC_NAME01 = "";
        private string _DATA_ATVT_CODE = "";
        /// <summary>
        /// A new entity starts as "Unproven", so it passes the "Verified" checks in OnRetrieve only
        /// after the model changes this status.
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        private Wxf _Wxf = new Wxf();
        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        private Int32 _USECURITY_RIGHT = 50;
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";
    }
}
