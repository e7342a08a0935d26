/*
 * Writes one audit row per call: Insert_AuditData opens a connection through AccessDB's data
 * manager, binds seven input values, runs a parameterized INSERT into tbAuditData and closes the
 * connection in finally, whether or not the insert throws. The two enums list numbered codes, but
 * the method takes plain ints.
 */
using System;
using System.Data;

using DataAccessLayer;

/// <summary>
/// Program Name : clsFunction
/// Description : Functions shared by the forms: the audit trail of their changes
/// </summary>
public class clsFunction
{
    public enum eActionCategory
    {
        REC_NEW = 1,
        REC_UPDATE = 2,
        REC_DELETE = 3
    }

    public enum eActionComment
    {
        EA_RECEIVED_NEW = 1,
        EA_RECEIVED_ED = 2,
        EA_RECEIVED_DEL = 3
    }

    /// <summary>
    /// To Save one Audit Entry
    /// </summary>
    public void Insert_AuditData(int userId, string actionDate, int actionCategory, int recordId, string operation, int actionComment, string status)
    {
        AccessDB dbobj = new AccessDB();
        try
        {
            dbobj.dbManager.Open();
            // The array must exist before AddParameters, which stores each parameter at its index;
            // seven slots, indices 0 to 6, match the seven placeholders.
            dbobj.dbManager.CreateParameters(7);
            dbobj.dbManager.AddParameters(0, "@UserId", userId, "Input", 0);
            dbobj.dbManager.AddParameters(1, "@ActionDate", actionDate, "Input", 0);
            dbobj.dbManager.AddParameters(2, "@ActionCategory", actionCategory, "Input", 0);
            dbobj.dbManager.AddParameters(3, "@RecordId", recordId, "Input", 0);
            dbobj.dbManager.AddParameters(4, "@Operation", operation, "Input", 0);
            dbobj.dbManager.AddParameters(5, "@ActionComment", actionComment, "Input", 0);
            dbobj.dbManager.AddParameters(6, "@Status", status, "Input", 0);
            dbobj.dbManager.ExecuteNonQuery(CommandType.Text,
                "INSERT INTO tbAuditData (UserId, ActionDate, ActionCategory, RecordId, Operation, ActionComment, Status) " +
                "VALUES (@UserId, @ActionDate, @ActionCategory, @RecordId, @Operation, @ActionComment, @Status)");
        }
        finally
        {
            // Runs even when Open or the insert throws, so the connection is closed either way.
            dbobj.dbManager.Dispose();
        }
    }
}
