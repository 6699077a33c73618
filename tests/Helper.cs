/*
 * Builds a CommCls on a new database file in a fresh temporary folder and reads private fields by
 * reflection. Parallel test runs are off because tests change process-wide state, such as a
 * current-user registry key and an environment variable.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace shpgmemo.Tests
{
    /// <summary>
    /// テスト用の共通処理
    /// </summary>
    static class Helper
    {
        /// <summary>
        /// 一時フォルダの空のDBに繋いだ共通クラス
        /// </summary>
        public static CommCls NewDb()
        {
            CommCls cCom = new CommCls();
            cCom.ConnStr = "Data Source=\"" + Path.Combine(TempDir(), "shpgmemo.mdb") + "\"";
            cCom.gvID = -1;
            return cCom;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// private フィールドの取得
        /// </summary>
        public static T Field<T>(object obj, string name)
        {
            // A wrong name makes GetField return null, so GetValue then throws
            // NullReferenceException.
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }
    }
}
