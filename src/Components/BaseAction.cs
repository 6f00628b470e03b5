/*
 * Serves one screen per request. ProcessRequest sets an HTML content type, lets a subclass read
 * its input in OnInit, dispatches the posted event in Process, then renders into the response.
 * Subclasses fill DbName, ZZEventArgs and ZZVIEW_STATUS_CODE in OnInit, because Process reads them
 * right after. They override only the hooks they need, since the base hooks do nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;

namespace Ixlelin.UserPanel.Components
{
    /// <summary>
    /// The handler of a screen: OnInit, Process (the posted event), then Render into the response.
    /// </summary>
    public class BaseAction : IHttpHandler
    {
        public StreamContext Trans;
        public string DbName = "";
        public string ZZEventArgs = "";
        public string ZZVIEW_STATUS_CODE = "";

        public bool IsReusable
        {
            // False, so ASP.NET builds a new handler for each request, and the public fields never
            // carry one request's state into another.
            get { return false; }
        }
        public void ProcessRequest(HttpContext objHttpContext)
        {
            objHttpContext.Response.ContentType = "text/html";
            OnInit(objHttpContext);
            Process();
            HtmlTextWriter objTextWriter = new HtmlTextWriter(objHttpContext.Response.Output);
            Render(objTextWriter);
            objTextWriter.Flush();
        }
        public virtual void OnInit(HttpContext objHttpContext)
        {
        }
        /// <summary>
        /// ZZEventArgs is "action;code": "" and RETRIEVE retrieve, DEFAULT defaults, SAVE adds in view
        /// status ADDNEW and updates in UPDATE, DELETE deletes, any other action is user-defined.
        /// </summary>
        public virtual void Process()
        {
            // Only the first ';' splits: "RETRIEVE;L01" gives action RETRIEVE and code L01,
            // "X;a;b" gives code "a;b", and "FOO" gives action FOO with code "".
            int nIndex = ZZEventArgs.IndexOf(';');
            string cAction = nIndex < 0 ? ZZEventArgs : ZZEventArgs.Substring(0, nIndex);
            string cCode = nIndex < 0 ? "" : ZZEventArgs.Substring(nIndex + 1);
            switch (cAction)
            {
                case "":
                case "RETRIEVE":
                    OnRetrieve(cCode);
                    break;
                case "DEFAULT":
                    OnDefault();
                    break;
                case "SAVE":
                    // With any other view status, SAVE does nothing.
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") { OnAddNew(); }
                    else if (ZZVIEW_STATUS_CODE == "UPDATE") { OnUpdate(); }
                    break;
                case "DELETE":
                    OnDelete();
                    break;
                default:
                    OnUserDef(cAction, cCode);
                    break;
            }
        }
        public virtual void Render(HtmlTextWriter objTextWriter)
        {
        }
        public virtual void OnRetrieve(string cDefined_Code)
        {
        }
        public virtual void OnDefault()
        {
        }
        public virtual void OnAddNew()
        {
        }
        public virtual void OnUpdate()
        {
        }
        public virtual void OnDelete()
        {
        }
        public virtual void OnUserDef(string cAction_Code, string cDefined_Code)
        {
        }
    }
}
