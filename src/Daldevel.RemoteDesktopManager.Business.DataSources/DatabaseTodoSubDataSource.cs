using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using System.Globalization;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract class DatabaseTodoSubDataSource : TodoSubDataSource
    {
        #region Variables

        /// <summary>
        /// The {0} placeholder takes SQLTablePrefix, and the 22 question marks bind by position, so
        /// the insert array in SaveTodo must list its values in exactly this column order.
        /// </summary>
        private const string INSERT_TODO = @"INSERT INTO {0}Todo (ID, ConnectionID, DueDate, Name, Priority, Data, UserInfoID, SecurityGroup, ClosedDate, IsPrivate, CustomField1, CustomField2, CustomField3, Comment, Status, AssignedToUserID, CreationDate, CreatedByUserName, CreatedByLoggedUserName, ModifiedDate, ModifiedUsername, ModifiedLoggedUserName) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?);";

        /// <summary>
        /// Binding is positional: the nineteen SET values come first and the WHERE ID comes last,
        /// which is why the update array in SaveTodo ends with ID. CreationDate, ConnectionID and
        /// the CreatedBy columns are never changed by this statement.
        /// </summary>
        private const string UPDATE_TODO = @"
UPDATE {0}Todo
SET 
    DueDate = ?
    ,Name = ?
    ,Priority = ?
    ,Data = ?
    ,UserInfoID = ?
    ,SecurityGroup = ?
    ,ClosedDate = ?
    ,IsPrivate = ?
    ,CustomField1 = ?
    ,CustomField2 = ?
    ,CustomField3 = ?
    ,Comment = ?
    ,Status = ?
    ,AssignedToUserID = ?
    ,ModifiedDate = ?
    ,ModifiedUsername = ?
    ,ModifiedLoggedUserName = ?
 WHERE ID = ?";
        #endregion

        protected DatabaseTodoSubDataSource()
        {

        }

        public override bool IsSupported => true;

        /// <summary>
        /// The "as" cast yields null when Parent is some other kind of data source, and every
        /// member below would then throw on its first use of DataSource.
        /// </summary>
        protected DatabaseConnectionDataSource DataSource => Parent as DatabaseConnectionDataSource;

        public override void DeleteTodos(Connection connection, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                DataSource.CreateParameter("ConnectionID", DataSource.GetGuidValue(connection.ID))
            };

            // Runs on the caller's transaction, so the deletion commits or rolls back together
            // with the rest of that unit of work.
            DataSource.ExecuteNonQuery(string.Format("DELETE FROM {0}Todo WHERE ConnectionID = ?;", DataSource.SQLTablePrefix), transaction, parameters, -1);
        }

        public override List<TodoEntity> GetTodo(TodoFilter todoFilter)
        {
            // A null filter returns null rather than an empty list, so callers must check for
            // null.
            if (todoFilter == null)
            {
                return null;
            }

            // "WHERE 0 = 0" is always true, so the filter conditions can be appended with AND
            // without treating the first one specially.
            var sql = string.Format("SELECT * FROM {0}Todo WHERE 0 = 0 ", DataSource.SQLTablePrefix);
            var filteredParameters = new List<IDbDataParameter>();

            var where = new List<string>();

            if (todoFilter.TodoID != null)
            {
                filteredParameters.Add(DataSource.CreateParameter("ID", DataSource.GetGuidValue(todoFilter.TodoID)));
                where.Add("ID = ?");
            }

            if (todoFilter.ConnectionID != null)
            {
                filteredParameters.Add(DataSource.CreateParameter("ConnectionID", DataSource.GetGuidValue(todoFilter.ConnectionID)));
                where.Add("ConnectionID = ?");
            }

            if (!ArrayUtils.IsNullOrEmpty(todoFilter.UserInfoID))
            {
                int index = 0;
                string sqlInClause = null;

                // Parameters are named AssignedToUserID0, AssignedToUserID1 and so on, but binding
                // is positional. With three ids, sqlInClause grows from "?" to "?,?" to "?,?,?",
                // giving "AssignedToUserID IN (?,?,?)". The filter's UserInfoID values are matched
                // against the AssignedToUserID column.
                todoFilter.UserInfoID.ForEach(c =>
                {
                    filteredParameters.Add(DataSource.CreateParameter("AssignedToUserID" + index.ToString(CultureInfo.InvariantCulture), DataSource.GetGuidValue(c)));
                    index++;
                    sqlInClause = sqlInClause == null ?  "?" : sqlInClause + ",?";
                });

                // With a single id the loop has still added exactly one parameter, so "= ?" is
                // used in place of an IN list of one.
                if (todoFilter.UserInfoID.Length == 1)
                {
                    where.Add("AssignedToUserID = ?");
                }
                else
                {
                    where.Add("AssignedToUserID IN (" + sqlInClause + ")");
                }
                

            }

            if (!ArrayUtils.IsNullOrEmpty(todoFilter.Status))
            {
                int index = 0;
                string sqlInClause = null;

                todoFilter.Status.ForEach(c =>
                {
                    // Status values are passed as given, unlike the ids above, which go through
                    // GetGuidValue.
                    filteredParameters.Add(DataSource.CreateParameter("Status" + index.ToString(CultureInfo.InvariantCulture), c));
                    index++;
                    sqlInClause = sqlInClause == null ? "?" : sqlInClause + ",?";
                });

                if (todoFilter.Status.Length == 1)
                {
                    where.Add("Status = ?");
                }
                else
                {
                    where.Add("Status IN (" + sqlInClause + ")");
                }
            }

            // A due-date range applies only when both ends are set; a start or end on its own is
            // ignored. BETWEEN includes both bounds.
            if (todoFilter.DueStartDateTime != null)
            {
                if (todoFilter.DueEndDateTime != null)
                {
                    filteredParameters.Add(DataSource.CreateParameter("DueStartDateTime", todoFilter.DueStartDateTime));
                    filteredParameters.Add(DataSource.CreateParameter("DueEndDateTime", todoFilter.DueEndDateTime));
                    where.Add("DueDate BETWEEN ? AND ? ");	
                }
            }

            if (todoFilter.CreationStartDateTime != null)
            {
                if (todoFilter.CreationEndDateTime != null)
                {
                    filteredParameters.Add(DataSource.CreateParameter("CreationStartDateTime", todoFilter.CreationStartDateTime));
                    filteredParameters.Add(DataSource.CreateParameter("CreationEndDateTime", todoFilter.CreationEndDateTime));
                    where.Add("CreationDate BETWEEN ? AND ? ");
                }
            }

            StringBuilder baseSql = new StringBuilder(sql);

            // Every condition above adds at least one parameter, so a nonzero count means at least
            // one WHERE entry follows this AND.
            if (filteredParameters.Count > 0)
            {
                baseSql.AppendLine(" AND ");
            }

            // The entries are joined with " AND " plus a line break, and the last one ends with a
            // bare line break. For example, ID and Status filters produce "ID = ? AND", then
            // "Status = ?". The order of the entries matches the order in which their parameters
            // were added.
            for (int i = 0; i < where.Count; i++)
            {
                baseSql.Append(where[i]);
                if (where.Count > 1 && (i < where.Count - 1))
                {
                    baseSql.AppendLine(" AND ");
                }
                else
                {
                    baseSql.AppendLine(string.Empty);
                }
            }

            DataTable data = DataSource.GetData(baseSql.ToString(), filteredParameters.ToArray());

            // A null table from GetData gives null, while an empty table gives an empty list.
            if (data == null) return null;

            List<TodoEntity> list = new List<TodoEntity>();

            foreach (DataRow row in data.Rows)
            {
                TodoEntity macro = new TodoEntity();

                macro.FromDataRow(row);

                list.Add(macro);
            }

            return list;
        }

        public override void SaveTodo(TodoEntity todo)
        {
            if (todo == null) return;

            // The existence check is a separate query before the write, and its result picks
            // INSERT or UPDATE for the same entity.
            if (!TodoExists(todo.ID))
            {
                // UserInfoID and the creator and modifier names come from SecurityManager's
                // current user, not from the entity, and SecurityGroup is always null. A null
                // ClosedDate or AssignedToUserID is sent as DBNull.Value.
                IDbDataParameter[] parameters = new[]
                {
                    DataSource.CreateParameter("ID", DataSource.GetGuidValue(todo.ID)),
                    DataSource.CreateParameter("ConnectionID", DataSource.GetGuidValue(todo.ConnectionID)),
                    DataSource.CreateParameter("DueDate", todo.DueDate),
                    DataSource.CreateParameter("Name", todo.Name),
                    DataSource.CreateParameter("Priority", todo.Priority),
                    DataSource.CreateParameter("Data", todo.Data),
                    DataSource.CreateParameter("UserInfoID", DataSource.GetGuidValue( SecurityManager.UserInfoID)),
                    DataSource.CreateParameter("SecurityGroup", null),
                    DataSource.CreateParameter("ClosedDate", todo.ClosedDate == null ? (object) DBNull.Value : todo.ClosedDate.Value),
                    DataSource.CreateParameter("IsPrivate", todo.IsPrivate),
                    DataSource.CreateParameter("CustomField1", todo.CustomField1),
                    DataSource.CreateParameter("CustomField2", todo.CustomField2),
                    DataSource.CreateParameter("CustomField3", todo.CustomField3),
                    DataSource.CreateParameter("Comment", todo.Comment),
                    DataSource.CreateParameter("Status", todo.Status),
                    DataSource.CreateParameter("AssignedToUserID", todo.AssignedToUserID == null ? (object)DBNull.Value : DataSource.GetGuidValue(todo.AssignedToUserID.Value)),
                    DataSource.CreateParameter("CreationDate", todo.CreationDate),
                    DataSource.CreateParameter("CreatedByUserName", ToDBString(SecurityManager.CurrentWindowsUserName)),
                    DataSource.CreateParameter("CreatedByLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName)),
                    DataSource.CreateParameter("ModifiedDate", DateTime.UtcNow),
                    DataSource.CreateParameter("ModifiedUsername", ToDBString(SecurityManager.CurrentWindowsUserName)),
                    DataSource.CreateParameter("ModifiedLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName))
                };

                DataSource.ExecuteNonQuery(string.Format(INSERT_TODO, DataSource.SQLTablePrefix), parameters);
            }
            else
            {
                // These are the same values as the insert, minus ID, ConnectionID and the creation
                // fields, with ID moved to the end for the WHERE clause. UserInfoID is overwritten
                // with the current user on every save, and ModifiedDate takes the UTC time of the
                // save.
                IDbDataParameter[] parameters = new[]
                {
                    DataSource.CreateParameter("DueDate", todo.DueDate),
                    DataSource.CreateParameter("Name", todo.Name),
                    DataSource.CreateParameter("Priority", todo.Priority),
                    DataSource.CreateParameter("Data", todo.Data),
                    DataSource.CreateParameter("UserInfoID", DataSource.GetGuidValue( SecurityManager.UserInfoID)),
                    DataSource.CreateParameter("SecurityGroup", null),
                    DataSource.CreateParameter("ClosedDate", todo.ClosedDate == null ? (object) DBNull.Value : todo.ClosedDate.Value),
                    DataSource.CreateParameter("IsPrivate", todo.IsPrivate),
                    DataSource.CreateParameter("CustomField1", todo.CustomField1),
                    DataSource.CreateParameter("CustomField2", todo.CustomField2),
                    DataSource.CreateParameter("CustomField3", todo.CustomField3),
                    DataSource.CreateParameter("Comment", todo.Comment),
                    DataSource.CreateParameter("Status", todo.Status),
                    DataSource.CreateParameter("AssignedToUserID", todo.AssignedToUserID == null ? (object)DBNull.Value : DataSource.GetGuidValue(todo.AssignedToUserID.Value)),
                    DataSource.CreateParameter("ModifiedDate", DateTime.UtcNow),
                    DataSource.CreateParameter("ModifiedUsername", ToDBString(SecurityManager.CurrentWindowsUserName)),
                    DataSource.CreateParameter("ModifiedLoggedUserName", ToDBString(SecurityManager.CurrentLoggedUserName)),
                    DataSource.CreateParameter("ID", DataSource.GetGuidValue(todo.ID))
                };

                DataSource.ExecuteNonQuery(string.Format(UPDATE_TODO, DataSource.SQLTablePrefix), parameters);
            }
        }

        public override bool TodoExists(Guid id)
        {
            IDbDataParameter[] parameters = new[]
            {
                DataSource.CreateParameter("ID", DataSource.GetGuidValue(id))
            };

            return DataSource.ExecuteScalar(string.Format("SELECT count(*) FROM {0}Todo WHERE ID = ?", DataSource.SQLTablePrefix), parameters) > 0;
        }
    }
}
