/*
 * Builds the HTML of a data-entry page from form controls, a lookup box, a paged query list and a
 * toolbar, and keeps per-panel values between requests in the ZZPANEL table. Window holds the
 * parts given to its Add methods. Its OnInit copies posted fields into the form controls and the
 * lookup and loads the live block's panel values. Its Render saves those values back, then fills
 * the template's placeholders with each part's Html. The view status code decides which controls
 * are editable. WebCellsPanel.Process must run before its Html, as it fills Wxf and the next-page
 * flag that Html reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Mono.Data.Sqlite;

namespace Ixlelin.Framework.UI
{
    /// <summary>
    /// A form control: editable while the view status is in STATUS_CODE (a comma list), read-only
    /// otherwise, a hidden input when STATUS_CODE is HIDDEN.
    /// </summary>
    public class AComponent
    {
        public string Name = "";
        public string Text = "";
        public string Caption = "";
        public string STATUS_CODE = "";
        public int Length = 0;
        public int Height = 0;
        public int Decimal_Point = 0;
        public int COLSPAN = 1;
        public int ROWSPAN = 1;
        /// <summary>
        /// Sort key in XForm.Html; equal keys keep their adding order, as LINQ OrderBy is stable.
        /// </summary>
        public int Index = 0;
        public bool Compulsory = false;
        /// <summary>
        /// Starts a new table row in XForm.Html, except before the first visible control.
        /// </summary>
        public bool NEW_LINE = false;
        public bool NEW_CELL = false;
        public bool LINE_REVEAL = false;
        /// <summary>
        /// Set by the WebDateBox and WebFloatBox constructors; WebCheckBox and WebCaption write
        /// their own markup without it.
        /// </summary>
        protected string InputType = "text";

        /// <summary>
        /// Name and Text are always HTML-encoded, and a Length of 0 or less writes no maxlength.
        /// When ZZGeneral.Holds finds the view status outside STATUS_CODE, readonly is added, so
        /// the value is still posted but cannot be typed over.
        /// </summary>
        public virtual string Html(string cViewStatus)
        {
            string wHtml = "<input name=\"" + HttpUtility.HtmlEncode(Name) + "\" value=\"" + HttpUtility.HtmlEncode(Text) + "\"";
            // Returns before type, maxlength and readonly are added, so a hidden control never
            // carries them.
            if (STATUS_CODE == "HIDDEN") { return wHtml + " type=\"hidden\">"; }
            wHtml += " type=\"" + InputType + "\"" + (Length > 0 ? " maxlength=\"" + Length + "\"" : "");
            return wHtml + (ZZGeneral.Holds(STATUS_CODE, cViewStatus) ? "" : " readonly") + ">";
        }
    }
    public class WebTextBox : AComponent
    {
        public string OnBlurEvents = "";
    }
    public class WebHideBox : AComponent
    {
    }
    public class WebDateBox : AComponent
    {
        public WebDateBox()
        {
            InputType = "date";
        }
    }
    public class WebFloatBox : AComponent
    {
        public WebFloatBox()
        {
            InputType = "number";
        }
    }
    public class WebCheckBox : AComponent
    {
        /// <summary>
        /// Checked only when Text is exactly "Y". Outside the editable statuses the box stays
        /// enabled, and so is still posted, but onclick returning false stops a click from changing
        /// it.
        /// </summary>
        public override string Html(string cViewStatus)
        {
            return "<input type=\"checkbox\" name=\"" + HttpUtility.HtmlEncode(Name) + "\" value=\"Y\"" + (Text == "Y" ? " checked" : "")
                + (ZZGeneral.Holds(STATUS_CODE, cViewStatus) ? "" : " onclick=\"return false\"") + ">";
        }
    }
    /// <summary>
    /// Display-only text.
    /// </summary>
    public class WebCaption : AComponent
    {
        /// <summary>
        /// Name becomes the span id, not a form name, so the text is shown but never posted back.
        /// </summary>
        public override string Html(string cViewStatus)
        {
            return "<span id=\"" + HttpUtility.HtmlEncode(Name) + "\">" + HttpUtility.HtmlEncode(Text) + "</span>";
        }
    }

    /// <summary>
    /// Objects render sorted by Index, and AuthObjects follow them unsorted; Html reads neither
    /// UID_CODE, DbName nor Depends.
    /// </summary>
    public class XForm
    {
        public string UID_CODE = "";
        public string DbName = "";
        public List<AComponent> Objects = new List<AComponent>();
        public List<AComponent> AuthObjects = new List<AComponent>();
        public List<VContexts> Depends = new List<VContexts>();

        public void AddObject(AComponent objComponent)
        {
            Objects.Add(objComponent);
        }
        public void AuthObject(AComponent objComponent)
        {
            AuthObjects.Add(objComponent);
        }
        /// <summary>
        /// Takes the caller's list object itself instead of appending to it, so later changes to
        /// that list show here.
        /// </summary>
        public void AddXDepend(List<VContexts> wDepends)
        {
            Depends = wDepends;
        }
        /// <summary>
        /// The controls by Index, then the display-only ones, as table rows that NEW_LINE starts.
        /// </summary>
        public string Html(string cViewStatus)
        {
            // Hidden inputs are collected apart and placed after the table, outside every cell.
            StringBuilder wRows = new StringBuilder();
            StringBuilder wHidden = new StringBuilder();
            foreach (AComponent objComponent in Objects.OrderBy(delegate (AComponent o) { return o.Index; }).Concat(AuthObjects))
            {
                if (objComponent.STATUS_CODE == "HIDDEN")
                {
                    wHidden.Append(objComponent.Html(cViewStatus));
                    continue;
                }
                // The length check keeps a first control with NEW_LINE from opening an empty row;
                // hidden controls never count, as they go to wHidden.
                if (objComponent.NEW_LINE && wRows.Length > 0) { wRows.Append("</tr><tr>"); }
                // Compulsory appends " *" to the encoded caption, as in <th>Weight *</th>.
                wRows.Append("<th>" + HttpUtility.HtmlEncode(objComponent.Caption) + (objComponent.Compulsory ? " *" : "") + "</th><td>" + objComponent.Html(cViewStatus) + "</td>");
            }
            return "<table><tr>" + wRows + "</tr></table>" + wHidden;
        }
    }

    /// <summary>
    /// A select of (value, caption) pairs, or a hidden input when STATUS_CODE is HIDDEN.
    /// </summary>
    public class WebOption
    {
        public string Name = "";
        public string Text = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public List<string[]> Options = new List<string[]>();

        public void Add(string cValue, string cCaption)
        {
            Options.Add(new string[] { cValue, cCaption });
        }
        public string Html()
        {
            if (STATUS_CODE == "HIDDEN")
            {
                // With empty Text the hidden field posts the first option's value, so a choice is
                // still sent; with no options it posts an empty value.
                string wValue = Text != "" || Options.Count == 0 ? Text : Options[0][0];
                return "<input type=\"hidden\" name=\"" + Name + "\" value=\"" + HttpUtility.HtmlEncode(wValue) + "\">";
            }
            // Only an option whose value equals Text exactly is marked selected.
            StringBuilder wHtml = new StringBuilder("<select name=\"" + Name + "\">");
            foreach (string[] wOption in Options)
            {
                wHtml.Append("<option value=\"" + HttpUtility.HtmlEncode(wOption[0]) + "\"" + (wOption[0] == Text ? " selected" : "") + ">" + HttpUtility.HtmlEncode(wOption[1]) + "</option>");
            }
            return wHtml + "</select>";
        }
    }

    /// <summary>
    /// Html gives the field selector, a text box always named Txt_Quick_Data and a button raising
    /// RETRIEVE;LOOKUP in VIEW status; Window.OnInit fills both Text values from the post.
    /// </summary>
    public class WebLookup
    {
        public string Text = "";
        public string UGET_CODE = "";
        public string DbName = "";
        public StreamContext Trans;
        public WebOption XWebOption = new WebOption();

        public string Html()
        {
            return XWebOption.Html() + "<input name=\"Txt_Quick_Data\" value=\"" + HttpUtility.HtmlEncode(Text) + "\">"
                + "<button type=\"button\" onclick=\"ZZEvent('RETRIEVE;LOOKUP','VIEW','')\">Lookup</button>";
        }
    }

    /// <summary>
    /// The list of a ZZSQL query, a page of PageSize rows; VIEW_STATUS["PAGE"] is the page.
    /// </summary>
    public class WebCellsPanel
    {
        public string ZZMUKI_EDITION = "";
        public string Name = "";
        public string UID_CODE = "";
        public string USQL_CODE = "";
        public string STATUS_CODE = "";
        public string DbName = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        /// <summary>
        /// "RETRIEVE;LOOKUP" makes Process restart at page 1, as a lookup changes the rows.
        /// </summary>
        public string ZZEventArgs = "";
        public string Pointer_Value = "";
        public bool IsRender = false;
        public bool WxfLook_Up = false;
        public int PageSize = 15;
        public StreamContext Trans;
        public VContexts VIEW_STATUS = new VContexts();
        public Wxf Wxf = new Wxf();
        /// <summary>
        /// Set by Process when a row lies past the current page; Html then writes the forward link.
        /// </summary>
        private bool _NextPage = false;
        private List<string[]> _Wheres = new List<string[]>();

        public void OnInit(HttpContext objHttpContext)
        {
            // Reads the hidden Name_PAGE input that Html writes, so the page survives a post.
            VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"];
        }
        public void AddXWhereClause(string cMode, string cColumns, string cValue)
        {
            _Wheres.Add(new string[] { cMode, cColumns, cValue });
        }
        /// <summary>
        /// Reads the page into Wxf, each row's PK_DATA built from its key columns; a lookup starts at page 1.
        /// </summary>
        public void Process()
        {
            // Math.Max lifts zero or a negative page to 1, and the value is stored back so Html
            // shows the page actually read.
            int nPage = ZZEventArgs == "RETRIEVE;LOOKUP" ? 1 : Math.Max(1, VIEW_STATUS.getInteger("PAGE"));
            VIEW_STATUS["PAGE"] = nPage.ToString();
            ZZSQLStatement objStatement = new ZZSQLStatement();
            objStatement.Trans = Trans;
            objStatement.UID_CODE = UID_CODE;
            // nPage * PageSize + 1 is the most rows the loop reads. For page 2 with 15 a page that
            // is 31: 15 skipped, 15 shown and one that only tells whether page 3 exists.
            objStatement.Restrict = nPage * PageSize + 1;
            objStatement.Process(USQL_CODE);
            ZZQLite objZZQLite = objStatement.oZZQLite;
            // The extra clauses go in after Process and before Make, whose result is SQLStatement.
            foreach (string[] wWhere in _Wheres)
            {
                objZZQLite.AddXWhereClause(wWhere[0], wWhere[1], wWhere[2]);
            }
            objZZQLite.Make();
            QueryRows objQueryRows = new QueryRows(Trans);
            objQueryRows.CommandText = objZZQLite.SQLStatement;
            objQueryRows.Open();
            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;
            // A new Wxf drops the rows of an earlier call. Columns are declared in
            // AttributeMappings order, which the index i below relies on to match the query's
            // columns.
            Wxf = new Wxf();
            objZZQLite.AttributeMappings.ForEach(Wxf.XDeclare);
            for (int nRow = 0; !objQueryRows.EOF; nRow++, objQueryRows.MoveNext())
            {
                if (nRow < (nPage - 1) * PageSize) { continue; }
                // Row nPage * PageSize belongs to the next page, so its presence is all that is
                // needed, and reading stops.
                if (nRow == nPage * PageSize) { _NextPage = true; break; }
                Wxf.AddNew();
                string wPK_DATA = "";
                for (int i = 0; i < objZZQLite.AttributeMappings.Count; i++)
                {
                    AttributeMapping objMapping = objZZQLite.AttributeMappings[i];
                    Wxf[objMapping.Name] = objQueryRows[i];
                    // Only columns whose metadata marks them as primary key add to PK_DATA.
                    objZZCOLUMN.getDefault(objMapping.TableName, objMapping.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        // Each part is Base64 of "COLUMN=value", and parts are joined by "|" in
                        // column order: LOC_CODE L10 gives
                        // ZZGeneral.Base64Encoder("LOC_CODE=L10").
                        wPK_DATA += (wPK_DATA != "" ? "|" : "") + ZZGeneral.Base64Encoder(objMapping.ColumnName + "=" + objQueryRows[i]);
                    }
                }
                // Html compares this with Pointer_Value and sends it with a pickup.
                Wxf.PK_DATA = wPK_DATA;
                Wxf.Update();
            }
            objQueryRows.Close();
        }
        /// <summary>
        /// The rows, the one whose PK_DATA is Pointer_Value marked; with WxfLook_Up a click picks a row up.
        /// </summary>
        public string Html()
        {
            if (!IsRender) { return ""; }
            StringBuilder wHtml = new StringBuilder("<input type=\"hidden\" name=\"" + Name + "_PAGE\" value=\"" + VIEW_STATUS["PAGE"] + "\"><table class=\"list\"><tr>");
            foreach (AttributeMapping objMapping in Wxf.Columns)
            {
                wHtml.Append("<th>" + HttpUtility.HtmlEncode(objMapping.Name) + "</th>");
            }
            wHtml.Append("</tr>");
            foreach (VContexts objRow in Wxf.Rows)
            {
                // Marking compares whole PK_DATA strings, so Pointer_Value must be built as in
                // Process.
                wHtml.Append("<tr" + (objRow["PK_DATA"] == Pointer_Value ? " class=\"marked\"" : "")
                    + (WxfLook_Up ? " onclick=\"ZZEvent('RETRIEVE;PICKUP','VIEW','" + objRow["PK_DATA"] + "')\"" : "") + ">");
                foreach (AttributeMapping objMapping in Wxf.Columns)
                {
                    wHtml.Append("<td>" + HttpUtility.HtmlEncode(objRow[objMapping.Name]) + "</td>");
                }
                wHtml.Append("</tr>");
            }
            int nPage = VIEW_STATUS.getInteger("PAGE");
            // The back link needs a page past 1, and the forward link needs the extra row Process
            // saw. Page 2 of 16 rows ends with a link to page 1 and "Page 2".
            wHtml.Append("</table>" + (nPage > 1 ? "<a href=\"#\" onclick=\"ZZPage('" + Name + "'," + (nPage - 1) + ")\">&lt;</a> " : "") + "Page " + nPage);
            return wHtml + (_NextPage ? " <a href=\"#\" onclick=\"ZZPage('" + Name + "'," + (nPage + 1) + ")\">&gt;</a>" : "");
        }
    }

    /// <summary>
    /// Values kept per panel and key; a VContexts value is kept as "k=v|k=v".
    /// </summary>
    public class WebPanels
    {
        public Dictionary<string, VContexts> Items = new Dictionary<string, VContexts>();

        public string this[string cPanel, string cKey]
        {
            // An unknown panel reads as an empty string; the setter creates a panel on its first
            // write.
            get { return Items.ContainsKey(cPanel) ? Items[cPanel][cKey] : ""; }
            set
            {
                if (!Items.ContainsKey(cPanel)) { Items[cPanel] = new VContexts(); }
                Items[cPanel][cKey] = value;
            }
        }
        /// <summary>
        /// Flattens the VContexts in Items order, so an empty one stores an empty string;
        /// getVContexts reads it back through Spliter.
        /// </summary>
        public void setValue(string cPanel, string cKey, VContexts objValue)
        {
            List<string> wPairs = new List<string>();
            foreach (KeyValuePair<string, string> objPair in objValue.Items)
            {
                wPairs.Add(objPair.Key + "=" + objPair.Value);
            }
            this[cPanel, cKey] = string.Join("|", wPairs);
        }
        public VContexts getVContexts(string cPanel, string cKey)
        {
            Ixlelin.Framework.Util.Spliter objSpliter = new Ixlelin.Framework.Util.Spliter(this[cPanel, cKey]);
            objSpliter.Split();
            return objSpliter.Values;
        }
    }

    public class dbTab
    {
        public string UID_CODE = "";
        public StreamContext Trans;
        public WebPanels Panels = new WebPanels();

        public void Create()
        {
            // Replaces Panels with an empty one, dropping every stored value.
            Panels = new WebPanels();
        }
    }

    /// <summary>
    /// The request's status fields. ZZVIEW_STATUS_CODE defaults to VIEW, ZZEventStatus and ZZEventStage
    /// to the view's status and stage.
    /// </summary>
    public class XStatus : VContexts
    {
        public void OnInit(HttpContext objHttpContext)
        {
            foreach (string cKey in new string[] { "ZZLiveBlock", "ZZEventArgs", "ZZEventOpts", "ZZEventStatus", "ZZEventStage", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "LOGON_LANG", "IsPostBack" })
            {
                this[cKey] = objHttpContext.Request[cKey];
            }
            // The view status is defaulted first because the next line copies it: with neither
            // field posted, ZZEventStatus becomes VIEW.
            if (this["ZZVIEW_STATUS_CODE"] == "") { this["ZZVIEW_STATUS_CODE"] = "VIEW"; }
            if (this["ZZEventStatus"] == "") { this["ZZEventStatus"] = this["ZZVIEW_STATUS_CODE"]; }
            // The view stage has no default of its own, so it is copied as posted.
            if (this["ZZEventStage"] == "") { this["ZZEventStage"] = this["ZZVIEW_STAGEU_CODE"]; }
        }
    }

    public class WebBTNS : List<VContexts>
    {
    }

    /// <summary>
    /// The buttons of each set in BTNS_CODE (a ';'-list) and BTN_CLASS_CODE whose DATA_STATUS is empty
    /// or holds DATA_STATUS_CODE.
    /// </summary>
    public class ZZBTNS
    {
        public string BTNS_CODE = "";
        public string UID_CODE = "";
        public string BTN_CLASS_CODE = "";
        public string DATA_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public StreamContext Trans;
        public WebBTNS XWebBTNS = new WebBTNS();

        /// <summary>
        /// Runs one query per ';'-separated code, in list order, each sorted by ORDINAL; an empty
        /// BTNS_CODE still runs one query, for the code "". Matching buttons are appended to
        /// XWebBTNS.
        /// </summary>
        public void Process()
        {
            foreach (string cCode in BTNS_CODE.Split(';'))
            {
                foreach (VContexts objButton in ZZGeneral.Rows(Trans, "SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND BTN_CLASS_CODE = @p1 ORDER BY ORDINAL", cCode, BTN_CLASS_CODE))
                {
                    if (objButton["DATA_STATUS"] == "" || ZZGeneral.Holds(objButton["DATA_STATUS"], DATA_STATUS_CODE)) { XWebBTNS.Add(objButton); }
                }
            }
        }
    }

    public class dbToolbar : ZZBTNS
    {
        public dbToolbar()
        {
            BTN_CLASS_CODE = "TOOLBAR";
        }
    }

    /// <summary>
    /// The page: fills the form from the request, keeps the panels per live block in ZZPANEL, and
    /// renders through web/Templates/Template.
    /// </summary>
    public class Window
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string LOGON_LANG = "";
        public string DbName = "";
        public string UID_CODE = "";
        public string Template = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public XStatus WindowsStatus = new XStatus();
        public List<LogisticException> Exceptions = new List<LogisticException>();
        /// <summary>
        /// Each part starts as an empty instance, so Render still works when an Add method was
        /// never called.
        /// </summary>
        private WebPanels _Panels = new WebPanels();
        private WebLookup _Lookup = new WebLookup();
        private XForm _Form = new XForm();
        private WebCellsPanel _List = new WebCellsPanel();
        private WebBTNS _Toolbar = new WebBTNS();

        public void AddPanels(WebPanels objPanels)
        {
            _Panels = objPanels;
        }
        public void AddLookUp(WebLookup objLookup)
        {
            _Lookup = objLookup;
        }
        public void AddWebForm(XForm objForm)
        {
            _Form = objForm;
        }
        public void AddWxfPanel(WebCellsPanel objList)
        {
            _List = objList;
        }
        public void AddToolBar(WebBTNS objToolbar)
        {
            _Toolbar = objToolbar;
        }
        /// <summary>
        /// Call after the Add methods: it writes into the form, lookup and panels held at that
        /// moment.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            foreach (AComponent objComponent in _Form.Objects)
            {
                // A field absent from the request keeps its Text; a posted empty string clears it.
                objComponent.Text = objHttpContext.Request[objComponent.Name] ?? objComponent.Text;
            }
            // Unlike form fields, the lookup box and selector reset to empty when not posted.
            _Lookup.Text = objHttpContext.Request["Txt_Quick_Data"] ?? "";
            _Lookup.XWebOption.Text = objHttpContext.Request[_Lookup.XWebOption.Name] ?? "";
            // Stored values of the live block overwrite the same keys already in _Panels.
            foreach (VContexts objRow in ZZGeneral.Rows(Trans, "SELECT * FROM ZZPANEL WHERE LIVE_BLOCK = @p0", ZZLiveBlock))
            {
                _Panels[objRow["PANEL_CODE"], objRow["KEY_CODE"]] = objRow["KEY_VALUE"];
            }
        }
        public void Render(HtmlTextWriter objTextWriter)
        {
            // Panel values are saved before the template is read, so they are stored even when
            // rendering later throws.
            foreach (KeyValuePair<string, VContexts> objPanel in _Panels.Items)
            {
                foreach (KeyValuePair<string, string> objPair in objPanel.Value.Items)
                {
                    using (SqliteCommand objCommand = Trans.CreateCommand("INSERT OR REPLACE INTO ZZPANEL (LIVE_BLOCK, PANEL_CODE, KEY_CODE, KEY_VALUE) VALUES (@p0, @p1, @p2, @p3)", ZZLiveBlock, objPanel.Key, objPair.Key, objPair.Value))
                    {
                        objCommand.ExecuteNonQuery();
                    }
                }
            }
            StringBuilder wStatus = new StringBuilder();
            foreach (KeyValuePair<string, string> objPair in WindowsStatus.Items)
            {
                // IsPostBack always goes back as Y, so the next post counts as a postback. ZZEvent
                // fields are blanked so an event is not raised twice, and other fields echo as
                // posted.
                string wValue = objPair.Key == "IsPostBack" ? "Y" : objPair.Key.StartsWith("ZZEvent") ? "" : objPair.Value;
                wStatus.Append("<input type=\"hidden\" name=\"" + objPair.Key + "\" value=\"" + HttpUtility.HtmlEncode(wValue) + "\">");
            }
            StringBuilder wToolbar = new StringBuilder();
            foreach (VContexts objButton in _Toolbar)
            {
                // A button with a VIEW_STATUS shows only in the view statuses it holds; one with
                // an empty VIEW_STATUS always shows.
                if (objButton["VIEW_STATUS"] != "" && !ZZGeneral.Holds(objButton["VIEW_STATUS"], VIEW_STATUS_CODE)) { continue; }
                wToolbar.Append("<button type=\"button\" onclick=\"ZZEvent('" + objButton["EVENT_ARGS"] + "','" + objButton["EVENT_STATUS"] + "','')\">"
                    + HttpUtility.HtmlEncode(objButton["BTN_NAME"]) + "</button> ");
            }
            StringBuilder wExceptions = new StringBuilder();
            foreach (LogisticException objException in Exceptions)
            {
                // Each item reads name, code and reference, such as "LOC_CODE DataExist A1".
                wExceptions.Append("<li>" + HttpUtility.HtmlEncode(objException.Name + " " + objException.Logistic + " " + objException.Refx) + "</li>");
            }
            string wTemplate = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", Template));
            // Replace swaps every occurrence; a placeholder absent from the template leaves that
            // part out of the page.
            objTextWriter.Write(wTemplate.Replace("{STATUS}", wStatus.ToString()).Replace("{TOOLBAR}", wToolbar.ToString())
                .Replace("{EXCEPTIONS}", wExceptions.ToString()).Replace("{LOOKUP}", _Lookup.Html())
                .Replace("{FORM}", _Form.Html(VIEW_STATUS_CODE)).Replace("{LIST}", _List.Html()));
        }
    }
}
