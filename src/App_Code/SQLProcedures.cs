/*
 * Turns the parallel arrays into a typed stored-procedure command and runs it against the
 * DBConnectionDefault app setting. Command builds the parameters, the select methods fill a
 * DataSet or its first table, and Execute_Return_StoreProcedure reads only the procedure's return
 * value.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace BusinessLogicLayer
{
    /// <summary>
    /// Stored procedures called with parallel arrays: parameter names without "@", type codes (V varchar,
    /// I int, D datetime, C char), values and sizes. A null name ends the list.
    /// </summary>
    public static class SQLProcedures
    {
        static SqlCommand Command(SqlConnection con, string procedure, string[] names, string[] types, string[] values, string[] sizes)
        {
            SqlCommand cmd = new SqlCommand(procedure, con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Stops at the first null name or at the end of names, and types and values must be at
            // least that long. For example, names {"id", null} give only @id.
            for (int i = 0; i < names.Length && names[i] != null; i++)
            {
                SqlParameter p = cmd.Parameters.Add("@" + names[i], SqlDbTypeOf(types[i]));
                int size;
                if (sizes != null && int.TryParse(sizes[i], out size)) p.Size = size;
                if (string.IsNullOrEmpty(values[i]) && types[i] != "V" && types[i] != "C") p.Value = DBNull.Value;
                else if (types[i] == "I") p.Value = int.Parse(values[i]);
                else if (types[i] == "D") p.Value = Convert.ToDateTime(values[i]);
                else p.Value = values[i] ?? (object)DBNull.Value;
            }
            return cmd;
        }

        static SqlDbType SqlDbTypeOf(string type)
        {
            switch (type)
            {
                case "I": return SqlDbType.Int;
                case "D": return SqlDbType.DateTime;
                case "C": return SqlDbType.Char;
                // Unknown codes, null included, fall back to VarChar.
                default: return SqlDbType.VarChar;
            }
        }

        public static DataSet SelectProcedureArrDS(string procedure, string[] names, string[] types, string[] values)
        {
            DataSet ds = new DataSet();
            // Fill opens and closes the connection itself, so the connection is not opened here.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlDataAdapter adapter = new SqlDataAdapter(Command(con, procedure, names, types, values, null)))
                adapter.Fill(ds);
            return ds;
        }

        public static DataTable SelectProcedureArr(string procedure, string[] names, string[] types, string[] values)
        {
            DataSet ds = SelectProcedureArrDS(procedure, names, types, values);
            // A procedure that returns no result set gives an empty table rather than null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>Runs the procedure and gives its return value.</summary>
        public static int Execute_Return_StoreProcedure(string procedure, string[] names, string[] types, string[] values, string[] sizes)
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlCommand cmd = Command(con, procedure, names, types, values, sizes))
            {
                // This parameter is added after the named ones. SQL Server sets it to 0 when the
                // procedure runs no RETURN statement.
                SqlParameter result = cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int);
                result.Direction = ParameterDirection.ReturnValue;
                con.Open();
                cmd.ExecuteNonQuery();
                return (int)result.Value;
            }
        }
    }
}
