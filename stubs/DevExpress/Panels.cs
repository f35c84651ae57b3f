// STAND-IN for DevExpress ASP.NET panels and tabs: callback panel, round panel, popup and page control.
// Written for this site; not DevExpress's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxCallbackPanel
{
    /// <summary>A panel whose content the client refreshes by PerformCallback(arg), raising Callback.</summary>
    public class ASPxCallbackPanel : Panel, ICallbackEventHandler
    {
        public Dictionary<string, object> JSProperties { get; } = new Dictionary<string, object>();
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
        public string ClientInstanceName { get; set; }
        public event CallbackEventHandlerBase Callback;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            DevExpress.Web.ASPxClasses.ClientScript.Register(this, ClientInstanceName, ClientSideEvents);
        }

        void ICallbackEventHandler.RaiseCallbackEvent(string argument)
        {
            if (Callback != null) Callback(this, new CallbackEventArgsBase(argument.Substring(1)));
        }

        string ICallbackEventHandler.GetCallbackResult()
        {
            return DevExpress.Web.ASPxClasses.ClientScript.CallbackResult(this, JSProperties);
        }
    }
}

namespace DevExpress.Web.ASPxRoundPanel
{
    public class ASPxRoundPanel : Panel
    {
        public string HeaderText { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<fieldset><legend>" + System.Web.HttpUtility.HtmlEncode(HeaderText) + "</legend>");
            base.RenderContents(writer);
            writer.Write("</fieldset>");
        }
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    /// <summary>A window over the page, hidden until the client calls Show().</summary>
    public class ASPxPopupControl : Panel
    {
        public string HeaderText { get; set; }
        public string ClientInstanceName { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            DevExpress.Web.ASPxClasses.ClientScript.Register(this, ClientInstanceName, null);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Style["display"] = "none";
            Style["position"] = "absolute";
            Style["background"] = "white";
            Style["border"] = "1px solid gray";
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div><b>" + System.Web.HttpUtility.HtmlEncode(HeaderText) + "</b> <a href=\"javascript:" + DevExpress.Web.ASPxClasses.ClientScript.NameOf(this, ClientInstanceName) + ".Hide()\">[x]</a></div>");
            base.RenderContents(writer);
        }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    [ParseChildren(false)]
    public class TabPage : Control
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class TabPageCollection : List<TabPage>
    {
        public TabPageCollection(IEnumerable<TabPage> pages) : base(pages) { }
        public TabPage FindByName(string name) { return Find(p => p.Name == name); }
    }

    /// <summary>Tabs over pages; the markup nests dx:TabPage controls in it.</summary>
    [ParseChildren(false)]
    public class ASPxPageControl : WebControl
    {
        /// <summary>
        /// A fresh list is built from the child TabPage controls on every read, so adding to or
        /// removing from it changes nothing in this stub, unlike DevExpress, where TabPages holds
        /// the pages itself.
        /// </summary>
        public TabPageCollection TabPages { get { return new TabPageCollection(Controls.OfType<TabPage>()); } }
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TabPage> visible = TabPages.Where(p => p.Visible).ToList();
            foreach (TabPage page in visible)
                writer.Write("<a href=\"#\" onclick=\"var d=this.parentNode.children;for(var i=0;i<d.length;i++)if(d[i].tagName=='DIV')d[i].style.display=d[i].id=='"
                    + page.ClientID + "'?'':'none';return false;\">" + System.Web.HttpUtility.HtmlEncode(page.Text) + "</a> ");
            foreach (TabPage page in visible)
            {
                writer.Write("<div id=\"" + page.ClientID + "\"" + (page == visible[0] ? "" : " style=\"display:none\"") + ">");
                page.RenderControl(writer);
                writer.Write("</div>");
            }
        }
    }
}
