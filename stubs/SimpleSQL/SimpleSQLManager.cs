// Stand-in for the SimpleSQL plug-in's SimpleSQLManager: the members the game calls, handing on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		/// <summary>
		/// The text form the game stores dates in (DBMessage writes it itself); DateTime arguments are
		/// bound as this text so that comparisons such as "created &lt; ?" work on stored rows.
		/// </summary>
		const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

		// The database file, under Application.persistentDataPath.
		const string DatabaseFileName = "game.db";

		// One connection, shared by the main thread and the game's worker threads under this lock.
		readonly object gate = new object();
		SqliteConnection connection;

		public int Execute(string sql, params object[] args)
		{
			lock (gate)
			{
				using (SqliteCommand command = Prepare(sql, args))
				{
					try
					{
						return command.ExecuteNonQuery();
					}
					catch (SqliteException e)
					{
						throw new SQLiteException(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Reads each row into a new T, matching columns to writable properties by name, case
		/// ignored; a NULL column leaves the property at its default.
		/// </summary>
		public List<T> Query<T>(string sql, params object[] args) where T : new()
		{
			var result = new List<T>();
			Read(sql, args, (reader) =>
			{
				var setters = new PropertyInfo[reader.FieldCount];
				for (int i = 0; i < reader.FieldCount; i++)
				{
					PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (property != null && property.CanWrite && property.GetSetMethod() != null)
					{
						setters[i] = property;
					}
				}
				while (reader.Read())
				{
					T item = new T();
					for (int i = 0; i < setters.Length; i++)
					{
						if (setters[i] != null && !reader.IsDBNull(i))
						{
							setters[i].SetValue(item, ConvertColumn(reader.GetValue(i), setters[i].PropertyType));
						}
					}
					result.Add(item);
				}
			});
			return result;
		}

		public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
		{
			List<T> rows = Query<T>(sql, args);
			recordExists = rows.Count > 0;
			return recordExists ? rows[0] : default(T);
		}

		public SimpleDataTable QueryGeneric(string sql, params object[] args)
		{
			var table = new SimpleDataTable();
			Read(sql, args, (reader) =>
			{
				while (reader.Read())
				{
					var row = new SimpleDataRow();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						row.fields.Add(reader.IsDBNull(i) ? null : reader.GetValue(i));
					}
					table.rows.Add(row);
				}
			});
			return table;
		}

		void OnDestroy()
		{
			lock (gate)
			{
				if (connection != null)
				{
					connection.Dispose();
					connection = null;
				}
			}
		}

		void Read(string sql, object[] args, Action<SqliteDataReader> read)
		{
			lock (gate)
			{
				using (SqliteCommand command = Prepare(sql, args))
				{
					try
					{
						using (SqliteDataReader reader = command.ExecuteReader())
						{
							read(reader);
						}
					}
					catch (SqliteException e)
					{
						throw new SQLiteException(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// The game writes positional "?" placeholders; each one outside quotes becomes "?1", "?2" ...
		/// and is bound to the argument in that place.
		/// </summary>
		SqliteCommand Prepare(string sql, object[] args)
		{
			var text = new StringBuilder(sql.Length + 8);
			char quote = '\0';
			int count = 0;
			foreach (char c in sql)
			{
				text.Append(c);
				if (quote != '\0')
				{
					if (c == quote) quote = '\0';
				}
				else if (c == '\'' || c == '"')
				{
					quote = c;
				}
				else if (c == '?')
				{
					text.Append(++count);
				}
			}

			SqliteCommand command = Connection().CreateCommand();
			command.CommandText = text.ToString();
			for (int i = 0; i < count; i++)
			{
				command.Parameters.AddWithValue("?" + (i + 1), args != null && i < args.Length ? BindValue(args[i]) : DBNull.Value);
			}
			return command;
		}

		SqliteConnection Connection()
		{
			if (connection == null)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				var builder = new SqliteConnectionStringBuilder
				{
					DataSource = Path.Combine(Application.persistentDataPath, DatabaseFileName),
					Pooling = false
				};
				connection = new SqliteConnection(builder.ToString());
				connection.Open();
			}
			return connection;
		}

		static object BindValue(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? 1 : 0;
			if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			return value;
		}

		static object ConvertColumn(object value, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsInstanceOfType(value)) return value;
			if (type == typeof(DateTime))
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				DateTime date;
				if (DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
				return DateTime.Parse(text, CultureInfo.InvariantCulture);
			}
			if (type == typeof(bool)) return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
			if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(byte[])) return Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
