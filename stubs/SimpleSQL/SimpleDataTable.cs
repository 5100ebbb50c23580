// Stand-in for the SimpleSQL plug-in's untyped query result (SimpleDataTable, SimpleDataRow), PrimaryKeyAttribute and SQLiteException.
using System;
using System.Collections.Generic;

namespace SimpleSQL
{
	public class SimpleDataTable
	{
		public List<SimpleDataRow> rows = new List<SimpleDataRow>();
	}

	public class SimpleDataRow
	{
		internal readonly List<object> fields = new List<object>();

		/// <summary>
		/// The column's value in select-list order; NULL is null.
		/// </summary>
		public object this[int index]
		{
			get { return fields[index]; }
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute { }

	/// <summary>
	/// Thrown for any SQL error; the SQLite driver's own exception is the inner exception.
	/// </summary>
	public class SQLiteException : Exception
	{
		public SQLiteException(string message, Exception innerException) : base(message, innerException) { }
	}
}
