// STAND-IN for DevExpress ASP.NET (Data): the grid's new-row values. Written for this site; not DevExpress's code.
using System;
using System.Collections.Specialized;

namespace DevExpress.Web.Data;

/// <summary>The values of a new row, handed to the data source's insert.</summary>
public class ASPxDataInsertingEventArgs : EventArgs
{
    public OrderedDictionary NewValues { get; } = new OrderedDictionary();
}
