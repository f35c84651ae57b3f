// STAND-IN for DevExpress ASP.NET (ASPxClasses): what the controls share, callbacks through ASP.NET's own
// client callbacks and a small client object per control. Written for this site; not DevExpress's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;

namespace DevExpress.Web.ASPxClasses;

public class CallbackEventArgsBase : EventArgs
{
    public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
    public string Parameter { get; private set; }
}

public delegate void CallbackEventHandlerBase(object source, CallbackEventArgsBase e);

/// <summary>Client event handlers, given in markup as ClientSideEvents-EndCallback="function(s,e){...}".</summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class ClientSideEvents
{
    /// <summary>
    /// This stub has only these two client events. DevExpress's ClientSideEvents classes also offer
    /// others, such as Init, so markup that sets those fails to parse here.
    /// </summary>
    public string EndCallback { get; set; }
    public string SelectedIndexChanged { get; set; }

    internal string ToScript()
    {
        return "{EndCallback:" + (EndCallback ?? "null") + ",SelectedIndexChanged:" + (SelectedIndexChanged ?? "null") + "}";
    }
}

/// <summary>
/// The client object has only the methods listed in Script. DevExpress's client objects have far
/// larger APIs, so a call to any other method fails in the browser.
/// </summary>
public static class ClientScript
{
    // Each control gets window[ClientInstanceName]: PerformCallback posts the form's current values through
    // WebForm_DoCallback; the answer is the cp... properties as JSON, \u0002, then the control's new HTML.
    const string Script = @"
function DxControl(id, uid, ev) { this.id = id; this.uid = uid; this.ev = ev; }
DxControl.prototype = {
  El: function () { return document.getElementById(this.id); },
  PerformCallback: function (arg) { this.Send('C' + arg); },
  Send: function (arg) {
    // Started after the current event: WebForm_DoCallback inside another callback's answer would answer that again.
    var s = this;
    setTimeout(function () {
      __theFormPostData = ''; __theFormPostCollection = []; WebForm_InitCallback();
      WebForm_DoCallback(s.uid, arg, function (r) { s.Done(r); }, null, function (m) { alert(m); }, true);
    }, 0);
  },
  Done: function (r) {
    var i = r.indexOf('\u0002'), p = JSON.parse(r.substring(0, i));
    for (var k in p) this[k] = p[k];
    this.El().outerHTML = r.substring(i + 1);
    if (this.ev.EndCallback) this.ev.EndCallback(this, {});
  },
  Fire: function (name) { if (this.ev[name]) this.ev[name](this, {}); },
  UpdateEdit: function () { this.Send('U'); },
  CancelEdit: function () { this.Send('X'); },
  SortBy: function (field) { this.Send('S' + field); },
  ApplyFilter: function () { this.Send('F'); },
  Show: function () { this.El().style.display = ''; },
  Hide: function () { this.El().style.display = 'none'; },
  GetValue: function () { return this.El().value; }
};";

    public static string NameOf(Control control, string clientInstanceName)
    {
        return "window['" + (string.IsNullOrEmpty(clientInstanceName) ? control.ClientID : clientInstanceName) + "']";
    }

    public static void Register(Control control, string clientInstanceName, ClientSideEvents events)
    {
        ClientScriptManager cs = control.Page.ClientScript;
        cs.RegisterClientScriptBlock(typeof(ClientScript), "dx", Script, true);
        if (control is ICallbackEventHandler) cs.GetCallbackEventReference(control, "''", "null", "null");
        cs.RegisterStartupScript(typeof(ClientScript), control.UniqueID, NameOf(control, clientInstanceName) + " = new DxControl('"
            + control.ClientID + "', '" + control.UniqueID + "', " + (events ?? new ClientSideEvents()).ToScript() + ");", true);
    }

    public static string CallbackResult(Control control, IDictionary<string, object> properties)
    {
        StringBuilder json = new StringBuilder("{");
        foreach (KeyValuePair<string, object> p in properties)
            json.Append(json.Length > 1 ? "," : "").Append(HttpUtility.JavaScriptStringEncode(p.Key, true)).Append(':')
                .Append(p.Value == null ? "null" : HttpUtility.JavaScriptStringEncode(p.Value.ToString(), true));
        StringWriter html = new StringWriter();
        control.RenderControl(new HtmlTextWriter(html));
        return json.Append('}').ToString() + "\u0002" + html;
    }
}
