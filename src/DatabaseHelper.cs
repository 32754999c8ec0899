/*
 * Manages up to ten OLE DB connections by slot number, with matching slots for adapters and
 * command builders. Mode chooses between an Access file connection string and a server string
 * built from user, password, server and database, and it also drives EscapeQuotes. Every query
 * method runs EscapeQuotes on its SQL first. ExecuteQuery returns a DataStore2 holding an open
 * reader, FillTable returns one holding a filled DataSet with its adapter and command builder, and
 * Execute and ExecuteSilently report success as a bool. A slot has to be opened with ConnectWith
 * before any method uses it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

    public sealed class DatabaseHelper
    {
        /// <summary>
        /// Each array is indexed by connectionNo and has 10 slots, so numbers outside 0 to 9 throw
        /// IndexOutOfRangeException.
        /// </summary>
        OleDbConnection[] connections;
        OleDbDataAdapter[] adapters;
        OleDbParameter[] parameters;
        OleDbCommandBuilder[] commandBuilders;

        bool isConnected = false;
        string errorMessage;
        /// <summary>
        /// When true, GetIntValue returns 0 without a lookup.
        /// </summary>
        public bool IsDisabled = false;
        /// <summary>
        /// This suppresses the message boxes in FillTable only. ConnectWith and ExecuteQuery still
        /// show theirs.
        /// </summary>
        public bool ContinueOnError = false;

        DataStore2 lookupStore;

		public enum ConnectionMode
		{
			ACCESS = 0,
			MYSQL = 1,
		}
		/// <summary>
		/// Connect switches this to ACCESS for the whole helper, which also changes EscapeQuotes
		/// for every slot. ConnectWith leaves Mode as it is.
		/// </summary>
		public ConnectionMode Mode = ConnectionMode.MYSQL;


		public DatabaseHelper()
		{
			connections = new OleDbConnection[10];
			adapters = new OleDbDataAdapter[10];
			parameters = new OleDbParameter[10];
			commandBuilders = new OleDbCommandBuilder[10];
		}
        public void SetContinueOnError(bool value)
        {
            ContinueOnError = value;
        }
        public bool Connect(int providerNo, int connectionNo, string mdbPath)
        {
            Mode = ConnectionMode.ACCESS;
            return ConnectWith(providerNo, connectionNo, mdbPath, string.Empty, string.Empty, string.Empty, string.Empty);
        }
		
		
			
		/// <summary>
		/// DBを開く
		/// </summary>
		/// <param name="providerNo">プロバイダ番号</param>
		/// <param name="connectionNo">データベース接続番号</param>
		/// <param name="mdbPath">MDBパス</param>
		/// <param name="user">ユーザー名</param>
		/// <param name="password">パスワード</param>
		/// <param name="server">サーバー名</param>
		/// <param name="database">データベース名</param>
		/// <returns></returns>
		public bool ConnectWith(int providerNo, int connectionNo, string mdbPath, string user, string password, string server, string database)
		{
			// The flag is reset first so that a failed Open returns false.
			isConnected = false;
			connections[connectionNo] = new OleDbConnection();
			try
			{
				if (Mode == ConnectionMode.ACCESS)
				{
					connections[connectionNo].ConnectionString = StringDecoder.Decode(1912865954) + mdbPath + StringDecoder.Decode(1912866030);
				}
				else
				{
					connections[connectionNo].ConnectionString = StringDecoder.Decode(1912865823) + user + StringDecoder.Decode(1912865855) + password + StringDecoder.Decode(1912865843) + server + StringDecoder.Decode(1912865863) + database;
				}

				connections[connectionNo].Open();
				isConnected = true;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				// On failure the error text is kept in errorMessage and shown, and the method
				// returns false.
				System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(1912865903) + errorMessage);
			}
			return isConnected;
		}
		
		public void Disconnect(int connectionNo)
		{
			connections[connectionNo].Close();
		}
		

		//SQLの中のシングルコーテーションをDBの機種に応じた記号にする
		public string EscapeQuotes(string sql)
		{
			string result = sql;
			if (Mode == ConnectionMode.MYSQL)
			{
				result = sql.Replace('#', '\'');
			}
			return result;
		}
		

		public DataStore2 ExecuteQuery(string sql, int connectionNo)
		{
			string tableName;
			sql = EscapeQuotes(sql);
			tableName = ExtractTableName(sql);
			int index = connectionNo;
            DataStore2 store = new DataStore2();
            try
            {
                store.mode = DataStore2.QueryMode.READER;
                store.TableName = tableName;
                store.command = new OleDbCommand(sql, connections[index]);
                // The reader stays open inside the returned store until the caller closes it.
                store.reader = store.command.ExecuteReader();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                // Any failure shows the message and returns null, whatever ContinueOnError says.
                return null;
            }
            return store;
		}

        // ＤＢＭＳ: UPDATE  、ＤＥＬＥＴＥ
		//           Never Returns Data Reader
		public bool Execute(string sql)
		{
	        // This always runs on connection slot 0.
	        return ExecuteSilently(sql, 0);
		}

		
		public bool ExecuteSilently(string sql, int connectionNo)
		{
			OleDbCommand command;
			sql = EscapeQuotes(sql);
			int index = connectionNo;
			try
			{
                command = new OleDbCommand(sql, connections[index]);
				command.ExecuteNonQuery();
			}
			catch
			{
				// Any exception becomes false with no message.
				return false;
			}
			return true;
		}

		
		public DataStore2 LoadTable(string sql)
		{
			return FillTable(sql, 0);
		}
        public DataStore2 FillTable(string sql, int connectionNo)
        {
            DataStore2 store;

            sql = EscapeQuotes(sql);
            int index;
            string tableName = ExtractTableName(sql);
            index = connectionNo;
            DataSet dataSet = new DataSet(StringDecoder.Decode(1912865893));
            DataTable dataTable;
            try
            {
                // The slot's adapter and builder are replaced on each call. A store returned
                // earlier keeps its own references to the previous objects.
                adapters[index] = new OleDbDataAdapter(sql, connections[index]);
                commandBuilders[index] = new OleDbCommandBuilder(adapters[index]);
                // The DataTable is named with the extracted table name so that the lookup after
                // the try can find it.
                adapters[index].Fill(dataSet, tableName);
            }
            catch (Exception e)
            {
                if (!ContinueOnError)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
                return null;
            }
            dataTable = dataSet.Tables[tableName];
            store = new DataStore2();
            try
            {
                store.mode = DataStore2.QueryMode.SELECT;
                store.TableName = tableName;
                store.Data = dataSet;
                store.table = dataTable;
                store.commandBuilder = commandBuilders[index];
                store.adapter = adapters[index];
            }
            catch (Exception e)
            {
                if (!ContinueOnError)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
                return null;
            }
            return store;
        }
        public int GetIntValue(string key)
        {
            if (IsDisabled) { return 0; }
            // One fixed key returns 0 without touching lookupStore.
            if (key == StringDecoder.Decode(1912865910)) { return 0; }
            // The filter takes the first matching row. With no match, the [0] index throws.
            return Convert.ToInt32(lookupStore.table.Select(StringDecoder.Decode(1912865695) + key + StringDecoder.Decode(1912893541))[0][StringDecoder.Decode(1912865700)]);
        }

		
		/// <summary>
		/// The SQL is upper-cased, cut to the text after the start word and before the end word,
		/// then cut again at the stop word or at either separator, whichever comes first. The
		/// result is trimmed and upper-case.
		/// </summary>
		public string ExtractTableName(string sql)
		{
			sql = EscapeQuotes(sql);
			string startWord = StringDecoder.Decode(1912865719);
			int end;
			string separator1, separator2;
			int pos;
			string endWord = StringDecoder.Decode(1912865739);
			string stopWord = StringDecoder.Decode(1912865759);
			separator1 = StringDecoder.Decode(1912865747);
			separator2 = StringDecoder.Decode(1912892313);
			end = 0;
			sql = sql.ToUpper();
			pos = sql.IndexOf(startWord) + startWord.Length;
			end = sql.IndexOf(endWord);
			if (end < 0)
			{
				end = sql.Length;
			}
			sql = sql.Substring(pos, end - pos);
			end = sql.IndexOf(stopWord);
			if (end < 0)
			{
				end = sql.Length;
			}
			pos = sql.IndexOf(separator1);
			// A separator shortens the name only when it appears before the current end and not at
			// position 0.
			if (end > pos && pos > 0)
			{
				end = sql.IndexOf(separator1);
				if (end < 0)
				{
					end = sql.Length;
				}
			}
			pos = sql.IndexOf(separator2);
			if (end > pos && pos > 0)
			{
				end = sql.IndexOf(separator2);
				if (end < 0)
				{
					end = sql.Length;
				}
			}
			return sql.Substring(0, end).Trim();
		}
		
		public string BuildOrCondition(string column, string words)
		{
            // 2005.4.22 空白文字が全角の場合は半角に交換
            words = words.Replace('　', ' ');
            // Full-width spaces are made half-width first so they split like normal separators.
            // Empty parts from repeated separators are skipped.
            words = words.Replace(StringDecoder.Decode(1912865767), StringDecoder.Decode(1912883195));

            string condition;
            char[] separators = StringDecoder.Decode(1912865788).ToCharArray();
            string[] parts = words.Split(separators);
            condition = string.Empty;
			foreach (string part in parts)
			{
                if (part == string.Empty) { continue; }

                if (condition != string.Empty)
                {
                    // The joiner goes only between terms, never before the first one.
                    condition += StringDecoder.Decode(1912893557);
                }
                condition = condition + StringDecoder.Decode(1912865779) + column + StringDecoder.Decode(1912865545) + part + StringDecoder.Decode(1912865560);
			}
			// Blank input yields an empty string, with no outer wrapper.
			if (condition != string.Empty)
			{
				condition = StringDecoder.Decode(1912865779) + condition + StringDecoder.Decode(1912865580);
			}
			return condition;
		}
		
		/// <summary>
		/// The command is always created on slot 0.
		/// </summary>
		public OleDbCommand CreateCommand2()
		{
			return connections[0].CreateCommand();
		}
	}
