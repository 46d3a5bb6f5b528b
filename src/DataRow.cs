/*
 * Name-keyed row: reading an absent column yields null, and writing one adds it.
 */
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
	public object this[string column]
	{
		get { return ContainsKey(column) ? base[column] : null; }
		set
		{
			if(ContainsKey(column))
				base[column] = value;
			else
				Add(column, value);
		}
	}
}
