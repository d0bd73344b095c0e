/*
 * Finds earlier database records for each person in an incoming list and returns them together
 * with that list, grouped by person. CheckCurrentProtocol queries the Customers table once per
 * named source row and appends the found rows after the source rows with shifted IDs so the two
 * can be told apart. It then blanks the IDs of the database rows and regroups everything by
 * lower-cased name, newest DATE first. FillDataTable separately reloads the Table field with all
 * Customers rows in a week-based date window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.OleDb;

namespace ProtocolServer.Code
{
  class CheckRepeaters
  {
    private DataTable table = new DataTable();
    public DataTable Table
    {
      get { return table; }
    }

    /// <summary>
    /// The source table needs NAME and integer ID columns, and its rows with blank names are
    /// removed from it as a side effect. The rows found in the database must contain every source
    /// column and have BIRTH and DATE values.
    /// </summary>
    public DataTable CheckCurrentProtocol(DataTable tableSource, Properties.Settings settings, DateTime currentDate)
    {
      int week = settings.numericUpDownWeek1;
      // Start of the search window: with week = 2 and a current date of the 15th, beginDate is the
      // 1st.
      DateTime beginDate = currentDate.AddDays(-7 * week);

      string dbpath = System.Configuration.ConfigurationManager.ConnectionStrings["ProtocolDB"].ConnectionString;
      OleDbConnection conn = new OleDbConnection(dbpath);
      OleDbCommand cmd = conn.CreateCommand();
      // Without the depth option a person is matched on name across all dates; with it, only
      // records dated from beginDate through currentDate count. OleDb binds ? placeholders by
      // position, so parameter 0 is the name in both queries.
      if (!settings.radioBtnSetDepth)
      {
        cmd.CommandText = "SELECT * FROM Customers WHERE NAME=?";
        cmd.Parameters.Add(new OleDbParameter());
      }
      else
      {
        cmd.CommandText = "SELECT * FROM Customers WHERE NAME=? AND ([DATE] BETWEEN ? AND ?)";
        cmd.Parameters.Add(new OleDbParameter());
        cmd.Parameters.Add(new OleDbParameter());
        cmd.Parameters[1].Value = beginDate;
        cmd.Parameters.Add(new OleDbParameter());
        cmd.Parameters[2].Value = currentDate;
      }
      DataTable tableCurrent = new DataTable();

      OleDbDataReader reader = null;
      conn.Open();
      try
      {
        # region Search current person in Protocol
        foreach (DataRow row in tableSource.Rows)
        {
          // Rows without a name are marked deleted and not searched; AcceptChanges below removes
          // them for good.
          if (string.IsNullOrEmpty(row["NAME"].ToString().Trim()))
          {
            row.Delete();
            continue;
          }

          // The previous reader must be closed before the same command runs again on this
          // connection.
          if (reader != null) reader.Close();
          # region Set Parameter
          cmd.Parameters[0].Value = row["NAME"].ToString();
          # endregion
        
          reader = cmd.ExecuteReader();
          // Load appends each person's results to the one accumulating table.
          tableCurrent.Load(reader);
        }
        # endregion
      }
      finally
      {
        conn.Close();
      }
      tableSource.AcceptChanges();
      
      // Checked before CopyToDataTable and Max, both of which throw on an empty sequence.
      if (tableSource.Rows.Count <= 0) throw new ApplicationException("Нечего сверять!");
      # region Modify IDs
      // The copy starts with the source rows, so they come first and keep their own IDs.
      DataTable tableCopyCurrent = tableSource.AsEnumerable().CopyToDataTable();

      int[] IDs = tableSource.AsEnumerable()
            .Select(row => row.Field<int>("ID")).ToArray();
      
      int maxID = IDs.Max();

      foreach (DataRow rowSource in tableCurrent.Rows)
      {
        // Database rows whose BIRTH or DATE cannot be parsed as dates are skipped; currentDate is
        // only reused as a throwaway out variable here.
        if (!DateTime.TryParse(rowSource["BIRTH"].ToString(), out currentDate)) continue;
        if (!DateTime.TryParse(rowSource["DATE"].ToString(), out currentDate)) continue;

        DataRow rowSourceUpdated = tableCopyCurrent.NewRow();
        foreach (DataColumn col in tableCopyCurrent.Columns)
        {
          // Database IDs are shifted past the largest source ID: with source IDs up to 5, a
          // database row with ID 3 becomes 8, so a positive database ID cannot collide with a
          // source ID.
          if (col.ColumnName.ToUpper().Trim() == "ID")
            rowSourceUpdated[col] = (int)rowSource[col.ColumnName] + maxID;
          else
            rowSourceUpdated[col] = rowSource[col.ColumnName];
        }

        tableCopyCurrent.Rows.Add(rowSourceUpdated);
      }

      tableCurrent = tableCopyCurrent;
      // IDs are read in row order, so currentIDs[i] belongs to Rows[i] in the loop below.
      int[] currentIDs = tableCurrent.AsEnumerable()
            .Select(row => row.Field<int>("ID")).ToArray();
      // The integer ID column is swapped for a string one, and a column cannot be removed while it
      // is part of the primary key.
      tableCurrent.PrimaryKey = null;
      tableCurrent.Columns.Remove("ID");
      
      tableCurrent.Columns.Add("ID", typeof(string));
      for (int i = 0; i < currentIDs.Length; i++)
      {
        // IDs above maxID mark the appended database rows and are shown blank; source rows keep
        // their original number as text.
        if (currentIDs[i] > maxID)
          tableCurrent.Rows[i]["ID"] = string.Empty;
        else
          tableCurrent.Rows[i]["ID"] = currentIDs[i].ToString();
      }
      # endregion
      
      # region Grouping people is the same

      // Names that differ only in letter case fall into the same group.
      var people =
          from data in tableCurrent.AsEnumerable()
          let name = data.Field<string>("NAME").ToLower()
          group data by name;

      DataTable tableCurrentGroup = new DataTable();

      foreach (var group in people)
      {
        // Within a person, rows run newest DATE first; groups follow in the order their first row
        // appears.
        var collection = group.OrderByDescending(row => row.Field<DateTime>("DATE"));
        DataTable tableGroup = collection.CopyToDataTable();
        // Merging into the schema-less table takes the group's columns on the first call and
        // appends rows after that.
        tableCurrentGroup.Merge(tableGroup);
      }
      # endregion
      return tableCurrentGroup;
    }
    /// <summary>
    /// Replaces the contents of Table with every Customers row dated within week weeks up to
    /// currentDate, newest first.
    /// </summary>
    public void FillDataTable(int week, DateTime currentDate)
    {
      DateTime beginDate = currentDate.AddDays(-7 * week);

      string dbpath = System.Configuration.ConfigurationManager.ConnectionStrings["ProtocolDB"].ConnectionString;
      OleDbConnection conn = new OleDbConnection(dbpath);
      OleDbCommand cmd = conn.CreateCommand();
      cmd.CommandText = "SELECT * FROM Customers WHERE [DATE] BETWEEN ? AND ? ORDER BY [DATE] DESC";
      cmd.Parameters.Add(new OleDbParameter());
      cmd.Parameters[0].Value = beginDate;
      cmd.Parameters.Add(new OleDbParameter());
      cmd.Parameters[1].Value = currentDate;

      OleDbDataAdapter dataAdapter = new OleDbDataAdapter(cmd);
      // Fill appends, so the old rows are cleared first.
      table.Clear();
      dataAdapter.Fill(table);

      // A zero-week window still runs the query, but Table is left empty.
      if (week == 0) table.Clear();
    }
  }
}
