using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rows are stored as column-name dictionaries in the order of Columns.
/// </summary>
public class DataTable
{
	public DataTable()
	{
		Columns = new List<string>();
		Rows = new List<DataRow>();
	}

	public List<string> Columns { get; set; }
	public List<DataRow> Rows { get; set; }

	public DataRow this[int row]
	{
		get { return Rows[row]; }
	}

	/// <summary>
	/// Values must line up with Columns by position; a count mismatch throws before any row is
	/// added.
	/// </summary>
	public void AddRow( object[] values )
	{
		// make sure the number of values corresponds to the exact number of columns
		if ( values.Length != Columns.Count )
		{
			throw new IndexOutOfRangeException( "The number of values in the row must match the number of column" );
		}

		var row = new DataRow();

		// name it!
		for ( var i = 0; i < values.Length; i++ )
		{
			// If a column name repeats, the later value overwrites the earlier one in the row.
			row[Columns[i]] = values[i];
		}

		Rows.Add( row );
	}
}
