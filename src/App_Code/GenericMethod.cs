using System;
using System.Data;
using System.IO;
using System.Web;

namespace BusinessLogicLayer
{
    public class GenericMethod
    {
        /// <summary>For "DS": true when the DataSet is null or its first table has no rows.</summary>
        public bool isObjNull(string objectType, object value, int tableCount)
        {
            DataSet ds = value as DataSet;
            return ds == null || ds.Tables.Count < tableCount || ds.Tables[0].Rows.Count == 0;
        }

        /// <summary>Whether the site folder exists; with create, makes it first.</summary>
        public bool IsDirectoryExist(string virtualPath, bool create)
        {
            string path = HttpContext.Current.Server.MapPath(virtualPath);
            if (create && !Directory.Exists(path)) Directory.CreateDirectory(path);
            return Directory.Exists(path);
        }
    }
}
