// スタンドイン: Jet OLE DB プロバイダ (System.Data.OleDb と Microsoft.Jet.OLEDB.4.0) の代わりです。
// Mono の System.Data.OleDb は未実装で Jet も手に入らないため、Windows 以外のビルドでは CommCls が
// 使うメンバーだけをここで定義し、処理を Mono.Data.Sqlite (SQLite) に渡します。
// データベースは接続文字列の Data Source のファイルで、無ければ exe と同じ場所の shpgmemo.sql から作ります。
// SQL は送られたまま実行し、Jet と方言が違う @@IDENTITY と COUNTER だけを置き換えます。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// パラメータの型
    /// </summary>
    public enum OleDbType { VarWChar, DBDate }

    /// <summary>
    /// プロバイダのエラー（SQLState は Jet と同じくエラー番号の文字列）
    /// </summary>
    public sealed class OleDbError
    {
        public string SQLState { get; internal set; }
    }

    /// <summary>
    /// データベースのエラー（SQLite のメッセージとコード）
    /// </summary>
    public sealed class OleDbException : System.Runtime.InteropServices.ExternalException
    {
        public OleDbException(string message, int errorCode, string sqlState) : base(message, errorCode)
        {
            Errors = new OleDbError[] { new OleDbError { SQLState = sqlState } };
        }

        public OleDbError[] Errors { get; private set; }

        /// <summary>
        /// SQLite のエラーを OleDbException にして投げ直す
        /// </summary>
        internal static T Run<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (SqliteException ex)
            {
                // 一意キーの重複は Jet の 3022、それ以外は SQLite のコードをエラー番号にする
                bool blDup = (ex.ErrorCode == SQLiteErrorCode.Constraint && ex.Message.Contains("UNIQUE"));
                throw new OleDbException(ex.Message, (int)ex.ErrorCode, blDup ? "3022" : ((int)ex.ErrorCode).ToString());
            }
        }
    }

    public class OleDbConnection : IDisposable
    {
        private string p_path;
        internal SqliteConnection p_conn;

        public OleDbConnection(string connStr)
        {
            p_path = Regex.Match(connStr, "Data Source=\"?([^\";]*)").Groups[1].Value.Replace('\\', Path.DirectorySeparatorChar);
            p_conn = new SqliteConnection("Data Source=" + p_path);
        }

        /// <summary>
        /// 接続する。ファイルが無ければ空のデータベースを作る
        /// </summary>
        public void Open()
        {
            bool blNew = !File.Exists(p_path);
            OleDbException.Run(() => { p_conn.Open(); return 0; });
            if (blNew)
            {
                string schema = Path.Combine(Path.GetDirectoryName(typeof(OleDbConnection).Assembly.Location), "shpgmemo.sql");
                foreach (string strSql in File.ReadAllText(schema).Split(';'))
                {
                    if (strSql.Trim().Length > 0)
                    {
                        OleDbCommand com = new OleDbCommand();
                        com.Connection = this;
                        com.CommandText = strSql;
                        com.ExecuteNonQuery();
                    }
                }
            }
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(OleDbException.Run(() => p_conn.BeginTransaction()));
        }

        public void Dispose()
        {
            p_conn.Dispose();
        }
    }

    public class OleDbTransaction
    {
        internal SqliteTransaction p_trn;

        internal OleDbTransaction(SqliteTransaction trn)
        {
            p_trn = trn;
        }

        public void Commit()
        {
            OleDbException.Run(() => { p_trn.Commit(); return 0; });
        }

        public void Rollback()
        {
            OleDbException.Run(() => { p_trn.Rollback(); return 0; });
        }
    }

    public class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
            // The type is fixed to VarWChar here, and neither it nor IsNullable is read when
            // mkCommand builds the SQLite command; System.Data.OleDb infers the type from the
            // value.
            OleDbType = OleDbType.VarWChar;
        }

        public string ParameterName { get; set; }

        public bool IsNullable { get; set; }

        public object Value { get; set; }

        public OleDbType OleDbType { get; set; }
    }

    public class OleDbParameterCollection
    {
        internal List<OleDbParameter> p_list = new List<OleDbParameter>();

        public void Clear()
        {
            p_list.Clear();
        }

        public OleDbParameter AddWithValue(string name, object value)
        {
            OleDbParameter prm = new OleDbParameter(name, value);
            p_list.Add(prm);
            return prm;
        }

        public OleDbParameter this[string name]
        {
            // An unknown name gives null here, unlike System.Data.OleDb, which throws
            // IndexOutOfRangeException.
            get { return p_list.Find(p => p.ParameterName == name); }
        }
    }

    public class OleDbCommand
    {
        private OleDbParameterCollection p_prms = new OleDbParameterCollection();

        public OleDbConnection Connection { get; set; }

        public OleDbTransaction Transaction { get; set; }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters
        {
            get { return p_prms; }
        }

        public int ExecuteNonQuery()
        {
            return OleDbException.Run(() => { using (SqliteCommand com = mkCommand()) return com.ExecuteNonQuery(); });
        }

        public object ExecuteScalar()
        {
            return OleDbException.Run(() => { using (SqliteCommand com = mkCommand()) return com.ExecuteScalar(); });
        }

        /// <summary>
        /// Jet の方言を SQLite のものに置き換える
        /// </summary>
        internal static string ToSqlite(string strSql)
        {
            strSql = strSql.Replace("@@IDENTITY", "last_insert_rowid()");
            if (Regex.IsMatch(strSql, @"^\s*(create|alter)\s", RegexOptions.IgnoreCase))
            {
                strSql = Regex.Replace(strSql, @"\bCOUNTER\b", "INTEGER", RegexOptions.IgnoreCase);
            }
            return strSql;
        }

        /// <summary>
        /// SQLite のコマンドを作る。Jet と同じく、文字列で渡した日付は列の型（日付）にして保存する
        /// </summary>
        private SqliteCommand mkCommand()
        {
            // Connection is not checked: if it is unset, this fails with a NullReferenceException
            // that Run does not convert, where System.Data.OleDb throws InvalidOperationException.
            SqliteCommand com = new SqliteCommand(ToSqlite(CommandText), Connection.p_conn);
            if (Transaction != null)
            {
                com.Transaction = Transaction.p_trn;
            }

            Dictionary<string, string> types = new Dictionary<string, string>();
            Match m = Regex.Match(CommandText, @"^\s*(insert\s+into|update)\s+(\w+)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                using (SqliteCommand info = new SqliteCommand("PRAGMA table_info(" + m.Groups[2].Value + ")", Connection.p_conn))
                using (SqliteDataReader rd = info.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        types["@" + rd["name"].ToString().ToUpper()] = rd["type"].ToString().ToUpper();
                    }
                }
            }

            foreach (OleDbParameter prm in p_prms.p_list)
            {
                object val = prm.Value ?? DBNull.Value;
                string typ;
                if (val is string && types.TryGetValue(prm.ParameterName.ToUpper(), out typ) && typ.Contains("DATE"))
                {
                    val = DateTime.Parse((string)val);
                }
                // Parameters are bound to SQLite by name, while the OLE DB provider binds them by
                // position and ignores their names.
                com.Parameters.AddWithValue(prm.ParameterName, val);
            }
            return com;
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private string p_sql;
        private string p_connStr;

        public OleDbDataAdapter(string strSql, string connStr)
        {
            p_sql = strSql;
            p_connStr = connStr;
        }

        public int Fill(DataTable tb)
        {
            using (OleDbConnection conn = new OleDbConnection(p_connStr))
            {
                conn.Open();
                using (SqliteDataAdapter adp = new SqliteDataAdapter(OleDbCommand.ToSqlite(p_sql), conn.p_conn))
                {
                    return OleDbException.Run(() => adp.Fill(tb));
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
