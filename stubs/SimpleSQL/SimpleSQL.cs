// Stand-in for the SimpleSQL asset-store package: a SQLite database behind a MonoBehaviour, over Microsoft.Data.Sqlite.
// Only the members that src/dbUser.cs, src/dbCompany.cs and src/dbSrt.cs call.
// The working database is Application.persistentDataPath + "/" + schemaFile.name + ".db"; when that file is missing
// it is created by running schemaFile.text (SQL statements separated by ';').
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
	// One result row; values by column name (case-insensitive like SQLite).
	// INTEGER comes back as int (as long only when it does not fit), REAL as double, TEXT as string, NULL as "".
	public class SimpleDataRow
	{
		private readonly Dictionary<string, object> m_dValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object this[string sColumn]
		{
			get
			{
				object oValue;
				if (!m_dValues.TryGetValue(sColumn, out oValue))
					throw new KeyNotFoundException("SimpleDataRow: no column '" + sColumn + "' in the result");
				return oValue;
			}
			set { m_dValues[sColumn] = value; }
		}
	}

	public class SimpleDataTable
	{
		public List<SimpleDataRow> rows = new List<SimpleDataRow>();
	}

	public class SimpleSQLManager : MonoBehaviour
	{
		// The shipped schema: SQL text; its name is the database's name.
		public TextAsset schemaFile;

		private SqliteConnection m_Connection;

		public string DatabasePath()
		{
			return Application.persistentDataPath + "/" + schemaFile.name + ".db";
		}

		// Opens the connection (creating the database from the schema on first use).
		// When already open: bReopen true closes and opens it again, false leaves it as it is.
		public void Initialize(bool bReopen)
		{
			if (m_Connection != null && !bReopen)
				return;
			Close();

			string sPath = DatabasePath();
			bool bCreate = !File.Exists(sPath);
			string sDir = Path.GetDirectoryName(sPath);
			if (sDir != "")
				Directory.CreateDirectory(sDir);

			SqliteConnection tmpConn = new SqliteConnection("Data Source=" + sPath + ";Pooling=False");
			tmpConn.Open();
			if (bCreate)
			{
				try
				{
					Execute(tmpConn, schemaFile.text, null);
				}
				catch
				{
					tmpConn.Dispose();
					File.Delete(sPath);
					throw;
				}
			}
			m_Connection = tmpConn;
		}

		// Releases the database file (no pooling, so the file is really closed).
		public void Close()
		{
			if (m_Connection == null)
				return;
			m_Connection.Dispose();
			m_Connection = null;
		}

		// Runs any statement; '?' are positional parameters bound to args in order.
		// A SELECT returns its rows, other statements an empty table. Errors throw.
		public SimpleDataTable QueryGeneric(string sSql, params object[] args)
		{
			if (m_Connection == null)
				Initialize(false);
			return Execute(m_Connection, sSql, args);
		}

		private static SimpleDataTable Execute(SqliteConnection conn, string sSql, object[] args)
		{
			SimpleDataTable tmpST = new SimpleDataTable();
			using (SqliteCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = (args != null && args.Length > 0) ? NumberParameters(sSql) : sSql;
				for (int i = 0; args != null && i < args.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i.ToString(), args[i] ?? DBNull.Value);

				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					do
					{
						while (reader.Read())
						{
							SimpleDataRow row = new SimpleDataRow();
							for (int iCol = 0; iCol < reader.FieldCount; iCol++)
								row[reader.GetName(iCol)] = Convert(reader.GetValue(iCol));
							tmpST.rows.Add(row);
						}
					}
					while (reader.NextResult());
				}
			}
			return tmpST;
		}

		private static object Convert(object oValue)
		{
			if (oValue == null || oValue is DBNull)
				return "";
			if (oValue is long)
			{
				long lValue = (long) oValue;
				if (lValue >= int.MinValue && lValue <= int.MaxValue)
					return (int) lValue;
			}
			return oValue;
		}

		// Turns each '?' outside quotes into @p0, @p1, ...
		private static string NumberParameters(string sSql)
		{
			StringBuilder sb = new StringBuilder(sSql.Length + 16);
			char cQuote = '\0';
			int iParam = 0;
			foreach (char c in sSql)
			{
				if (cQuote != '\0')
				{
					if (c == cQuote)
						cQuote = '\0';
					sb.Append(c);
				}
				else if (c == '\'' || c == '"')
				{
					cQuote = c;
					sb.Append(c);
				}
				else if (c == '?')
				{
					sb.Append("@p").Append(iParam++);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		private void OnDestroy()
		{
			Close();
		}
	}
}
