/*
 * Serves a page that lists roles in a grid and lets a signed-in user add, edit and delete them,
 * each through the stored procedure sp_tbRoleMaster with a numeric @flag choosing the action (1 in
 * fnSaveRole, 2 in BindRoleData, 3 in GetRoleDetails, 4 in the delete handler, 5 in fnUpdateRole).
 * Page_Load sends users without the session values to the login page and binds the grid on the
 * first request. Delete, save, update, sort and paging all end by calling BindRoleData again.
 * Editing spans two postbacks: the View row command stores the role id in ViewState and fills the
 * update popup, and fnUpdateRole later reads that id back. Successful writes insert an audit row
 * through clsFunction using the id and text returned in the output parameters, and every result
 * reaches the user as a script alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DataAccessLayer;

/// <summary>
/// Program Name : frmRoleMaster
/// Description : This program is used to Save and Modfiy Role Details
/// </summary>
public class MasterForms_frmRoleMaster : System.Web.UI.Page
{
    #region Variable Declaration

        protected Label lblRoleList;
        protected Label lblMsg;
        protected GridView gdvRoles;
        protected Button btnAddRole;
        protected Button btnDeleteRole;
        protected Button btnShowPopup;
        /// <summary>
        /// The code reopens mdlPopupNewRole after a failed save, and mdlPopupUpdateRole on the View
        /// command and after a failed update.
        /// </summary>
        protected AjaxControlToolkit.ModalPopupExtender mdlPopupNewRole;
        protected AjaxControlToolkit.ModalPopupExtender mdlPopupUpdateRole;
        protected UpdatePanel upRoleMaster;
        protected Label lblEnterRole;
        protected Label lblEnterRoleName;
        protected Label lblcrole;
        protected TextBox txtRole;
        protected Label lblEnterDescription;
        protected TextBox txtDescription;
        protected Button btnSaveRole;
        protected Button btnCancel;
        protected UpdatePanel upRoleInfo;
        protected Panel pnlRole;
        protected Panel pnlNewRole;
        protected Label lblUpdateRole;
        protected Label lblUpdateRoleName;
        protected Label lblcurole;
        protected TextBox txtUpdateRole;
        protected Label lblUpdateDesc;
        protected TextBox txtUpdateDesc;
        protected Button btnUpdateRole;
        protected Button btnUpdateCancel;
        protected UpdatePanel upUpdateRole;
        protected Panel pnlURole;
        protected Panel pnlUpdateRole;
        protected AjaxControlToolkit.RoundedCornersExtender RoundedCornersExtender1;
        protected AjaxControlToolkit.RoundedCornersExtender RoundedCornersExtender2;

        /// <summary>
        /// One AccessDB per page instance, shared by every method; each method opens dbManager,
        /// sets seven parameters and disposes it in a finally block, so database calls run one
        /// after another within a request.
        /// </summary>
        AccessDB dbobj = new AccessDB();
        /// <summary>
        /// stroperation and newRoleid receive output parameters 6 and 5 after a write and are
        /// passed to the audit insert. A new page object starts them at empty and 0, and when an
        /// output comes back blank they keep the value from an earlier call in the same request,
        /// such as a previous row in a multi-row delete.
        /// </summary>
        private string stroperation = "";
        private int newRoleid;
    
    #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with only a URL ends the response, so nothing below runs for a
            // request lacking the session count, UserId or UserRole.
            if (Session.Count == 0 || Session["UserId"] == null || Session["UserRole"] == null)
            {
                Response.Redirect("~/frmLogin.aspx");
            }
            if (!Page.IsPostBack)
            {
                // Seeded before any read of sortOrder, whose getter calls ToString on this entry
                // and would fail if it were null.
                this.ViewState["sortOrder"] = "";
                BindRoleData("", "");
                this.ViewState["RoleId"] = "";
            }
        }

        /// <summary>
        /// To Fill Details in Grid
        /// </summary>
        /// <param name="sortExp"></param>
        /// <param name="sortDir"></param>
        private void BindRoleData(string sortExp, string sortDir)
        {
            try
            {
                // Cleared first so that an empty result or an exception leaves no rows from a
                // previous bind, only the no-records label.
                gdvRoles.DataSource = null;
                gdvRoles.DataBind();

                dbobj.dbManager.Open();
                // The seven parameters always take these positions, because callers read the
                // outputs back by index 4, 5 and 6; flag 2 returns the role list, and the id, name
                // and description inputs carry fixed values with this flag.
                dbobj.dbManager.CreateParameters(7);
                dbobj.dbManager.AddParameters(0, "@flag", 2, "Input", 0);
                dbobj.dbManager.AddParameters(1, "@RoleId", 0, "Input", 0);
                dbobj.dbManager.AddParameters(2, "@RoleNm", "temp", "Input", 0);
                dbobj.dbManager.AddParameters(3, "@RoleDescription", 0, "Input", 0);
                dbobj.dbManager.AddParameters(4, "@ResultId", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                DataSet ds = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbRoleMaster");
                // Either no table or an empty first table shows lblMsg instead of the grid.
                if (ds.Tables.Count != 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                    DataView dv = ds.Tables[0].DefaultView;
                    if (sortExp != string.Empty)
                    {
                        // sortExp and sortDir are concatenated into a DataView sort string, so
                        // sortExp must be a column name that exists in the first result table.
                        // Otherwise setting Sort throws, and the catch below leaves the grid empty
                        // with the no-records message.
                        dv.Sort = string.Format("{0} {1}", sortExp, sortDir);
                    }
                    gdvRoles.DataSource = dv;
                    gdvRoles.DataBind();
                    lblMsg.Visible = false;
                    }
                    else
                    {
                        lblMsg.Visible = true;
                    }
                }
                else
                {
                    lblMsg.Visible = true;
                }

            }
            catch (Exception ex)
            {
                lblMsg.Visible = true;
            }
            finally
            {
                // Runs after every bind, success or failure, so any grid refresh (sort, page,
                // delete, save) forgets the role picked with the View command and leaves
                // fnUpdateRole with an empty RoleId.
                this.ViewState["RoleId"] = "";
                dbobj.dbManager.Dispose();
            }

        }
    
        /// <summary>
        /// Reading this property flips the stored direction and returns the new one: "desc" becomes
        /// "asc", and anything else, including the initial empty string, becomes "desc". Every
        /// caller that passes sortOrder therefore toggles it, even BindRoleData calls with an empty
        /// sort expression that ignore the direction. Example: with "asc" stored, a delete rebinds
        /// and stores "desc", so the next header click reads "asc".
        /// </summary>
        public string sortOrder
        {
            get
            {
                if (this.ViewState["sortOrder"].ToString() == "desc")
                {
                    this.ViewState["sortOrder"] = "asc";
                }
                else
                {
                    this.ViewState["sortOrder"] = "desc";
                }
                return this.ViewState["sortOrder"].ToString();
            }
            set
            {
                this.ViewState["sortOrder"] = value;
            }
        }

        /// <summary>
        /// To Delete Selected Roles
        /// </summary>
        protected void btnDeleteRole_Click(object sender, EventArgs e)
        {
            CheckBox Chk;
            int RoleId = 0;
            string strRecord = "";
            string strMessage = string.Empty;
            string StrScript = string.Empty;

            // Each checked row is deleted with its own stored-procedure call, so one row's refusal
            // or exception doesn't stop the rows after it.
            foreach (GridViewRow gvRow in gdvRoles.Rows)
            {
                Chk = (CheckBox)gvRow.FindControl("Chk");
                if (Chk.Checked)
                {
                    // The row's DataKeys value is the role id sent to the delete call.
                    RoleId = Convert.ToInt32(gdvRoles.DataKeys[gvRow.RowIndex].Value);
                    try
                    {
                        // code for deletion data

                        dbobj.dbManager.Open();
                        dbobj.dbManager.CreateParameters(7);
                        dbobj.dbManager.AddParameters(0, "@flag", 4, "Input", 0);
                        dbobj.dbManager.AddParameters(1, "@RoleId", RoleId, "Input", 0);
                        dbobj.dbManager.AddParameters(2, "@RoleNm", "temp", "Input", 0);
                        dbobj.dbManager.AddParameters(3, "@RoleDescription", 0, "Input", 0);
                        dbobj.dbManager.AddParameters(4, "@ResultId", "inoutparam", "Output", 150);
                        dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                        dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                        dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbRoleMaster");

                        // Here ResultId "0" counts as success, while save and update test for "1";
                        // any other value adds the row's role name to strRecord.
                        if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() == "0")
                        {

                            if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                            {
                                newRoleid = Convert.ToInt32(dbobj.dbManager.Parameters[5].Value.ToString().Trim());
                            }
                            if (dbobj.dbManager.Parameters[6].Value.ToString().Trim() != "")
                            {
                                stroperation = dbobj.dbManager.Parameters[6].Value.ToString().Trim();
                            }

                            // audit data

                            clsFunction fn = new clsFunction();
                            // The audit timestamp uses a two-digit year and a 24-hour clock, so
                            // 2:30 PM gives "MM/dd/yy 14:30".
                            string tempdate = DateTime.Now.ToString("MM/dd/yy HH:mm");
                            fn.Insert_AuditData(Convert.ToInt32(Session["UserId"]), tempdate, (int)(clsFunction.eActionCategory.REC_DELETE), newRoleid, stroperation, (int)(clsFunction.eActionComment.EA_RECEIVED_DEL), "Received");
                        }
                        else
                        {
                            // Refused names build a comma list: refusing A and then B gives "A,B".
                            if (strRecord == "")
                            {
                                strRecord = ((LinkButton)gvRow.FindControl("lnkbtnRoleName")).Text;
                            }
                            else
                            {
                                strRecord = strRecord + "," + ((LinkButton)gvRow.FindControl("lnkbtnRoleName")).Text;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception shows its own alert under the key UserMessage, the same
                        // type and key the summary alert below registers with.
                        strMessage = "Can not delete this Role. Because it is in use.";
                        StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                        ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);
                    }
                }
            }
            // strRecord stays empty when every checked row succeeded, when a row raised an
            // exception, or when no row was checked, and each of those cases takes this first
            // message.
            if (strRecord == "")
            {
                strMessage = "Record Deleted Successfully. ";
            }
            else
            {
                // JavaScriptStringEncode escapes the names so quotes or backslashes in them can't
                // end the string literal inside alert('...').
                strMessage = "Cannot Delete " + HttpUtility.JavaScriptStringEncode(strRecord) + " Because It is in used";
            }
            StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);

            // Rebinding also toggles sortOrder and clears the stored RoleId.
            BindRoleData("", sortOrder);
        }

        /// <summary>
        /// To Fill Role Details on Edit
        /// </summary>
        /// <param name="RoleId"></param>
        private void GetRoleDetails(int RoleId)
        {
            try
            {
                dbobj.dbManager.Open();
                dbobj.dbManager.CreateParameters(7);
                // Flag 3 with the role id returns that role's row.
                dbobj.dbManager.AddParameters(0, "@flag", 3, "Input", 0);
                dbobj.dbManager.AddParameters(1, "@RoleId", RoleId, "Input", 0);
                dbobj.dbManager.AddParameters(2, "@RoleNm", "", "Input", 0);
                dbobj.dbManager.AddParameters(3, "@RoleDescription", "", "Input", 0);
                dbobj.dbManager.AddParameters(4, "@ResultId", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                DataSet ds = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbRoleMaster");

                if (ds.Tables.Count != 0)
                {
                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        // Values are trimmed; if the call fails or finds no row, the boxes keep
                        // whatever they held, since the catch below does nothing.
                        txtUpdateRole.Text = Convert.ToString(ds.Tables[0].Rows[0]["RoleNm"]).Trim();
                        txtUpdateDesc.Text = Convert.ToString(ds.Tables[0].Rows[0]["RoleDescription"]).Trim();

                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                dbobj.dbManager.Dispose();
            }
        }

        protected void btnSaveRole_Click(object sender, EventArgs e)
        {
            fnSaveRole();
        }

        /// <summary>
        /// To Save Role Details
        /// </summary>
        private void fnSaveRole()
        {
            string strMessage = string.Empty;
            string StrScript = string.Empty;
            try
            {
                dbobj.dbManager.Open();
                dbobj.dbManager.CreateParameters(7);
                // Flag 1 inserts from the new-role boxes with RoleId 0; ResultId "1" means saved,
                // "2" means the name already exists, and any other value shows no message.
                dbobj.dbManager.AddParameters(0, "@flag", 1, "Input", 0);
                dbobj.dbManager.AddParameters(1, "@RoleId", 0, "Input", 0);
                dbobj.dbManager.AddParameters(2, "@RoleNm", txtRole.Text.Trim(), "Input", 0);
                dbobj.dbManager.AddParameters(3, "@RoleDescription", txtDescription.Text.Trim(), "Input", 0);
                dbobj.dbManager.AddParameters(4, "@ResultId", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbRoleMaster");
                // On success the returned id and text go to the audit insert with REC_NEW, both
                // panels are hidden through an inline display style, and the grid is rebound.
                if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() == "1")
                {
                    if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                    {
                        newRoleid = Convert.ToInt32(dbobj.dbManager.Parameters[5].Value.ToString().Trim());
                    }
                    if (dbobj.dbManager.Parameters[6].Value.ToString().Trim() != "")
                    {
                        stroperation = dbobj.dbManager.Parameters[6].Value.ToString().Trim();
                    }
                    // audit data

                    clsFunction fn = new clsFunction();
                    string tempdate = DateTime.Now.ToString("MM/dd/yy HH:mm");
                    fn.Insert_AuditData(Convert.ToInt32(Session["UserId"]), tempdate, (int)(clsFunction.eActionCategory.REC_NEW), newRoleid, stroperation, (int)(clsFunction.eActionComment.EA_RECEIVED_NEW), "Received");

                    pnlNewRole.Style.Add("display", "none");
                    pnlUpdateRole.Style.Add("display", "none");
                    strMessage = "Record Saved Successfully. ";
                    StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);

                    // To update grid

                    BindRoleData("", sortOrder);
                }
                else if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() == "2")
                {
                    // A duplicate name hides both panels as a success does, but the grid is not
                    // rebound.
                    pnlNewRole.Style.Add("display", "none");
                    pnlUpdateRole.Style.Add("display", "none");
                    strMessage = "Role Already Exist! ";
                    StrScript = "<script language=\"javascript\">alert('" + strMessage + "');</script>";
                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);
                }
                // Both buttons get an empty inline display value, falling back to their default
                // display, whichever result came back.
                btnCancel.Style.Add("Display", "");
                btnSaveRole.Style.Add("Display", "");
                // The input boxes are cleared once the database has answered. After an error they
                // keep the values typed, and the popup opens again with them.
                txtRole.Text = string.Empty;
                txtDescription.Text = string.Empty;
            }
            catch (Exception ex)
            {
                strMessage = "Record Not Saved. ";
                StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);
                mdlPopupNewRole.Show();
            }
            finally
            {
                dbobj.dbManager.Dispose();
            }
        }

        /// <summary>
        /// To Edit Role Details
        /// </summary>
        protected void btnUpdateRole_Click(object sender, EventArgs e)
        {
            fnUpdateRole();
        }

        /// <summary>
        /// To Save Updated Role Details
        /// </summary>
        private void fnUpdateRole()
        {
            try
            {
                dbobj.dbManager.Open();
                dbobj.dbManager.CreateParameters(7);
                // Flag 5 updates the role whose id the View command stored in ViewState, using the
                // trimmed text of the update boxes.
                dbobj.dbManager.AddParameters(0, "@flag", 5, "Input", 0);
                // If a grid rebind has run since the View command, RoleId is "" and
                // Convert.ToInt32 throws a FormatException, which lands in the catch with the
                // not-updated alert.
                dbobj.dbManager.AddParameters(1, "@RoleId", Convert.ToInt32(this.ViewState["RoleId"]), "Input", 0);
                dbobj.dbManager.AddParameters(2, "@RoleNm", txtUpdateRole.Text.Trim(), "Input", 0);
                dbobj.dbManager.AddParameters(3, "@RoleDescription", txtUpdateDesc.Text.Trim(), "Input", 0);
                dbobj.dbManager.AddParameters(4, "@ResultId", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbRoleMaster");

                string strMessage = string.Empty;
                string StrScript = string.Empty;

                // Only ResultId "1" counts as updated; any other value gives no alert and no
                // rebind, yet the buttons are reset and the boxes cleared below.
                if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() == "1")
                {
                    if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                    {
                        newRoleid = Convert.ToInt32(dbobj.dbManager.Parameters[5].Value.ToString().Trim());
                    }
                    if (dbobj.dbManager.Parameters[6].Value.ToString().Trim() != "")
                    {
                        stroperation = dbobj.dbManager.Parameters[6].Value.ToString().Trim();
                    }

                    // audit data

                    clsFunction fn = new clsFunction();
                    string tempdate = DateTime.Now.ToString("MM/dd/yy HH:mm");
                    // The audit row uses REC_UPDATE and EA_RECEIVED_ED with the id and text the
                    // procedure returned.
                    fn.Insert_AuditData(Convert.ToInt32(Session["UserId"]), tempdate, (int)(clsFunction.eActionCategory.REC_UPDATE), newRoleid, stroperation, (int)(clsFunction.eActionComment.EA_RECEIVED_ED), "Received");

                    // The stored id is cleared, so a later update click without a new View command
                    // has no role id to send.
                    this.ViewState["RoleId"] = "";
                    dbobj.dbManager.CommitTransaction();
                    pnlUpdateRole.Style.Add("display", "none");
                    pnlNewRole.Style.Add("display", "none");
                    strMessage = "Record Updated Successfully. ";
                    StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);

                    // To Update Grid

                    BindRoleData("", sortOrder);
                }
                btnUpdateCancel.Style.Add("Display", "");
                btnUpdateRole.Style.Add("Display", "");
                txtUpdateRole.Text = string.Empty;
                txtUpdateDesc.Text = string.Empty;
            }
            catch (Exception ex)
            {
                // The values typed stay in the popup, which opens again, and the remembered RoleId
                // stays for the next try.
                string strMessage = "Record Not Updated. ";
                string StrScript = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "UserMessage", StrScript, false);
                mdlPopupUpdateRole.Show();
            }
            finally
            {
                dbobj.dbManager.Dispose();
            }
        }

        /// <summary>
        /// To Edit Selected Row Details 
        /// </summary>
        protected void gdvRoles_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The View link's CommandArgument carries the role id; it is kept as a string in
            // ViewState because the update happens on a later postback, when this page object no
            // longer exists.
            if (e.CommandName.Trim() == "View")
            {
                int RoleId = Convert.ToInt32(e.CommandArgument);
                this.ViewState["RoleId"] = Convert.ToString(RoleId);
                // Fills the update boxes before the popup is shown, so it opens with the role's
                // current name and description.
                GetRoleDetails(RoleId);
                mdlPopupUpdateRole.Show();
            }
        }

        /// <summary>
        /// To Check / Uncheck checkbox in Grid
        /// </summary>
        protected void gdvRoles_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Only data rows whose state is exactly Normal or Alternate are wired, so rows in
            // combined states such as selected or edit get no handler.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate)
                {
                    // The checkbox is looked up in the second cell, and its click calls the client
                    // function ChildClick with the client id of the header ChkAll checkbox.
                    CheckBox chk = (CheckBox)e.Row.Cells[1].FindControl("Chk");
                    CheckBox chkAll = (CheckBox)gdvRoles.HeaderRow.FindControl("ChkAll");
                    chk.Attributes["onclick"] = string.Format("javascript:ChildClick(this,'{0}');", chkAll.ClientID);
                }
            }
        }

        /// <summary>
        /// To Sort the Columns in Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gdvRoles_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Each header click reads sortOrder, so directions alternate: from a stored "desc" the
            // click sorts by the expression ascending, and the next click descending. The list is
            // fetched again from the database before it is sorted.
            BindRoleData(e.SortExpression, sortOrder);
        }

        protected void gdvRoles_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new page index is set before rebinding, and the rebind passes an empty
            // expression, so the rows come back in the procedure's own order, while the stored
            // direction still toggles.
            gdvRoles.PageIndex = e.NewPageIndex;
            BindRoleData("", sortOrder);
        }
        

}
