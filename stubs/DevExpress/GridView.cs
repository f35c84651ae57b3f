// STAND-IN for the DevExpress ASP.NET grid: binds its DataSourceID, sorts, filters, adds rows through an
// edit-form template and answers client callbacks. Written for this site; not DevExpress's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxGridView;

public class GridViewColumn
{
    public string Name { get; set; }
    public string Caption { get; set; }
    public bool Visible { get; set; } = true;
}

public class GridViewDataColumn : GridViewColumn
{
    public string FieldName { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
    public ITemplate DataItemTemplate { get; set; }
}

public class GridViewDataTextColumn : GridViewDataColumn { }

public class GridViewColumnCollection : List<GridViewColumn>
{
    /// <summary>The column by Name, else by FieldName.</summary>
    public GridViewColumn this[string name]
    {
        get { return Find(c => c.Name == name) ?? Find(c => c is GridViewDataColumn && ((GridViewDataColumn)c).FieldName == name); }
    }
}

public class GridViewDataItemTemplateContainer : Control, INamingContainer, IDataItemContainer
{
    public GridViewDataItemTemplateContainer(object dataItem, int index) { DataItem = dataItem; DataItemIndex = index; }
    public object DataItem { get; private set; }
    public int DataItemIndex { get; private set; }
    public int DisplayIndex { get { return DataItemIndex; } }
}

/// <summary>The new row's form: its data item is empty, so binding it only loads its list editors.</summary>
public class GridViewEditFormTemplateContainer : Control, INamingContainer, IDataItemContainer
{
    public object DataItem { get { return null; } }
    public int DataItemIndex { get { return -1; } }
    public int DisplayIndex { get { return -1; } }
}

public class GridViewTemplates
{
    [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewEditFormTemplateContainer), BindingDirection.TwoWay)]
    public IBindableTemplate EditForm { get; set; }
}

public class ASPxGridViewSettings
{
    public bool ShowFilterRow { get; set; }
}

public class ASPxGridViewCustomCallbackEventArgs : EventArgs
{
    public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
    public string Parameters { get; private set; }
}

public class ASPxGridViewClientJSPropertiesEventArgs : EventArgs
{
    public ASPxGridViewClientJSPropertiesEventArgs(Dictionary<string, object> properties) { Properties = properties; }
    public Dictionary<string, object> Properties { get; private set; }
}

public class ASPxGridViewTableRowEventArgs : EventArgs { }

public class ASPxGridViewTableDataCellEventArgs : EventArgs { }


[ParseChildren(true), PersistChildren(false)]
public class ASPxGridView : DataBoundControl, ICallbackEventHandler, INamingContainer
{
    IEnumerable data;
    GridViewEditFormTemplateContainer editForm;
    bool editingNew;
    string sort = "";

    [PersistenceMode(PersistenceMode.InnerProperty)]
    public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public GridViewTemplates Templates { get; } = new GridViewTemplates();
    public ASPxGridViewSettings Settings { get; } = new ASPxGridViewSettings();
    public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
    /// <summary>
    /// Names are not checked here, but DevExpress requires JSProperties names to begin with cp.
    /// </summary>
    public Dictionary<string, object> JSProperties { get; } = new Dictionary<string, object>();
    public string KeyFieldName { get; set; }
    public string ClientInstanceName { get; set; }
    /// <summary>
    /// This is a DataView RowFilter expression and Rows applies it as one. DevExpress writes
    /// FilterExpression in its own criteria language, so an expression taken from DevExpress code
    /// may not parse here.
    /// </summary>
    public string FilterExpression { get; set; } = "";

    public event EventHandler<ASPxGridViewCustomCallbackEventArgs> CustomCallback;
    public event EventHandler<ASPxGridViewClientJSPropertiesEventArgs> CustomJSProperties;
    public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
    public event EventHandler<ASPxGridViewTableDataCellEventArgs> HtmlDataCellPrepared;

    string StateField { get { return UniqueID + "$State"; } }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        // The client keeps the grid's state (filter row, sorting, new-row form, shown columns, filter) in a hidden field.
        string[] state = (Page.Request.Form[StateField] ?? "").Split(new[] { '|' }, 5);
        if (state.Length < 5) return;
        Settings.ShowFilterRow = state[0] == "1";
        sort = state[1];
        if (state[2] == "1") AddNewRow();
        for (int i = 0; i < Columns.Count && i < state[3].Length; i++) Columns[i].Visible = state[3][i] == '1';
        FilterExpression = state[4];
    }

    protected override void PerformDataBinding(IEnumerable data)
    {
        this.data = data;
    }

    public void ClearSort() { sort = ""; }

    public void AddNewRow()
    {
        editingNew = true;
        FindEditFormTemplateControl(null);
    }

    public Control FindEditFormTemplateControl(string id)
    {
        if (editForm == null && Templates.EditForm != null)
        {
            editForm = new GridViewEditFormTemplateContainer { ID = "EditForm" };
            Templates.EditForm.InstantiateIn(editForm);
            Controls.Add(editForm);
            editForm.DataBind();
        }
        return editForm == null || id == null ? null : editForm.FindControl(id);
    }

    /// <summary>The visible data columns and the rows they show, filtered and sorted as on screen.</summary>
    internal List<GridViewDataColumn> VisibleColumns
    {
        get { return Columns.OfType<GridViewDataColumn>().Where(c => c.Visible && c.FieldName != null).ToList(); }
    }

    internal List<object> Rows()
    {
        if (data == null) DataBind();
        DataView view = data as DataView;
        if (view != null)
        {
            view.RowFilter = FilterExpression;
            view.Sort = sort;
        }
        return data == null ? new List<object>() : data.Cast<object>().ToList();
    }

    internal static string Text(object row, string field)
    {
        return Convert.ToString(DataBinder.Eval(row, field));
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        DevExpress.Web.ASPxClasses.ClientScript.Register(this, ClientInstanceName, ClientSideEvents);
    }

    protected override void Render(HtmlTextWriter w)
    {
        string name = DevExpress.Web.ASPxClasses.ClientScript.NameOf(this, ClientInstanceName);
        List<object> rows = Rows();
        List<GridViewColumn> columns = Columns.Where(c => c.Visible).ToList();
        w.Write("<div id=\"" + ClientID + "\"><input type=\"hidden\" name=\"" + StateField + "\" value=\""
            + HttpUtility.HtmlAttributeEncode((Settings.ShowFilterRow ? "1" : "0") + "|" + sort + "|" + (editingNew ? "1" : "0") + "|"
            + string.Concat(Columns.Select(c => c.Visible ? "1" : "0")) + "|" + FilterExpression) + "\" />");
        w.Write("<table class=\"dxgvTable\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr>");
        foreach (GridViewColumn c in columns)
        {
            string field = c is GridViewDataColumn ? ((GridViewDataColumn)c).FieldName : null;
            w.Write(field == null ? "<th>" : "<th style=\"cursor:pointer\" onclick=\"" + name + ".SortBy('" + field + "')\">");
            w.Write(HttpUtility.HtmlEncode(c.Caption ?? field ?? c.Name) + "</th>");
        }
        w.Write("</tr>");
        if (Settings.ShowFilterRow)
        {
            w.Write("<tr class=\"dxgvFilterRow\">");
            for (int i = 0; i < columns.Count; i++)
                w.Write("<td><input type=\"text\" name=\"" + UniqueID + "$Filter" + i + "\" value=\"" + HttpUtility.HtmlAttributeEncode(FilterExpression == "" ? "" : Page.Request.Form[UniqueID + "$Filter" + i])
                    + "\" onkeydown=\"if(event.keyCode==13){" + name + ".ApplyFilter();return false;}\" /></td>");
            w.Write("</tr>");
        }
        if (editingNew && editForm != null)
        {
            w.Write("<tr class=\"dxgvEditForm\"><td colspan=\"" + columns.Count + "\">");
            editForm.RenderControl(w);
            w.Write("</td></tr>");
        }
        // All rows render at once because this stub has no pager, while DevExpress's grid pages
        // rows by default.
        for (int r = 0; r < rows.Count; r++)
        {
            // The row and cell events carry empty arguments with no row index, values or cell.
            // DevExpress's arguments expose all of these.
            if (HtmlRowCreated != null) HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs());
            w.Write("<tr class=\"dxgvDataRow\">");
            foreach (GridViewDataColumn c in columns.OfType<GridViewDataColumn>())
            {
                if (HtmlDataCellPrepared != null) HtmlDataCellPrepared(this, new ASPxGridViewTableDataCellEventArgs());
                w.Write("<td>");
                if (c.DataItemTemplate != null)
                {
                    GridViewDataItemTemplateContainer cell = new GridViewDataItemTemplateContainer(rows[r], r) { ID = "Cell" + r + "_" + Columns.IndexOf(c) };
                    c.DataItemTemplate.InstantiateIn(cell);
                    Controls.Add(cell);
                    cell.DataBind();
                    cell.RenderControl(w);
                }
                else
                    w.Write(HttpUtility.HtmlEncode(Text(rows[r], c.FieldName)));
                w.Write("</td>");
            }
            w.Write("</tr>");
        }
        w.Write("</table></div>");
    }

    void ICallbackEventHandler.RaiseCallbackEvent(string argument)
    {
        string arg = argument.Substring(1);
        switch (argument[0])
        {
            case 'C':
                if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(arg));
                break;
            case 'S':
                // This stub sorts by one column at a time, and clicking the sorted column toggles
                // between ASC and DESC. DevExpress's grid also sorts by several columns when Shift
                // is held.
                sort = sort == arg + " ASC" ? arg + " DESC" : arg + " ASC";
                break;
            case 'F':
                List<string> conditions = new List<string>();
                List<GridViewColumn> columns = Columns.Where(c => c.Visible).ToList();
                for (int i = 0; i < columns.Count; i++)
                {
                    string value = Page.Request.Form[UniqueID + "$Filter" + i];
                    GridViewDataColumn column = columns[i] as GridViewDataColumn;
                    if (!string.IsNullOrEmpty(value) && column != null && column.FieldName != null)
                        conditions.Add("Convert([" + column.FieldName + "], 'System.String') LIKE '*" + value.Replace("'", "''").Replace("*", "[*]").Replace("%", "[%]") + "*'");
                }
                FilterExpression = string.Join(" AND ", conditions);
                break;
            case 'U':
                Data.ASPxDataInsertingEventArgs insert = new Data.ASPxDataInsertingEventArgs();
                foreach (DictionaryEntry value in Templates.EditForm.ExtractValues(editForm))
                    insert.NewValues[value.Key] = value.Value;
                // The values go straight to the data source's insert, because this stub raises no
                // RowInserting event; DevExpress raises that event first, and it can cancel the
                // insert. Because the callback returns false, an insert failure is rethrown.
                GetData().Insert(insert.NewValues, delegate { return false; });
                editingNew = false;
                DataBind();
                break;
            case 'X':
                editingNew = false;
                break;
        }
    }

    string ICallbackEventHandler.GetCallbackResult()
    {
        Dictionary<string, object> properties = new Dictionary<string, object>(JSProperties);
        if (CustomJSProperties != null) CustomJSProperties(this, new ASPxGridViewClientJSPropertiesEventArgs(properties));
        return DevExpress.Web.ASPxClasses.ClientScript.CallbackResult(this, properties);
    }
}
