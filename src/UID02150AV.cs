/*
 * Builds and renders a view screen for records with a LOC_CODE and a LOC_NAME01 field, plus a
 * paged grid with a lookup filter. OnInit must run before Render. It reads request status values,
 * opens the StreamContext that nearly every helper shares, and assembles panels, lookup options,
 * form fields, custom-defined fields, permission-gated audit captions and the grid into oWindow.
 * setValue copies posted control text into the entity, and getValue copies the entity back to the
 * controls. Render builds the toolbar, pushes view status and stage into the window and grid,
 * turns the lookup choice into a where clause, processes the grid and writes the template.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	public class UID02150AV
	{
		/// <summary>
		/// Used as the source tag for every ZZTrace call in this class.
		/// </summary>
		private const string ZFILE_NAME = "UID02150AV";
		/// <summary>
		/// Passed to the grid panel as its ZZMUKI_EDITION.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";
		#region " Business _ Engine Management "
		/// <summary>
		/// Created in OnInit and null until then; it holds the editable fields, the custom fields
		/// and the audit captions.
		/// </summary>
		private XForm oXForm;
		/// <summary>
		/// Created in OnInit from DbName and handed to most helpers; Render also uses it, so
		/// calling Render before OnInit leaves it null.
		/// </summary>
		private StreamContext Trans;
		/// <summary>
		/// OnInit replaces this with the panels built by dbTab, so anything assigned through
		/// ZZPanels before OnInit is discarded.
		/// </summary>
		private WebPanels objWebPanels = new WebPanels();
		private XEventArgs objXEventArgs = new XEventArgs();
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		/// <summary>
		/// Per-request status store read by OnInit and setValue; Render writes the view status and
		/// stage back into it and hands it to the window as WindowsStatus.
		/// </summary>
		private XStatus _STATUS_DATA = new XStatus();
		private WebLookup _WebLookup = new WebLookup();
		private WebOption _WebOption = new WebOption();
		private Window oWindow = new Window();
		/// <summary>
		/// Replaced in Render by the buttons the BASIC toolbar produces.
		/// </summary>
		private WebBTNS objWebBTNS = new WebBTNS();
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		#endregion



		/// <summary>
		/// These captions are added to the form only when the SECURITY_CODE permission check in
		/// OnInit passes, but getValue fills their text either way.
		/// </summary>
		private WebCaption objLOCATBM_USECURITY_CODE1 = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_CODE2 = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_CODE3 = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_CODE4 = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_CODE5 = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_CODE6 = new WebCaption();

		private WebCaption objLOCATBM_UZADD_DATE = new WebCaption();

		private WebCaption objLOCATBM_UZADD_USER = new WebCaption();

		private WebCaption objLOCATBM_UZCHG_DATE = new WebCaption();

		private WebCaption objLOCATBM_UZCHG_USER = new WebCaption();

		private WebCaption objLOCATBM_USECURITY_RIGHT = new WebCaption();
		private WebCaption objLOCATBM_USTAGE_CODE = new WebCaption();

        /// <summary>
        /// Always added to the form with status HIDDEN, outside the permission check.
        /// </summary>
        private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		private WebCaption objLOCATBM_XUID_CODE = new WebCaption();




		/// <summary>
		/// Collects each custom-defined field control built in OnInit; the class only adds to it.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();
		/// <summary>
		/// Handed to the window just before it renders.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();


		#region " Variables "
		
		private string _ATVT_CODE = "";
        

		/// <summary>
		/// Reset to the same value in OnInit; it keys captions, panels, permission checks, options,
		/// dependencies and toolbars.
		/// </summary>
		private string UID_CODE = "UID02150A";
		private string _DbName = "";
		/// <summary>
		/// Exposed through DATA_STATUS_CODE; the toolbars in Render read the entity's
		/// DATA_STATUS_CODE, not this field.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";
		private string _LOGON_LANG = "";
		private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";
		private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";

		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";
        
		XConvert _Convert = new XConvert();
		ZZCaptions _Captions = new ZZCaptions();
		#endregion

		#region " Event Entity Process "
		private UID02150AE _UID02150AEntity = new UID02150AE();
		private WebTextBox objLOCATBM_LOC_CODE = new WebTextBox();
		private WebTextBox objLOCATBM_LOC_NAME01 = new WebTextBox();

		/// <summary>
		/// Reads only the two text boxes into the entity; custom-defined field values are not
		/// copied here.
		/// </summary>
		public void setValue()
		{
			_UID02150AEntity.LOC_CODE = _Convert.ToString(objLOCATBM_LOC_CODE.Text);
			// On the first request (IsPostBack empty), a non-empty lnk_LOCATBM_LOC_CODE request
			// value overrides the text box. For example, a request carrying
			// lnk_LOCATBM_LOC_CODE=A01 preselects A01, while postbacks keep the typed value.
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_LOCATBM_LOC_CODE") != "")
				{
					_UID02150AEntity.LOC_CODE = ZZGeneral.XRequest("lnk_LOCATBM_LOC_CODE");
				}
			}
			_UID02150AEntity.LOC_NAME01 = _Convert.ToString(objLOCATBM_LOC_NAME01.Text);
		}

		/// <summary>
		/// Also stores LOC_CODE in the UID02150A panel under XLOC_CODE, so the panel carries the
		/// current key alongside the visible controls.
		/// </summary>
		public void getValue()
		{
			objWebPanels["UID02150A", "XLOC_CODE"] = _Convert.ToString(_UID02150AEntity.LOC_CODE);
			objLOCATBM_LOC_CODE.Text = _Convert.ToString(_UID02150AEntity.LOC_CODE);
			objLOCATBM_LOC_NAME01.Text = _Convert.ToString(_UID02150AEntity.LOC_NAME01);
			objLOCATBM_USECURITY_CODE1.Text = _UID02150AEntity.USECURITY_CODE1;
			objLOCATBM_USECURITY_CODE2.Text = _UID02150AEntity.USECURITY_CODE2;
			objLOCATBM_USECURITY_CODE3.Text = _UID02150AEntity.USECURITY_CODE3;
			objLOCATBM_USECURITY_CODE4.Text = _UID02150AEntity.USECURITY_CODE4;
			objLOCATBM_USECURITY_CODE5.Text = _UID02150AEntity.USECURITY_CODE5;
			objLOCATBM_USECURITY_CODE6.Text = _UID02150AEntity.USECURITY_CODE6;
			objLOCATBM_USECURITY_RIGHT.Text = _UID02150AEntity.USECURITY_RIGHT.ToString();
			objLOCATBM_UZADD_DATE.Text = _UID02150AEntity.UZADD_DATE;
			objLOCATBM_UZADD_USER.Text = _UID02150AEntity.UZADD_USER;
			objLOCATBM_UZCHG_DATE.Text = _UID02150AEntity.UZCHG_DATE;
			objLOCATBM_UZCHG_USER.Text = _UID02150AEntity.UZCHG_USER;
		}
		#endregion

		#region " Public Methods "
		/// <summary>
		/// Order matters here: status values come first, DbName must be set before the
		/// StreamContext is created, and that context must exist before the helpers that receive
		/// it.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			UID_CODE = "UID02150A";
			DbName = ZZGeneral.DbName();
			_STATUS_DATA.OnInit(objHttpContext);
			// ZZUSQL_CODE is the same query code the grid panel uses below.
			_STATUS_DATA["ZZXUID_CODE"] = UID_CODE;_STATUS_DATA["ZZUSQL_CODE"] = "QID02150A";
			ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG = _STATUS_DATA["LOGON_LANG"];

			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
			/* Session Context */
			Trans = new StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);
            XLiveManagement objXLiveManagement = XLiveManagement.getInstance();
            objXLiveManagement.DbName = DbName;
			// The live session block keyed by ZZLiveBlock supplies the logon id that the
			// permission check uses later.
			ZZLOGON_ID = objXLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
			// A language passed in the request status wins; the session's LOGON_LANG is the
			// fallback when it is empty.
			if (LOGON_LANG == "")
			{
                LOGON_LANG = objXLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;
			
			_DocsPermission.Trans = Trans;

			// The panels from dbTab are attached to the window before the form, lookup and grid.
			dbTab objdbTab = new dbTab();
			objdbTab.UID_CODE = UID_CODE;
			objdbTab.Trans = Trans;
			objdbTab.Create();
			objWebPanels = objdbTab.Panels;
			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;

			ZZSetting objZZSetting = new ZZSetting();
			objZZSetting.Trans = Trans;
			// Captions must be loaded before the first Caption call below.
			_Captions.LoadCaption();
			/*Start Lookup*/
			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";

			// When the setting reads true, an any-column choice is added first and the option
			// box's STATUS_CODE becomes HIDDEN instead of VIEW.
			bool LOOKUP_ANY = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN","YES");
			if (LOOKUP_ANY)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}
			// Option values are table.column names; Render passes the selected one to
			// AddXWhereClause.
			_WebOption.Add("LOCATBM.LOC_CODE", _Captions.Caption(UID_CODE,"lbl_LOC_CODE"));
			_WebOption.Add("LOCATBM.LOC_NAME01", _Captions.Caption(UID_CODE,"lbl_LOC_NAME01"));
			_WebLookup.UGET_CODE = "QDD02150A";
			_WebLookup.Trans = Trans;
			_WebLookup.DbName = DbName;
			_WebLookup.XWebOption = _WebOption;
			oWindow.AddLookUp(_WebLookup);
			/*End Lookup*/
			XOption objXOption = new XOption();
			objXOption.UID_CODE = UID_CODE;
			objXOption.Trans = Trans;

			XDepend objXDepend = new XDepend();
			objXDepend.UID_CODE = UID_CODE;
			objXDepend.Trans = Trans;

			ZZCDF objZZCDF = new ZZCDF();
			objZZCDF.UID_CODE = UID_CODE;
			objZZCDF.Trans = Trans;

			oXForm = new XForm();
			oXForm.UID_CODE = UID_CODE;oXForm.DbName = DbName; 
				// The code field is compulsory, 8 long, and lists only ADDNEW in STATUS_CODE,
				// whereas the name field lists ADDNEW,UPDATE.
				objLOCATBM_LOC_CODE.Name = "Txt_LOCATBM_LOC_CODE";
				objLOCATBM_LOC_CODE.OnBlurEvents = "";
				objLOCATBM_LOC_CODE.Length = 8;
				objLOCATBM_LOC_CODE.Height = 0;
				objLOCATBM_LOC_CODE.Decimal_Point = 0;
				objLOCATBM_LOC_CODE.STATUS_CODE = "ADDNEW";
				objLOCATBM_LOC_CODE.Compulsory = true;
				objLOCATBM_LOC_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_LOC_CODE");
				objLOCATBM_LOC_CODE.COLSPAN = 1;
				objLOCATBM_LOC_CODE.ROWSPAN = 1;
				// The hidden box later takes Index 102002, and custom fields take their stored
				// ORDINAL, so all share this numbering.
				objLOCATBM_LOC_CODE.Index = 102000;
				objLOCATBM_LOC_CODE.NEW_LINE = true;
				objLOCATBM_LOC_CODE.NEW_CELL = true;
				objLOCATBM_LOC_CODE.LINE_REVEAL = false;
				oXForm.AddObject(objLOCATBM_LOC_CODE);
				objLOCATBM_LOC_NAME01.Name = "Txt_LOCATBM_LOC_NAME01";
				objLOCATBM_LOC_NAME01.OnBlurEvents = "";
				objLOCATBM_LOC_NAME01.Length = 30;
				objLOCATBM_LOC_NAME01.Height = 0;
				objLOCATBM_LOC_NAME01.Decimal_Point = 0;
				objLOCATBM_LOC_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
				objLOCATBM_LOC_NAME01.Compulsory = true;
				objLOCATBM_LOC_NAME01.Caption = _Captions.Caption(UID_CODE,"lbl_LOC_NAME01");
				objLOCATBM_LOC_NAME01.COLSPAN = 1;
				objLOCATBM_LOC_NAME01.ROWSPAN = 1;
				objLOCATBM_LOC_NAME01.Index = 103000;
				objLOCATBM_LOC_NAME01.NEW_LINE = true;
				objLOCATBM_LOC_NAME01.NEW_CELL = true;
				objLOCATBM_LOC_NAME01.LINE_REVEAL = false;
				oXForm.AddObject(objLOCATBM_LOC_NAME01);




			// Type code D builds a date box, L a check box and N a float box; any other code,
			// including empty, builds a text box. Names follow Txt_CDF_ plus the code, so CDF_CODE
			// X1 gives Txt_CDF_X1.
			objZZCDF.Process();
			foreach (VContexts objVContext in objZZCDF.ZZCDFS)
			{
				AComponent objAXform;
				if(objVContext.getValue("CDF_TP_CODE") == "D")
				{
					objAXform = new WebDateBox();
				}
				else if(objVContext.getValue("CDF_TP_CODE") == "L")
				{
					objAXform = new WebCheckBox();
				}
				else if(objVContext.getValue("CDF_TP_CODE") == "N")
				{
					objAXform = new WebFloatBox();
				}
                                else
                                {
                                    objAXform = new WebTextBox();
                                }
				objAXform.Name = "Txt_CDF_" + objVContext.getValue("CDF_CODE");
				objAXform.Length = objVContext.getInteger("CDF_LENGTH");
				objAXform.Height = 1;
				objAXform.Decimal_Point = objVContext.getInteger("DECIMAL_POINT");
				objAXform.STATUS_CODE = objVContext.getValue("STATUS_CODE");
				// A nullable column makes the field optional; a non-nullable one makes it
				// compulsory.
				objAXform.Compulsory = !objVContext.getBoolean("COLUMN_NULLABLE");
				// A LABEL_ID is resolved through the caption table; without one, the stored
				// CDF_NAME01 text is used as is.
				if(objVContext.getValue("LABEL_ID") != "")
				{
					objAXform.Caption = _Captions.Caption(UID_CODE, objVContext.getValue("LABEL_ID"));
				}
				else
				{
					objAXform.Caption = objVContext.getValue("CDF_NAME01");
				}
				objAXform.COLSPAN = 1;
				objAXform.ROWSPAN = 1;
				objAXform.Index = objVContext.getInteger("ORDINAL");
				objAXform.NEW_LINE = true;
				objAXform.NEW_CELL = true;
				objAXform.LINE_REVEAL = false;
				_ZZCDFElect.Add(objAXform);
				oXForm.AddObject(objAXform);
			}
			// These read-only captions go through AuthObject, not AddObject, and only when
			// AccessRight grants SECURITY_CODE to this logon id. NEW_LINE on every other caption
			// pairs them: 1 with 2, 3 with 4, 5 with 6, RIGHT with STAGE, ADD_DATE with ADD_USER,
			// and CHG_DATE with CHG_USER.
			if (_DocsPermission.AccessRight(UID_CODE,ZZLOGON_ID, "SECURITY_CODE"))
			{
				objLOCATBM_USECURITY_CODE1.NEW_LINE = true;
				objLOCATBM_USECURITY_CODE1.Name = "Txt_LOCATBM_USECURITY_CODE1";
				objLOCATBM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE1);
				objLOCATBM_USECURITY_CODE2.Name = "Txt_LOCATBM_USECURITY_CODE2";
				objLOCATBM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE2);
				objLOCATBM_USECURITY_CODE3.NEW_LINE = true;
				objLOCATBM_USECURITY_CODE3.Name = "Txt_LOCATBM_USECURITY_CODE3";
				objLOCATBM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE3);
				objLOCATBM_USECURITY_CODE4.Name = "Txt_LOCATBM_USECURITY_CODE4";
				objLOCATBM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE4);
				objLOCATBM_USECURITY_CODE5.NEW_LINE = true;
				objLOCATBM_USECURITY_CODE5.Name = "Txt_LOCATBM_USECURITY_CODE5";
				objLOCATBM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE5);
				objLOCATBM_USECURITY_CODE6.Name = "Txt_LOCATBM_USECURITY_CODE6";
				objLOCATBM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
				oXForm.AuthObject(objLOCATBM_USECURITY_CODE6);
				objLOCATBM_USECURITY_RIGHT.NEW_LINE = true;
				objLOCATBM_USECURITY_RIGHT.Name = "Txt_LOCATBM_USECURITY_RIGHT";
				objLOCATBM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objLOCATBM_USECURITY_RIGHT);
				objLOCATBM_USTAGE_CODE.NEW_LINE = false;
				objLOCATBM_USTAGE_CODE.Name = "Txt_LOCATBM_USTAGE_CODE";
				objLOCATBM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
				oXForm.AuthObject(objLOCATBM_USTAGE_CODE);
				objLOCATBM_UZADD_DATE.NEW_LINE = true;
				objLOCATBM_UZADD_DATE.Name = "Txt_LOCATBM_UZADD_DATE";
				objLOCATBM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
				oXForm.AuthObject(objLOCATBM_UZADD_DATE);
				objLOCATBM_UZADD_USER.Name = "Txt_LOCATBM_UZADD_USER";
				objLOCATBM_UZADD_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_USER");
				oXForm.AuthObject(objLOCATBM_UZADD_USER);
				objLOCATBM_UZCHG_DATE.NEW_LINE = true;
				objLOCATBM_UZCHG_DATE.Name = "Txt_LOCATBM_UZCHG_DATE";
				objLOCATBM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
				oXForm.AuthObject(objLOCATBM_UZCHG_DATE);
				objLOCATBM_UZCHG_USER.Name = "Txt_LOCATBM_UZCHG_USER";
				objLOCATBM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
				oXForm.AuthObject(objLOCATBM_UZCHG_USER);
			}
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
			objLOCATBM_XUID_CODE.NEW_LINE = true;
			objLOCATBM_XUID_CODE.Name = "Txt_LOCATBM_XUID_CODE";
			// Always added with fixed text UID02150A, regardless of the permission check.
			objLOCATBM_XUID_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_XUID_CODE");objLOCATBM_XUID_CODE.Text = "UID02150A";
			oXForm.AuthObject(objLOCATBM_XUID_CODE);
			// Dependencies are attached only after every field is on the form, and then the form
			// is given to the window.
			objXDepend.Process();
			oXForm.AddXDepend(objXDepend.Depends);
			oWindow.AddWebForm(oXForm);
			/*Wxf Start*/
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02150A";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
			_WebCellsPanel.DbName = DbName;
			_WebCellsPanel.PageSize = 15;
            // WxfLook_Up is set after the panel's OnInit.
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;
			if (_WebCellsPanel.USQL_CODE != "")
			{
				oWindow.AddWxfPanel(_WebCellsPanel);
			}
			/*Wxf End*/
			oWindow.DbName = DbName;
			// The window is initialised last, once panels, lookup, form and grid are attached.
			oWindow.OnInit(objHttpContext);
		}

		/// <summary>
		/// Depends on OnInit having created Trans, the window, the grid and the lookup.
		/// </summary>
		public void Render(HtmlTextWriter objTextWriter)
		{
			// The grid's view status and the current stage are published into the UID02150A panel
			// before rendering.
			objWebPanels.setValue("UID02150A", "view_status", _WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02150A", "stage"] = ZZVIEW_STAGEU_CODE;

			// objWebBTNS is replaced by this toolbar's buttons, built for the entity's current
			// DATA_STATUS_CODE.
			dbToolbar objdbToolbar = new dbToolbar();
			objdbToolbar.BTNS_CODE = "BASIC;";
			objdbToolbar.UID_CODE = UID_CODE;
			objdbToolbar.Trans = Trans;
			objdbToolbar.DATA_STATUS_CODE = _UID02150AEntity.DATA_STATUS_CODE;
			objdbToolbar.Process();
			objWebBTNS = objdbToolbar.XWebBTNS;

            ZZBTNS objFUNS = new ZZBTNS();
			objFUNS.BTNS_CODE = "UID02150A_FUNS;Basic_VFS";
			objFUNS.UID_CODE = UID_CODE;
			objFUNS.BTN_CLASS_CODE = "FUNS";
			objFUNS.Trans = Trans;
			objFUNS.DATA_STATUS_CODE = _UID02150AEntity.DATA_STATUS_CODE;
			objFUNS.Process();
				ZZBTNS objPRINT = new ZZBTNS();
				objPRINT.BTNS_CODE = "ADVANCE;UID02150A";
				objPRINT.UID_CODE = UID_CODE;
				objPRINT.BTN_CLASS_CODE = "PRINT";
				objPRINT.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
				objPRINT.Trans = Trans;
				objPRINT.DATA_STATUS_CODE = _UID02150AEntity.DATA_STATUS_CODE;
				objPRINT.Process();
			oWindow.AddToolBar(objWebBTNS);
				// The stage is shown in its caption and written back to the status store, which
				// the window receives below as WindowsStatus.
				objLOCATBM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
				_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
				_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
				// The entity's PK_DATA becomes the grid's pointer value.
				_WebCellsPanel.Pointer_Value = _UID02150AEntity.PK_DATA;
			if (_WebCellsPanel.USQL_CODE != "")
			{
				/*add Lookup data*/
				if (_WebOption.Text != "" && _WebLookup.Text != "")
				{
					string LOOKUP_ANY = "";
					LOOKUP_ANY += ";" + "LOCATBM.LOC_CODE";
					LOOKUP_ANY += ";" + "LOCATBM.LOC_NAME01";
					// Logs the chosen option text at error level on every filtered request.
					ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
					if (_WebOption.Text.IndexOf(";") >= 0)
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
					}
					else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", LOOKUP_ANY,_WebLookup.Text);
					}
					else
					{
						_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
					}
				}
			}
			// Runs after any where clause has been added, so the filter is in place when the grid
			// processes.
			_WebCellsPanel.Process();
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02150A";
			oWindow.Template = "UID02150AV.html";

			oWindow.Trans = Trans;oWindow.Exceptions = Exceptions;
			// Writes the page through the UID02150AV.html template, passing the exceptions
			// collected so far.
			oWindow.Render(objTextWriter);
		}
		#endregion

		#region " Public Properties "
		/// <summary>
		/// Callers can swap the entity between setValue, getValue and Render; Render reads its
		/// DATA_STATUS_CODE and PK_DATA.
		/// </summary>
		public UID02150AE Entity
		{
			get {return _UID02150AEntity;}
			set {_UID02150AEntity = value;}
		}
		/// <summary>
		/// Search text that Render uses as the lookup value.
		/// </summary>
		public string ZZLookup
		{
			get {return _WebLookup.Text;}
			set {_WebLookup.Text = value;}
		}
		/// <summary>
		/// Selected lookup option that Render turns into a where clause.
		/// </summary>
		public string ZZWebOption
		{
			get {return _WebOption.Text;}
			set {_WebOption.Text = value;}
		}
		/// <summary>
		/// A value set here before OnInit is overwritten there.
		/// </summary>
		public WebPanels ZZPanels
		{
			get {return objWebPanels;}
			set {objWebPanels = value;}
		}
		/// <summary>
		/// OnInit overwrites this with ZZGeneral.DbName(), so a value set beforehand does not last.
		/// </summary>
		public string DbName
		{
			get {return _DbName;}
			set {_DbName = value;}
		}
		/// <summary>
		/// Key of the live session block; OnInit reads it from the request status and uses it to
		/// find LOGON_ID and LOGON_LANG.
		/// </summary>
		public string ZZLiveBlock
		{
			get {return _ZZLiveBlock;}
			set {_ZZLiveBlock = value;}
		}
		/// <summary>
		/// Set in OnInit from the live session block and used for the SECURITY_CODE permission
		/// check.
		/// </summary>
		public string ZZLOGON_ID
		{
			get {return _ZZLOGON_ID;}
			set {_ZZLOGON_ID = value;}
		}
		public string ZZEventOpts
		{
			get {return _ZZEventOpts;}
			set {_ZZEventOpts = value;}
		}
		public string ZZVIEW_STATUS_CODE
		{
			get {return _ZZVIEW_STATUS_CODE;}
			set {_ZZVIEW_STATUS_CODE = value;}
		}
		public string ZZVIEW_STAGEU_CODE
		{
			get {return _ZZVIEW_STAGEU_CODE;}
			set {_ZZVIEW_STAGEU_CODE = value;}
		}
		public string ZZEventStatus
		{
			get {return _ZZEventStatus;}
			set {_ZZEventStatus = value;}
		}
		public string ZZEventStage
		{
			get {return _ZZEventStage;}
			set {_ZZEventStage = value;}
		}
		public string ZZEventArgs
		{
			get {return _ZZEventArgs;}
			set {_ZZEventArgs = value;}
		}
		public string LOGON_LANG
		{
			get {return _LOGON_LANG;}
			set {_LOGON_LANG = value;}
		}
		public string ATVT_CODE
		{
			get {return _ATVT_CODE;}
			set {_ATVT_CODE = value;}
		}
		/// <summary>
		/// Starts as NONE; the toolbars read the entity's status instead of this one.
		/// </summary>
		public string DATA_STATUS_CODE
		{
			get {return _DATA_STATUS_CODE;}
			set {_DATA_STATUS_CODE = value;}
		}
		#endregion
	}
}
