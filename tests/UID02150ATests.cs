/*
 * Runs the UID02150A screen end to end against its database. Each test seeds tables through Rows
 * and Add, then sends form fields as a query string through Post, which runs UID02150AUI and
 * captures the page. It then checks the page with the Field and Code regexes and the tables with
 * direct queries. xUnit builds a new instance per test, so the constructor's fresh database keeps
 * the tests apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Xunit;

/// <summary>
/// Each job of the screen as the web host runs it: the request's fields in, the page and LOCATBM out,
/// over a test database made anew from db/schema.sql for each test.
/// </summary>
public class UID02150ATests
{
    public UID02150ATests()
    {
        // As Mono's ASP.NET host does, so that System.Web reads App.config (copied as web.config).
        AppDomain.CurrentDomain.SetData("DataDirectory", AppDomain.CurrentDomain.BaseDirectory);
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory + "/");
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        // Deleting the file before running schema.sql leaves no rows from an earlier test.
        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixlelin-test.db"));
        Rows(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
    }

    static List<VContexts> Rows(string cSql, params object[] values)
    {
        StreamContext objTrans = new StreamContext("IXLELIN");
        List<VContexts> wRows = ZZGeneral.Rows(objTrans, cSql, values);
        objTrans.Close();
        return wRows;
    }
    /// <summary>
    /// The default right of 50 is within reach of the ADMIN user the screen runs as here, while 60
    /// is not, as the security tests show.
    /// </summary>
    static void Add(string cCode, string cName, int nRight = 50)
    {
        Rows("INSERT INTO LOCATBM (LOC_CODE, LOC_NAME01, ZSECURITY_RIGHT) VALUES (@p0, @p1, @p2)", cCode, cName, nRight);
    }
    /// <summary>
    /// cFields must already be URL-encoded, as in "%20" for a space. Every post carries
    /// ZZLiveBlock=DEMO, so all posts share the same ZZPANEL rows, which is how ACTIVETAB finds an
    /// earlier lookup. HttpContext.Current is set for code that reads the current context.
    /// </summary>
    static string Post(string cFields)
    {
        StringWriter objWriter = new StringWriter();
        HttpContext objContext = new HttpContext(new HttpRequest("", "http://localhost/UID02150A.aspx", "ZZLiveBlock=DEMO&" + cFields), new HttpResponse(objWriter));
        HttpContext.Current = objContext;
        new UID02150AUI().ProcessRequest(objContext);
        return objWriter.ToString();
    }
    static string Field(string cHtml, string cName)
    {
        // Needs name and value as adjacent attributes in that order, as the inputs and checkboxes
        // write them. With no match it returns an empty string, which tests use to mean no
        // location is shown.
        return Regex.Match(cHtml, "name=\"" + cName + "\" value=\"([^\"]*)\"").Groups[1].Value;
    }
    static string Code(string cHtml)
    {
        return Field(cHtml, "Txt_LOCATBM_LOC_CODE");
    }
    /// <summary>
    /// The event is sent in VIEW status while ZZVIEW_STATUS_CODE picks adding or changing; cCode
    /// and cName go in unencoded, so callers encode spaces.
    /// </summary>
    static string Save(string cStatus, string cCode, string cName)
    {
        return Post("ZZEventArgs=SAVE&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=" + cStatus + "&Txt_LOCATBM_LOC_CODE=" + cCode + "&Txt_LOCATBM_LOC_NAME01=" + cName);
    }

    [Fact]
    public void OpenShowsTheFirstLocationOrTheLinkedOne()
    {
        // B2 is added first but A1 is shown, so opening follows code order, not insertion order.
        Add("B2", "South");
        Add("A1", "North");
        string wHtml = Post("");
        Assert.Equal("A1", Code(wHtml));
        Assert.Contains("<th>Security code 1</th>", wHtml);
        // A posted lnk_LOCATBM_LOC_CODE picks the location only on a first request; once
        // IsPostBack is Y it is ignored.
        Assert.Equal("B2", Code(Post("lnk_LOCATBM_LOC_CODE=B2")));
        Assert.Equal("A1", Code(Post("IsPostBack=Y&lnk_LOCATBM_LOC_CODE=B2")));
    }

    [Fact]
    public void BrowseMovesThroughTheLocationsInCodeOrder()
    {
        Add("A1", "North");
        Add("B2", "South");
        Add("C3", "East");
        // Every move is taken from the posted code B2.
        Assert.Equal("A1", Code(Post("ZZEventArgs=RETRIEVE;FIRST&Txt_LOCATBM_LOC_CODE=B2")));
        Assert.Equal("C3", Code(Post("ZZEventArgs=RETRIEVE;NEXT&Txt_LOCATBM_LOC_CODE=B2")));
        Assert.Equal("A1", Code(Post("ZZEventArgs=RETRIEVE;PREV&Txt_LOCATBM_LOC_CODE=B2")));
        Assert.Equal("C3", Code(Post("ZZEventArgs=RETRIEVE;LAST&Txt_LOCATBM_LOC_CODE=B2")));
    }

    [Fact]
    public void BrowseReportsTheEndsAndFollowsTheOrderSetting()
    {
        // An empty table gives DataBlank, and the ends give DataEOF and DataBOF instead of a
        // location.
        Assert.Contains("LOC_CODE DataBlank", Post("ZZEventArgs=RETRIEVE;FIRST"));
        Add("A1", "North");
        Add("B2", "South");
        Assert.Contains("LOC_CODE DataEOF", Post("ZZEventArgs=RETRIEVE;NEXT&Txt_LOCATBM_LOC_CODE=B2"));
        Assert.Contains("LOC_CODE DataBOF", Post("ZZEventArgs=RETRIEVE;PREV&Txt_LOCATBM_LOC_CODE=A1"));
        // A blank-user ZZOrderByAsc setting of NO reverses the order; the ADMIN row with YES then
        // wins over it.
        Rows("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', '', 'NO')");
        Assert.Equal("B2", Code(Post("ZZEventArgs=RETRIEVE;FIRST")));
        Assert.Equal("A1", Code(Post("ZZEventArgs=RETRIEVE;NEXT&Txt_LOCATBM_LOC_CODE=B2")));
        Rows("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'ADMIN', 'YES')");
        Assert.Equal("A1", Code(Post("ZZEventArgs=RETRIEVE;FIRST")));
    }

    [Fact]
    public void NewFillsTheDefaultsAndSaveStoresTheLocation()
    {
        Rows("INSERT INTO ZZDEFAULT VALUES ('UID02150A', 'LOC_NAME01', 'Main store')");
        // The data authority's security code and right are copied into the saved row.
        Rows("UPDATE ZZDATAAUTH SET SECURITY_CODE1 = 'S1', SECURITY_RIGHT = 40");
        // The DEFAULT event in ADDNEW status fills the name from the ZZDEFAULT row.
        string wHtml = Post("ZZEventArgs=DEFAULT&ZZEventStatus=ADDNEW");
        Assert.Equal("Main store", Field(wHtml, "Txt_LOCATBM_LOC_NAME01"));
        // In ADDNEW the code field is empty and editable, with no readonly, and limited to 8
        // characters.
        Assert.Contains("name=\"Txt_LOCATBM_LOC_CODE\" value=\"\" type=\"text\" maxlength=\"8\">", wHtml);
        wHtml = Save("ADDNEW", "A1", "North");
        VContexts objRow = Rows("SELECT * FROM LOCATBM")[0];
        Assert.Equal("North", objRow["LOC_NAME01"]);
        Assert.Equal("ADMIN", objRow["ZADD_USER"]);
        Assert.Equal("S1", objRow["ZSECURITY_CODE1"]);
        Assert.Equal("40", objRow["ZSECURITY_RIGHT"]);
        Assert.NotEqual("", objRow["ZADD_DATE"]);
        Assert.Equal("A1", Code(wHtml));
        Assert.Contains("<span id=\"Txt_LOCATBM_UZADD_USER\">ADMIN</span>", wHtml);
        Assert.Contains("<span id=\"Txt_LOCATBM_USECURITY_RIGHT\">40</span>", wHtml);
        // The list shows the new row right after the save.
        Assert.Contains("<td>A1</td><td>North</td>", wHtml);
    }

    [Fact]
    public void SaveRefusesMissingFieldsAndExistingCodes()
    {
        Assert.Contains("LOC_NAME01 DataMiss", Save("ADDNEW", "A1", ""));
        // %20, a lone space, counts as a missing code.
        Assert.Contains("LOC_CODE DataMiss", Save("ADDNEW", "%20", "North"));
        Add("A1", "North");
        Assert.Contains("LOC_CODE DataExist A1", Save("ADDNEW", "A1", "Other"));
        Assert.Equal("North", Rows("SELECT LOC_NAME01 FROM LOCATBM")[0]["LOC_NAME01"]);
        Assert.Single(Rows("SELECT * FROM LOCATBM"));
        // The trigger makes every insert fail, so the database message must appear as a
        // SystemError and no row may be added.
        Rows("CREATE TRIGGER CLOSED BEFORE INSERT ON LOCATBM BEGIN SELECT RAISE(ABORT, 'locations are closed'); END");
        string wHtml = Save("ADDNEW", "B2", "South");
        Assert.Contains("UID02150A SystemError", wHtml);
        Assert.Contains("locations are closed", wHtml);
        Assert.Single(Rows("SELECT * FROM LOCATBM"));
    }

    [Fact]
    public void EditThenSaveChangesTheName()
    {
        Add("A1", "North", 20);
        // RETRIEVE; with an empty second part, in UPDATE status, loads the row with the name
        // editable and limited to 30 characters.
        string wHtml = Post("ZZEventArgs=RETRIEVE;&ZZEventStatus=UPDATE&Txt_LOCATBM_LOC_CODE=A1");
        Assert.Contains("name=\"Txt_LOCATBM_LOC_NAME01\" value=\"North\" type=\"text\" maxlength=\"30\">", wHtml);
        wHtml = Save("UPDATE", "A1", "North%20gate");
        VContexts objRow = Rows("SELECT * FROM LOCATBM")[0];
        Assert.Equal("North gate", objRow["LOC_NAME01"]);
        Assert.Equal("ADMIN", objRow["ZCHG_USER"]);
        Assert.NotEqual("", objRow["ZCHG_DATE"]);
        Assert.Equal("North gate", Field(wHtml, "Txt_LOCATBM_LOC_NAME01"));
        Assert.Contains("<span id=\"Txt_LOCATBM_USECURITY_RIGHT\">20</span>", wHtml);
    }

    [Fact]
    public void ChangeRefusesAMissingNameAndRowsGoneOrOutOfReach()
    {
        Add("A1", "North");
        Add("H9", "High", 60);
        Assert.Contains("LOC_NAME01 DataMiss", Save("UPDATE", "A1", ""));
        // H9 at right 60 is out of reach and is reported exactly like the absent Z0.
        Assert.Contains("LOC_CODE DataNotFd", Save("UPDATE", "H9", "Other"));
        Assert.Contains("LOC_CODE DataNotFd", Save("UPDATE", "Z0", "Other"));
        Assert.Equal("High", Rows("SELECT LOC_NAME01 FROM LOCATBM WHERE LOC_CODE = 'H9'")[0]["LOC_NAME01"]);
        Assert.Single(Rows("SELECT * FROM LOCATBM WHERE LOC_NAME01 = 'North'"));
    }

    [Fact]
    public void DeleteRemovesTheLocationAndShowsTheNext()
    {
        Add("A1", "North");
        Add("B2", "South");
        // After A1 is deleted the page shows the next location; deleting it again finds nothing.
        Assert.Equal("B2", Code(Post("ZZEventArgs=DELETE&ZZEventStatus=VIEW&Txt_LOCATBM_LOC_CODE=A1")));
        Assert.Single(Rows("SELECT * FROM LOCATBM"));
        Assert.Contains("LOC_CODE DataNotFd", Post("ZZEventArgs=DELETE&ZZEventStatus=VIEW&Txt_LOCATBM_LOC_CODE=A1"));
    }

    [Fact]
    public void LookupFindsByCodeNameOrAnyColumnAndFiltersTheList()
    {
        Add("A1", "North");
        Add("B2", "South");
        Add("C3", "East");
        // ZZLOOKUP_ANY_COLUMN searches all columns: "out" matches South, the list drops A1, and
        // the field selector is hidden, so no select is written.
        string wHtml = Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_LOCATBM_LOC_CODE=A1&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN&Txt_Quick_Data=out");
        Assert.Equal("B2", Code(wHtml));
        Assert.Contains("<td>B2</td>", wHtml);
        Assert.DoesNotContain("<td>A1</td>", wHtml);
        Assert.DoesNotContain("<select", wHtml);
        // Matching finds a part of the value and ignores case: "3" finds C3 and "eas" finds East.
        Assert.Equal("C3", Code(Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Field=LOCATBM.LOC_CODE&Txt_Quick_Data=3")));
        Assert.Equal("C3", Code(Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Field=LOCATBM.LOC_NAME01&Txt_Quick_Data=eas")));
        // A lookup with no match keeps the posted location and its name.
        wHtml = Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_LOCATBM_LOC_CODE=A1&Txt_LOCATBM_LOC_NAME01=North&Txt_Quick_Field=LOCATBM.LOC_NAME01&Txt_Quick_Data=C3");
        Assert.Equal("A1", Code(wHtml));
        Assert.Equal("North", Field(wHtml, "Txt_LOCATBM_LOC_NAME01"));
        // With ZZLOOKUP_ANY_COLUMN set to NO, the selector becomes a select whose first option is
        // the location code.
        Rows("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', '', 'NO')");
        Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"LOCATBM.LOC_CODE\">Location code</option>", Post(""));
    }

    [Fact]
    public void PickUpShowsTheClickedRow()
    {
        Add("A1", "North");
        Add("B2", "South");
        // Takes PK_DATA from the onclick of B2's row; it is URL-encoded for the post since Base64
        // may hold +, / and =.
        string wPK_DATA = Regex.Match(Post(""), "PICKUP','VIEW','([^']*)'\\)\"><td>B2").Groups[1].Value;
        Assert.Equal("B2", Code(Post("ZZEventArgs=RETRIEVE;PICKUP&ZZEventOpts=" + HttpUtility.UrlEncode(wPK_DATA))));
    }

    [Fact]
    public void ReturningToTheTabRestoresTheLookupAndTheLocation()
    {
        Add("A1", "North");
        Add("B2", "South");
        Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Field=LOCATBM.LOC_NAME01&Txt_Quick_Data=sou");
        // ACTIVETAB restores the last lookup from the panel rows, with its text, field and result.
        string wHtml = Post("ZZEventArgs=RETRIEVE;ACTIVETAB");
        Assert.Equal("B2", Code(wHtml));
        Assert.Equal("sou", Field(wHtml, "Txt_Quick_Data"));
        Assert.Equal("LOCATBM.LOC_NAME01", Field(wHtml, "Txt_Quick_Field"));
        // A lookup posted without Txt_Quick_Field is stored with the field LOC_CODE, and the list
        // stays filtered.
        Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Data=B");
        wHtml = Post("ZZEventArgs=RETRIEVE;ACTIVETAB");
        Assert.Equal("LOC_CODE", Field(wHtml, "Txt_Quick_Field"));
        Assert.DoesNotContain("<td>A1</td>", wHtml);
    }

    [Fact]
    public void TheListShowsFifteenRowsAPageAndMarksTheShownLocation()
    {
        // Sixteen locations, L10 to L25: page 1 holds 15, marks L10 and links to page 2; page 2
        // holds only L25, links back and offers no page 3.
        for (int i = 10; i < 26; i++) { Add("L" + i, "Place " + i); }
        string wHtml = Post("");
        Assert.Equal(15, Regex.Matches(wHtml, "<td>L\\d+</td>").Count);
        Assert.Contains("<tr class=\"marked\" onclick=\"ZZEvent('RETRIEVE;PICKUP','VIEW','" + ZZGeneral.Base64Encoder("LOC_CODE=L10") + "')\"><td>L10</td>", wHtml);
        Assert.Contains("ZZPage('Wxf',2)", wHtml);
        wHtml = Post("Wxf_PAGE=2&Txt_LOCATBM_LOC_CODE=L10");
        Assert.Equal("<td>L25</td>", Regex.Match(wHtml, "<td>L\\d+</td>").Value);
        Assert.Single(Regex.Matches(wHtml, "<td>L\\d+</td>"));
        Assert.Contains("ZZPage('Wxf',1)", wHtml);
        Assert.DoesNotContain("ZZPage('Wxf',3)", wHtml);
    }

    [Fact]
    public void MissingRightsRefuseTheJobAndWriteNothing()
    {
        Add("A1", "North");
        // Leaving only ACCESS refuses adding, changing and deleting, and the refused add page
        // lacks the Security code 1 caption. Removing ACCESS too refuses opening.
        Rows("DELETE FROM ZZDOCSAUTH WHERE RIGHT_CODE <> 'ACCESS'");
        string wHtml = Save("ADDNEW", "B2", "South");
        Assert.Contains("UID02150A NotAddnewRight", wHtml);
        Assert.DoesNotContain("Security code 1", wHtml);
        Assert.Contains("UID02150A NotUpdateRight", Save("UPDATE", "A1", "Other"));
        Assert.Contains("UID02150A NotDeleteRight", Post("ZZEventArgs=DELETE&Txt_LOCATBM_LOC_CODE=A1"));
        Assert.Single(Rows("SELECT * FROM LOCATBM WHERE LOC_NAME01 = 'North'"));
        Rows("DELETE FROM ZZDOCSAUTH");
        Assert.Contains("UID02150A NotAccessRight", Post(""));
    }

    [Fact]
    public void RowsAboveTheUsersSecurityRightAreOutOfReach()
    {
        // H9 at 60 is hidden from browsing, lookup and delete.
        Add("H9", "High", 60);
        Assert.Contains("LOC_CODE DataBlank", Post("ZZEventArgs=RETRIEVE;FIRST"));
        Assert.Equal("", Code(Post("ZZEventArgs=RETRIEVE;LOOKUP&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN&Txt_Quick_Data=High")));
        Assert.Contains("LOC_CODE DataNotFd", Post("ZZEventArgs=DELETE&Txt_LOCATBM_LOC_CODE=H9"));
        Add("A1", "North", 0);
        Add("B2", "South", 30);
        string wHtml = Post("ZZEventArgs=RETRIEVE;LAST");
        Assert.Equal("B2", Code(wHtml));
        Assert.Contains("<span id=\"Txt_LOCATBM_USECURITY_RIGHT\">30</span>", wHtml);
        // Without ZZDATAAUTH rows, LAST lands on A1, the row with right 0, so B2 at 30 is out of
        // reach too.
        Rows("DELETE FROM ZZDATAAUTH");
        Assert.Equal("A1", Code(Post("ZZEventArgs=RETRIEVE;LAST")));
    }

    [Fact]
    public void CustomFieldsShowByTypeInOrdinalOrder()
    {
        // Ordinals 3, 2, 1 and 4 put C3, C2, C1 and C4 in that order, ahead of the location code.
        // The type letters give date, number, checkbox and text inputs, and C3 takes the caption
        // of lbl_LOC_NAME01.
        Rows("INSERT INTO ZZCDF VALUES ('UID02150A', 'C1', 'L', 'Checked', '', 0, 0, 'ADDNEW', 'Y', 3), "
            + "('UID02150A', 'C2', 'N', 'Weight', '', 8, 2, 'ADDNEW', '', 2), ('UID02150A', 'C3', 'D', 'Since', 'lbl_LOC_NAME01', 0, 0, 'ADDNEW', '', 1), "
            + "('UID02150A', 'C4', 'T', 'Note', '', 20, 0, 'ADDNEW', 'Y', 4)");
        Assert.Matches("<th>Location name \\*</th><td><input name=\"Txt_CDF_C3\" value=\"\" type=\"date\">.*"
            + "<th>Weight \\*</th><td><input name=\"Txt_CDF_C2\" value=\"\" type=\"number\" maxlength=\"8\">.*"
            + "<th>Checked</th><td><input type=\"checkbox\" name=\"Txt_CDF_C1\" value=\"Y\">.*"
            + "<th>Note</th><td><input name=\"Txt_CDF_C4\" value=\"\" type=\"text\" maxlength=\"20\">.*Txt_LOCATBM_LOC_CODE",
            Post("ZZVIEW_STATUS_CODE=ADDNEW"));
    }

    [Fact]
    public void AUserDefinedEventKeepsTheShownLocation()
    {
        Add("A1", "North");
        Add("B2", "South");
        // An event the screen does not handle keeps the posted values and adds no exception,
        // leaving the list empty.
        string wHtml = Post("ZZEventArgs=PRINT;LABEL&Txt_LOCATBM_LOC_CODE=B2&Txt_LOCATBM_LOC_NAME01=South");
        Assert.Equal("B2", Code(wHtml));
        Assert.Equal("South", Field(wHtml, "Txt_LOCATBM_LOC_NAME01"));
        Assert.Contains("<ul></ul>", wHtml);
    }

    [Fact]
    public void SearchFiltersAndItsKeysPickUpTheRow()
    {
        Add("A1", "North");
        Add("B2", "South");
        Add("C3", "Southwest");
        for (int i = 10; i < 20; i++) { Add("L" + i, "Place " + i); }
        StreamContext objTrans = new StreamContext("IXLELIN");
        UID02150AM objLogic = new UID02150AM();
        objLogic.Trans = objTrans;
        objLogic.ZZLOGON_ID = "ADMIN";
        objLogic.Initialize();
        XEventArgs objArgs = new XEventArgs();
        objArgs.Top = 5;
        // Two filters, name containing "south" in any case and code containing "C", leave only C3
        // Southwest.
        objArgs.Data["T1"] = "LOC_NAME01";
        objArgs.Data["V1"] = "south";
        objArgs.Data["T2"] = "LOCATBM.LOC_CODE";
        objArgs.Data["V2"] = "C";
        Wxf objWxf = objLogic.Search(objArgs, new UID02150AE()).Wxf;
        XEventArgs objPage = new XEventArgs();
        objPage.Top = 11;
        // Without filters, Top 11 returns 12 of the 13 rows, one more than Top.
        Assert.Equal(12, objLogic.Search(objPage, new UID02150AE()).Wxf.Rows.Count);
        objTrans.Close();
        Assert.Single(objWxf.Rows);
        Assert.Equal("Southwest", objWxf.Rows[0]["LOC_NAME01"]);
        // The PK_DATA of a search row picks that row up like a list click.
        Assert.Equal("C3", Code(Post("ZZEventArgs=RETRIEVE;PICKUP&ZZEventOpts=" + HttpUtility.UrlEncode(objWxf.Rows[0]["PK_DATA"]))));
    }

    [Fact]
    public void CloseRollsBackAnUncommittedWrite()
    {
        StreamContext objTrans = new StreamContext("IXLELIN");
        // A write saved but never committed is gone after Close.
        objTrans.Writeable = true;
        LOCATBMEntity objEntity = new LOCATBMEntity();
        objEntity.LOC_CODE = "A1";
        objTrans.SaveChanges(objEntity);
        objTrans.Close();
        Assert.Empty(Rows("SELECT * FROM LOCATBM"));
    }
}
