// STAND-IN for DevExpress ASP.NET editors: combo box and date edit, on ASP.NET's DropDownList and TextBox.
// Written for this site; not DevExpress's code.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors;

public class ListEditItem
{
    public ListEditItem(string text) : this(text, text) { }
    public ListEditItem(string text, object value) { Text = text; Value = value; }
    public string Text { get; set; }
    public object Value { get; set; }

    public static implicit operator ListItem(ListEditItem item)
    {
        return new ListItem(item.Text, Convert.ToString(item.Value));
    }
}

/// <summary>A drop-down list bound by DataSourceID (TextField, ValueField); Callback refills it from the client.</summary>
public class ASPxComboBox : DropDownList, ICallbackEventHandler
{
    public string TextField { get { return DataTextField; } set { DataTextField = value; } }
    public string ValueField { get { return DataValueField; } set { DataValueField = value; } }
    public string ClientInstanceName { get; set; }
    public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
    public event CallbackEventHandlerBase Callback;

    public bool ClientEnabled
    {
        get { return ViewState["ClientEnabled"] == null || (bool)ViewState["ClientEnabled"]; }
        set { ViewState["ClientEnabled"] = value; }
    }

    public object Value
    {
        // The value comes from the ListItem as a string. DevExpress's combo box instead gives it
        // converted to its ValueType.
        get { return SelectedItem == null ? null : SelectedItem.Value; }
        set { Select(() => Items.FindByValue(Convert.ToString(value))); }
    }

    public override string Text
    {
        get { return SelectedItem == null ? "" : SelectedItem.Text; }
        set { Select(() => Items.FindByText(value)); }
    }

    void Select(Func<ListItem> find)
    {
        EnsureDataBound();
        ClearSelection();
        ListItem item = find();
        if (item != null) item.Selected = true;
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        DevExpress.Web.ASPxClasses.ClientScript.Register(this, ClientInstanceName, ClientSideEvents);
        if (ClientSideEvents.SelectedIndexChanged != null)
            Attributes["onchange"] = DevExpress.Web.ASPxClasses.ClientScript.NameOf(this, ClientInstanceName) + ".Fire('SelectedIndexChanged')";
    }

    protected override void Render(HtmlTextWriter writer)
    {
        // A client-disabled editor still posts its value, as the real one does.
        if (!ClientEnabled)
        {
            writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(Convert.ToString(Value)) + "\" />");
            Attributes["disabled"] = "disabled";
            System.IO.StringWriter html = new System.IO.StringWriter();
            base.Render(new HtmlTextWriter(html));
            writer.Write(html.ToString().Replace("name=\"" + UniqueID + "\"", "name=\"" + UniqueID + "$Shown\""));
            return;
        }
        base.Render(writer);
    }

    void ICallbackEventHandler.RaiseCallbackEvent(string argument)
    {
        if (Callback != null) Callback(this, new CallbackEventArgsBase(argument.Substring(1)));
    }

    string ICallbackEventHandler.GetCallbackResult()
    {
        return DevExpress.Web.ASPxClasses.ClientScript.CallbackResult(this, new System.Collections.Generic.Dictionary<string, object>());
    }
}

/// <summary>A date typed and shown in EditFormatString (dd-MM-yyyy unless the markup says otherwise).</summary>
public class ASPxDateEdit : TextBox
{
    public string EditFormatString
    {
        // With no format set, this stub uses dd-MM-yyyy. DevExpress's ASPxDateEdit has an empty
        // EditFormatString by default and follows the culture's short date pattern.
        get { return (string)ViewState["EditFormatString"] ?? "dd-MM-yyyy"; }
        set { ViewState["EditFormatString"] = value; }
    }

    public DateTime Date
    {
        // Empty or differently formatted text makes ParseExact throw here, whereas DevExpress
        // returns DateTime.MinValue for an empty editor.
        get { return DateTime.ParseExact(Text.Trim(), EditFormatString, CultureInfo.InvariantCulture); }
        set { Text = value.ToString(EditFormatString, CultureInfo.InvariantCulture); }
    }

    public object Value
    {
        get { return Text.Trim() == "" ? null : (object)Date; }
        set { if (value == null) Text = ""; else Date = Convert.ToDateTime(value); }
    }

    protected override object SaveViewState()
    {
        // Keeps the date when the editor is disabled and posts nothing.
        ViewState.SetItemDirty("Text", true);
        return base.SaveViewState();
    }
}
