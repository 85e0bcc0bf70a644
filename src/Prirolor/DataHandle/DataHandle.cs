/*
 * Wraps ADO.NET command execution in three stateful helpers: two table-oriented statement builders
 * and one stored-procedure runner. One builder uses SQL Server through SqlClient and the other a
 * Jet/Access file through OleDb; the stored-procedure runner uses SqlClient. Each instance opens
 * its connection in its constructor and keeps one command whose parameter collection gathers
 * values across calls until Reset clears it. With the builders, callers set the table and select
 * options through write-only properties, add SET values and WHERE conditions, then call one
 * Execute method that joins the stored fragments into a statement and runs it. The runner collects
 * input and output parameters, runs the named procedure, and copies output values into a
 * Hashtable.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Data;
namespace Prirolor.DataHandle.SqlClient
{
    /// <summary>
    /// Builds and runs single-table SQL Server statements from fragments that accumulate across
    /// calls. Call Reset between operations, because SqlUpdateField, SqlCondition and the
    /// parameters all persist after an Execute call.
    /// </summary>
    internal class DataHandle
    {
        #region  公共属性
        /// <summary>
        /// Table name placed verbatim after FROM, INTO or UPDATE. Every Execute method except
        /// ExecuteSqlSentence throws while it is empty.
        /// </summary>
        public string TargetTableName
        {
            set
            {
                TargetTable = value;
            }
        }


        /// <summary>
        /// Row limit for the SELECT-based methods. Any value above zero becomes "TOP n", and zero
        /// or less adds nothing.
        /// </summary>
        public int DbSelectRecordCount
        {
            set
            {
                this.DbRecordCount = value;
            }
        }


        /// <summary>
        /// Column list for SELECT, "*" by default. ExecuteRecordCount reuses it as the COUNT alias,
        /// and ExecuteField as the column name to read back.
        /// </summary>
        public string DbSelectRecordFields
        {
            set
            {
                this.DbRecordFields = value;
            }
        }


        /// <summary>
        /// Text placed after ORDER BY. When empty, the ORDER BY clause is left out entirely.
        /// </summary>
        public string DbSelectArrayFields
        {
            set
            {
                this.DbArrayFields = value;
            }
        }
        #endregion

        #region  公共变量
        /// <summary>
        /// Reader from the most recent query. Reset and Close close it if it is still open.
        /// </summary>
        private System.Data.SqlClient.SqlDataReader dr;
        /// <summary>
        /// Alias of cmd.Parameters, so adding to or clearing opc changes what the next command
        /// sends.
        /// </summary>
        private System.Data.SqlClient.SqlParameterCollection opc;
        private System.Data.SqlClient.SqlConnection conn;
        private System.Data.SqlClient.SqlCommand cmd;
        /// <summary>
        /// Last statement text built by an Execute method. It is only ever written, just before
        /// execution.
        /// </summary>
        private string SqlSentence;
        private int DbRecordCount;
        private string TargetTable = "";
        /// <summary>
        /// Comma-joined SET list built by DbParameterAdd. ExecuteUpdate refuses to run while it is
        /// empty.
        /// </summary>
        private string SqlUpdateField = "";
        /// <summary>
        /// WHERE clause built by DbConditionAdd, including its leading " WHERE ". When empty,
        /// statements run without a condition.
        /// </summary>
        private string SqlCondition = "";
        private string DbRecordFields = "*";
        private string DbArrayFields = "";
        #endregion

        #region  函数

        #region  构造函数
        /// <summary>
        /// 构建
        /// </summary>
        public DataHandle()
        {
            try
            {
                cmd = new System.Data.SqlClient.SqlCommand();
                string strConn = "Data Source=.\\SQLEXPRESS;AttachDbFilename={0};Integrated Security=True;User Instance=True";
                // The configured connection string is not used as a connection string. It is
                // mapped through Server.MapPath as a virtual path and inserted as
                // AttachDbFilename, so this constructor needs a live HttpContext.
                conn = new System.Data.SqlClient.SqlConnection(string.Format(strConn, HttpContext.Current.Server.MapPath(ConfigurationManager.ConnectionStrings["Prirolor.DataHandle.SqlClient"].ConnectionString)));
                opc = cmd.Parameters;
                // A new connection starts Closed, so the connection is opened here and stays open
                // until Close is called.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                // Every catch in these classes rethrows a plain Exception whose message is the
                // full ToString of the original, so callers lose the original exception type but
                // keep its text and stack trace.
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        public DataHandle(string DbPath)
        {
            try
            {
                cmd = new System.Data.SqlClient.SqlCommand();
                // DbPath is a physical file path inserted directly into AttachDbFilename, with no
                // MapPath step.
                conn = new System.Data.SqlClient.SqlConnection("Data Source=.\\SQLEXPRESS;AttachDbFilename=" + DbPath + ";Integrated Security=True;User Instance=True");
                opc = cmd.Parameters;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        #endregion

        #region  公共方法
        /// <summary>
        /// 重置类公共变量至初始状态，可省略为每次操作都在Access中执行，不然会报错
        /// </summary>
        public void Reset()
        {
            // A reader left open by ExecuteReader is closed first, so the connection is free for
            // the next command.
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            // Clears both SET and condition parameters, which share this one collection.
            opc.Clear();
            TargetTable = "";
            SqlUpdateField = "";
            SqlCondition = "";
            DbRecordCount = 0;
            DbRecordFields = "*";
            DbArrayFields = "";
        }


        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // Leaves the table, fragments and parameters as they are; only the reader and
            // connection are closed. Nothing in this class reopens conn.
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }

            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 添加数据库操作参数
        /// </summary>
        /// <param name="Field">数据库表字段名</param>
        /// <param name="Value">字段值</param>
        /// <param name="dbtype">数据类型</param>
        public void DbParameterAdd(string Field, string Value, System.Data.SqlDbType dbtype)
        {
            try
            {
                // An empty Value adds no parameter, and Field is appended to the SET list
                // verbatim. For example, DbParameterAdd("Hits = Hits + 1", "", t) yields "Hits =
                // Hits + 1", and dbtype is ignored.
                if (Value != "")
                {
                    // The parameter is named "@" + Field, so the SET text and ExecuteInsert can
                    // recover the column name from it.
                    opc.Add("@" + Field, dbtype).Value = Value;
                }
                if (SqlUpdateField == "")
                {
                    // Example: ("Name","Tom") on an empty list gives " Name = @Name ". A following
                    // ("Age","30") then appends ", Age = @Age ".
                    SqlUpdateField = Value == "" ? Field : string.Format(" {0} = @{0} ", Field);
                }
                else
                {
                    SqlUpdateField = SqlUpdateField + (Value == "" ? ", " + Field : string.Format(", {0} = @{0} ", Field));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 添加数据库操作条件参数
        /// </summary>
        /// <param name="Field">数据库表字段名</param>
        /// <param name="Value">字段值</param>
        /// <param name="dbtype">数据类型</param>
        public void DbConditionAdd(string Field, string Value, System.Data.SqlDbType dbtype)
        {
            try
            {
                if (Value != "")
                {
                    // The parameter is named @c plus the parameter count before this add, which
                    // includes any SET parameters. After one DbParameterAdd the count is 1, so
                    // this creates @c1, and the text below uses opc.Count - 1 = 1 to refer to it.
                    opc.Add("@c" + opc.Count, dbtype).Value = Value;
                }
                if (SqlCondition == "")
                {
                    // An empty Value inserts Field verbatim as the whole condition. For example,
                    // "Age > 18" gives " WHERE Age > 18 " and adds no parameter.
                    SqlCondition = Value == "" ? string.Format(" WHERE {0} ", Field) : string.Format(" WHERE {0}= @c{1} ", Field, opc.Count - 1);
                }
                else
                {
                    // Later conditions are always joined with AND. There is no way to build an OR
                    // between separate calls.
                    SqlCondition = SqlCondition + (Value == "" ? string.Format(" AND {0} ", Field) : string.Format("AND {0}= @c{1} ", Field, opc.Count - 1));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 输入Sql脚本直接执行，返回受影响的行数
        /// </summary>
        /// <param name="SqlSentences">要执行的脚本语句</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteSqlSentence(string SqlSentences)
        {
            try
            {
                // The statement is run as given, but any parameters already collected in opc are
                // still sent with it.
                if (SqlSentences == "")
                {
                    throw new Exception("SqlSentences，Sql语句格式不正确!");
                }

                cmd.Connection = conn;
                cmd.CommandText = SqlSentences;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表删除数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteDelete()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                // With no condition added, SqlCondition is empty and the statement deletes every
                // row in the table.
                SqlSentence = string.Format("DELETE FROM {0} {1}", TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表更新数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteUpdate()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (SqlUpdateField == "")
                {
                    throw new Exception("SqlUpdateField,Sql更新字段组合格式不正确!");
                }

                // Example: SET " Name = @Name " and condition " WHERE Id= @c1 " give "UPDATE Users
                // SET  Name = @Name   WHERE Id= @c1 ". Both parameters are already in opc.
                SqlSentence = string.Format("UPDATE {0} SET {1} {2}", TargetTable, SqlUpdateField, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表插入数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteInsert()
        {
            try
            {
                string strf = "";
                string strv = "";

                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (opc.Count <= 0)
                {
                    throw new Exception("DbParameterAdd,数据参数格式不正确!");
                }
                // Every parameter in opc becomes a column, in the order it was added. Fields added
                // with an empty Value have no parameter and are not inserted. A condition
                // parameter added since Reset would also appear, as a column named like c1.
                foreach (System.Data.SqlClient.SqlParameter f in opc)
                {
                    if (strf == "")
                    {
                        // Substring(1) drops the leading "@", so the parameter @Name yields the
                        // column Name while the VALUES list keeps @Name.
                        strf = f.ParameterName.Substring(1);
                        strv = f.ParameterName;
                    }
                    else
                    {
                        strf = strf + ", " + f.ParameterName.Substring(1);
                        strv = strv + ", " + f.ParameterName;
                    }
                }
                // Example: parameters @Name and @Age give "INSERT INTO Users (Name, Age) VALUES
                // (@Name, @Age)".
                SqlSentence = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TargetTable, strf, strv);
                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询数据是否存在，返回Ture或Fasle
        /// </summary>
        /// <returns>返回Ture或Fasle</returns>
        public bool ExecuteHasRows()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                // Row limit and ordering are not applied here; only the field list, table and
                // condition are used.
                SqlSentence = string.Format("SELECT {0} FROM {1} {2}", DbRecordFields, TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                // HasRows is read before the reader is closed, so the answer does not depend on
                // reading any row.
                bool HasRows = dr.HasRows;
                dr.Close();
                return HasRows;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回记录个数
        /// </summary>
        /// <returns>返回符合条件的记录数</returns>
        public int ExecuteRecordCount()
        {
            try
            {
                int RecordCount = 0;
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields.IndexOf(",") > 0)
                {
                    // A comma anywhere after the first character means more than one field, which
                    // cannot serve as a single alias.
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确，只能包含一个字段!");
                }
                // The field setting is used only as the result's alias, not as the counted column.
                // "*" becomes the alias RecordCount, and "Total" gives "SELECT COUNT(*) AS Total
                // FROM ...".
                string CountField = DbRecordFields == "*" ? "RecordCount" : DbRecordFields;
                SqlSentence = string.Format("SELECT COUNT(*) AS {0} FROM {1} {2}", CountField, TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                while (this.dr.Read())
                {
                    // COUNT(*) returns one row, so the loop runs once. The cast expects the column
                    // to come back as an int.
                    RecordCount = (int)dr[CountField];
                }
                dr.Close();
                return RecordCount;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的语句，以数据集的形式返回字段列表
        /// </summary>
        /// <returns>返回字段值</returns>
        public string ExecuteField()
        {
            try
            {
                string strField = "";

                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields.IndexOf(",") > 0)
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确，只能包含一个字段!");
                }

                // Example: a limit of 1, field Title and order "Id DESC" give "SELECT TOP 1 Title
                // FROM News  WHERE Id= @c0   ORDER BY Id DESC".
                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                while (this.dr.Read())
                {
                    // Each row overwrites the previous value, so the result is the last row read.
                    // It stays "" when no row matches. The column must come back under exactly the
                    // DbRecordFields name.
                    strField = dr[DbRecordFields].ToString();
                }
                dr.Close();
                return strField;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回
        /// </summary>
        /// <returns>返回数据集</returns>
        public System.Data.DataSet ExecuteDataSet()
        {
            try
            {
                DataSet ds = new DataSet();
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                // Same SELECT layout as ExecuteField, but any number of fields is allowed.
                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
                // The adapter opens and closes the connection itself only when it is closed. Here
                // it is open, so it stays open. The filled table is named after TargetTable.
                da.Fill(ds, TargetTable);
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回
        /// </summary>
        /// <returns>返回数据集</returns>
        public System.Data.DataTable ExecuteDataTable()
        {
            try
            {
                DataTable dt = new DataTable();
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
                // Same query as ExecuteDataSet, filled into a standalone table with no name set.
                da.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以可读查询器的形式返回
        /// </summary>
        /// <returns>返回一个可读的查询器</returns>
        public System.Data.SqlClient.SqlDataReader ExecuteReader()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                // The reader is returned open and also kept in dr. The caller reads it, and Reset
                // or Close closes it; while it is open, this connection cannot run another
                // command.
                this.dr = cmd.ExecuteReader();
                return dr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Runs a named SQL Server stored procedure with the parameters added since the last Reset.
    /// Output parameter values are copied into a Hashtable keyed by parameter name.
    /// </summary>
    internal class DataStoreHandle
    {
        #region  公共属性
        /// <summary>
        /// Procedure name used as CommandText. Every Execute method throws while it is empty.
        /// </summary>
        public string TargetStoreName
        {
            set
            {
                TargetStore = value;
            }
        }

        /// <summary>
        /// 获取执行存储过程后输出类型的参数
        /// </summary>
        public Hashtable ParametersOuterColl
        {
            // Rereads every output parameter from the command on each get. A value read after an
            // ExecuteReader result has been closed replaces the earlier copy.
            get
            {
                //ExecuteReader 的输出参数在查询器关闭后才有值
                foreach (string key in new ArrayList(ParaOuterColl.Keys))
                {
                    // The keys are copied into an ArrayList first so that assigning through the
                    // Hashtable indexer does not disturb the enumeration.
                    ParaOuterColl[key] = cmd.Parameters[key].Value;
                }
                return this.ParaOuterColl;
            }
        }
        #endregion

        #region  公共变量
        private System.Data.SqlClient.SqlDataReader dr;
        private System.Data.SqlClient.SqlParameterCollection opc;
        private System.Data.SqlClient.SqlConnection conn;
        private System.Data.SqlClient.SqlCommand cmd;
        private string TargetStore = "";
        /// <summary>
        /// Holds one key per output parameter, added by DbParameterOuterAdd. Values start as null
        /// and are filled after execution; Reset clears it.
        /// </summary>
        private Hashtable ParaOuterColl = new Hashtable();
        #endregion

        #region  函数

        #region  构造函数,析构函数
        /// <summary>
        /// 构建,使用默认的配置
        /// </summary>
        public DataStoreHandle()
        {
            try
            {
                cmd = new System.Data.SqlClient.SqlCommand();
                // Unlike the table builder, this uses the configured string directly as the
                // connection string, without any path mapping.
                conn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.ConnectionStrings["Prirolor.DataHandle.SqlClient"].ConnectionString);
                opc = cmd.Parameters;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 构建,使用自定义的连接
        /// </summary>
        public DataStoreHandle(string DbConnString)
        {
            try
            {
                cmd = new System.Data.SqlClient.SqlCommand();
                conn = new System.Data.SqlClient.SqlConnection(DbConnString);
                opc = cmd.Parameters;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 析构
        /// </summary>
        ~DataStoreHandle()
        {
            // Runs on garbage collection and releases the reader, the connection and the command.
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
            cmd.Dispose();
        }
        #endregion

        #region  公共方法
        /// <summary>
        /// 重置类公共变量至初始状态
        /// </summary>
        public void Reset()
        {
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            // Both the input/output parameters and the output map are cleared together, so they
            // stay in step.
            opc.Clear();
            ParaOuterColl.Clear();
            TargetStore = "";
        }


        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
            // Parameters and collected output values remain until Reset.
            TargetStore = "";
        }

        /// <summary>
        /// 添加数据库操作参数
        /// </summary>
        /// <param name="Para">数据库参数</param>
        /// <param name="Value">Parater变量的值</param>
        /// <param name="dbtype">数据类型</param>
        public void DbParameterAdd(string Para, string Value, System.Data.SqlDbType dbtype)
        {
            try
            {
                // Para is used exactly as given as the parameter name, and no "@" is added here.
                opc.Add(new System.Data.SqlClient.SqlParameter(Para, dbtype)).Value = Value;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 添加数据库操作参数
        /// </summary>
        /// <param name="Para">数据库参数</param>
        /// <param name="Size">Parater变量的长度</param>
        /// <param name="dbtype">数据类型</param>
        public void DbParameterOuterAdd(string Para, System.Int32 Size, System.Data.SqlDbType dbtype)
        {
            try
            {
                // Size is the buffer length reserved for the returned value, for example the
                // maximum length of a string output.
                opc.Add(new System.Data.SqlClient.SqlParameter(Para, dbtype, Size)).Direction = System.Data.ParameterDirection.Output;
                // The same name is the map key used to read the value back later. A repeated name
                // makes Hashtable.Add throw after the parameter has already been added to opc.
                ParaOuterColl.Add(Para, null);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        public int ExecuteNonQuery()
        {
            try
            {
                if (TargetStore == "")
                {
                    throw new Exception("TargetStore目标操作存储过程程没有指定!");
                }
                cmd.Connection = conn;
                // CommandType is set on every call, since the same command object is reused for
                // each execution.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = TargetStore;
                int record = cmd.ExecuteNonQuery();
                // Output values are read only after ExecuteNonQuery returns, when the provider has
                // written them back to the parameters.
                if (ParaOuterColl.Keys.Count > 0)
                {
                    foreach (string key in new ArrayList(ParaOuterColl.Keys))
                    {
                        ParaOuterColl[key] = cmd.Parameters[key].Value;
                    }
                }
                return record;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        public System.Data.DataSet ExecuteDataSet()
        {
            try
            {
                DataSet ds = new DataSet();
                if (TargetStore == "")
                {
                    throw new System.Exception("TargetStore目标操作存储过程程没有指定!");
                }
                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = TargetStore;
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
                // The filled table is named after the procedure. The adapter's fill has finished
                // before the output values are read below.
                da.Fill(ds, TargetStore);
                if (ParaOuterColl.Keys.Count > 0)
                {
                    foreach (string key in new ArrayList(ParaOuterColl.Keys))
                    {
                        ParaOuterColl[key] = cmd.Parameters[key].Value;
                    }
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        public System.Data.DataTable ExecuteDataTable()
        {
            try
            {
                DataTable dt = new DataTable();
                if (TargetStore == "")
                {
                    throw new System.Exception("TargetStore目标操作存储过程程没有指定!");
                }
                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = TargetStore;
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
                da.Fill(dt);
                if (ParaOuterColl.Keys.Count > 0)
                {
                    foreach (string key in new ArrayList(ParaOuterColl.Keys))
                    {
                        ParaOuterColl[key] = cmd.Parameters[key].Value;
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }


        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <returns>返回一个可读的查询器</returns>
        public System.Data.SqlClient.SqlDataReader ExecuteReader()
        {
            try
            {
                if (TargetStore == "")
                {
                    throw new System.Exception("TargetStore目标操作存储过程程没有指定!");
                }
                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = TargetStore;
                // The reader is returned open and also stored in dr so that Reset, Close or the
                // finalizer can close it.
                dr = cmd.ExecuteReader();
                if (ParaOuterColl.Keys.Count > 0)
                {
                    foreach (string key in new ArrayList(ParaOuterColl.Keys))
                    {
                        // The existing note on ParametersOuterColl applies here: values copied
                        // while the reader is still open are replaced when that property is read
                        // later.
                        ParaOuterColl[key] = cmd.Parameters[key].Value;
                    }
                }
                return dr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }
        #endregion

        #endregion
    }
}

namespace Prirolor.DataHandle.OleDb
{
    /// <summary>
    /// Same fragment-building API as the SqlClient table builder, but over the Jet OLE DB provider
    /// with positional "?" markers. Values are bound by their order in opc, not by name, so the
    /// order of calls matters.
    /// </summary>
    public class DataHandle
    {
        #region  公共属性
        public string TargetTableName
        {
            set
            {
                TargetTable = value;
            }
        }


        public int DbSelectRecordCount
        {
            set
            {
                this.DbRecordCount = value;
            }
        }


        public string DbSelectRecordFields
        {
            set
            {
                this.DbRecordFields = value;
            }
        }


        public string DbSelectArrayFields
        {
            set
            {
                this.DbArrayFields = value;
            }
        }
        #endregion

        #region  公共变量
        private System.Data.OleDb.OleDbDataReader dr;
        private System.Data.OleDb.OleDbParameterCollection opc;
        private System.Data.OleDb.OleDbConnection conn;
        private System.Data.OleDb.OleDbCommand cmd;
        private string SqlSentence;
        private int DbRecordCount;
        private string TargetTable = "";
        private string SqlUpdateField = "";
        private string SqlCondition = "";
        private string DbRecordFields = "*";
        private string DbArrayFields = "";
        #endregion

        #region  函数

        #region  构造函数
        /// <summary>
        /// 构建
        /// </summary>
        public DataHandle()
        {
            try
            {
                cmd = new System.Data.OleDb.OleDbCommand();
                string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Password=;User ID=admin;Data Source={0}";
                // The "Prirolor.DataHandle.OleDb" entry is treated as a virtual path to the
                // database file and mapped with Server.MapPath, so a live HttpContext is required.
                conn = new System.Data.OleDb.OleDbConnection(string.Format(strConn, HttpContext.Current.Server.MapPath(ConfigurationManager.ConnectionStrings["Prirolor.DataHandle.OleDb"].ConnectionString)));
                opc = cmd.Parameters;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        public DataHandle(string DbPath)
        {
            try
            {
                cmd = new System.Data.OleDb.OleDbCommand();
                // DbPath is a physical path to the Access file and is placed after Data Source as
                // given.
                conn = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Password=;User ID=admin;Data Source=" + DbPath);
                opc = cmd.Parameters;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        #endregion

        #region  公共方法
        /// <summary>
        /// 重置类公共变量至初始状态，可省略为每次操作都在Access中执行，不然会报错
        /// </summary>
        public void Reset()
        {
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            opc.Clear();
            TargetTable = "";
            SqlUpdateField = "";
            SqlCondition = "";
            DbRecordCount = 0;
            DbRecordFields = "*";
            DbArrayFields = "";
        }


        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }

            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 添加数据库操作参数
        /// </summary>
        /// <param name="Field">数据库表字段名</param>
        /// <param name="Value">字段值</param>
        /// <param name="dbtype">数据类型</param>
        public void DbParameterAdd(string Field, string Value, System.Data.OleDb.OleDbType dbtype)
        {
            try
            {
                if (Value != "")
                {
                    // The parameter is named after the field itself, with no prefix. ExecuteInsert
                    // reads the column names back from these names.
                    opc.Add(Field, dbtype).Value = Value;
                }
                if (SqlUpdateField == "")
                {
                    // Each value becomes a "?" marker. Because markers bind by position, SET
                    // values must be added before any valued condition. Example: Name then Id
                    // gives "SET  Name = ?   WHERE Id= ? " with opc holding [Name, Id], which
                    // matches. Adding Id first would bind Id's value to Name's marker.
                    SqlUpdateField = Value == "" ? Field : string.Format(" {0} = ? ", Field);
                }
                else
                {
                    SqlUpdateField = SqlUpdateField + (Value == "" ? ", " + Field : string.Format(", {0} = ? ", Field));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 添加数据库操作条件参数
        /// </summary>
        /// <param name="Field">数据库表字段名</param>
        /// <param name="Value">字段值</param>
        /// <param name="dbtype">数据类型</param>
        public void DbConditionAdd(string Field, string Value, System.Data.OleDb.OleDbType dbtype)
        {
            try
            {
                if (Value != "")
                {
                    // Condition parameters share opc with SET parameters and are also named after
                    // their field, so order of addition decides binding.
                    opc.Add(Field, dbtype).Value = Value;
                }
                if (SqlCondition == "")
                {
                    // Same rules as the SqlClient version: an empty Value inserts Field verbatim,
                    // and valued conditions become " WHERE Field= ? " or "AND Field= ? ".
                    SqlCondition = Value == "" ? string.Format(" WHERE {0} ", Field) : string.Format(" WHERE {0}= ? ", Field);
                }
                else
                {
                    SqlCondition = SqlCondition + (Value == "" ? string.Format(" AND {0} ", Field) : string.Format("AND {0}= ? ", Field));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 输入Sql脚本直接执行，返回受影响的行数
        /// </summary>
        /// <param name="SqlSentences">要执行的脚本语句</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteSqlSentence(string SqlSentences)
        {
            try
            {
                if (SqlSentences == "")
                {
                    throw new Exception("SqlSentences，Sql语句格式不正确!");
                }

                cmd.Connection = conn;
                cmd.CommandText = SqlSentences;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表删除数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteDelete()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                SqlSentence = string.Format("DELETE FROM {0} {1}", TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表更新数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteUpdate()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (SqlUpdateField == "")
                {
                    throw new Exception("SqlUpdateField,Sql更新字段组合格式不正确!");
                }

                SqlSentence = string.Format("UPDATE {0} SET {1} {2}", TargetTable, SqlUpdateField, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表插入数据，返回受影响的行数
        /// </summary>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteInsert()
        {
            try
            {
                string strf = "";
                string strv = "";

                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (opc.Count <= 0)
                {
                    throw new Exception("DbParameterAdd,数据参数格式不正确!");
                }
                // Each parameter contributes its name as a column and one "?" as a value. Two
                // parameters, Name and Age, give "INSERT INTO T (Name, Age) VALUES (?, ?)". No
                // prefix is stripped, since these names carry none.
                foreach (System.Data.OleDb.OleDbParameter f in opc)
                {
                    if (strf == "")
                    {
                        strf = f.ParameterName;
                        strv = "?";
                    }
                    else
                    {
                        strf = strf + ", " + f.ParameterName;
                        strv = strv + ", ?";
                    }
                }
                SqlSentence = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TargetTable, strf, strv);
                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询数据是否存在，返回Ture或Fasle
        /// </summary>
        /// <returns>返回Ture或Fasle</returns>
        public bool ExecuteHasRows()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                // Like the SqlClient version, this ignores the row limit and ordering; only the
                // fields, table and condition form the query.
                SqlSentence = string.Format("SELECT {0} FROM {1} {2}", DbRecordFields, TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                bool HasRows = dr.HasRows;
                dr.Close();
                return HasRows;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回记录个数
        /// </summary>
        /// <returns>返回符合条件的记录数</returns>
        public int ExecuteRecordCount()
        {
            try
            {
                int RecordCount = 0;
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields.IndexOf(",") > 0)
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确，只能包含一个字段!");
                }
                // "*" becomes the alias RecordCount, and any single field name becomes the alias
                // instead. The result is read back under that alias.
                string CountField = DbRecordFields == "*" ? "RecordCount" : DbRecordFields;
                SqlSentence = string.Format("SELECT COUNT(*) AS {0} FROM {1} {2}", CountField, TargetTable, SqlCondition);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                while (this.dr.Read())
                {
                    // The cast requires the provider to return COUNT(*) as a 32-bit integer.
                    RecordCount = (int)dr[CountField];
                }
                dr.Close();
                return RecordCount;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的语句，以数据集的形式返回字段列表
        /// </summary>
        /// <returns>返回字段值</returns>
        public string ExecuteField()
        {
            try
            {
                string strField = "";

                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields.IndexOf(",") > 0)
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确，只能包含一个字段!");
                }

                // TOP n is placed before the field list. Here as elsewhere, a DbRecordCount of
                // zero or less omits it.
                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                this.dr = cmd.ExecuteReader();
                while (this.dr.Read())
                {
                    // The last row read wins, and "" is returned when no row matches.
                    strField = dr[DbRecordFields].ToString();
                }
                dr.Close();
                return strField;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回
        /// </summary>
        /// <returns>返回数据集</returns>
        public System.Data.DataSet ExecuteDataSet()
        {
            try
            {
                DataSet ds = new DataSet();
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                // The filled table is named after TargetTable, as in the SqlClient version.
                da.Fill(ds, TargetTable);
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以数据集的形式返回
        /// </summary>
        /// <returns>返回数据集</returns>
        public System.Data.DataTable ExecuteDataTable()
        {
            try
            {
                DataTable dt = new DataTable();
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                da.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// 从指定数据表查询符合条件的数据，以可读查询器的形式返回
        /// </summary>
        /// <returns>返回一个可读的查询器</returns>
        public System.Data.OleDb.OleDbDataReader ExecuteReader()
        {
            try
            {
                if (TargetTable == "")
                {
                    throw new Exception("TargetTable目标操作数据表没有指定!");
                }
                else if (DbRecordFields == "")
                {
                    throw new Exception("DbRecordFields,查询记录字段集合格式不正确!");
                }

                SqlSentence = string.Format("SELECT {0} {1} FROM {2} {3} {4}", this.DbRecordCount > 0 ? "TOP " + this.DbRecordCount.ToString() : "", DbRecordFields, TargetTable, SqlCondition, DbArrayFields == "" ? "" : " ORDER BY " + DbArrayFields);

                cmd.Connection = conn;
                cmd.CommandText = SqlSentence;
                // The reader is returned open and kept in dr, and Reset or Close closes it.
                this.dr = cmd.ExecuteReader();
                return dr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
        }

        #endregion

        #endregion
    }
}
