<%@ Page Language="C#" %>
<%-- Stand-in for the program's sign-in page, which is not part of this code: it checks nothing. It puts the
     user id and role typed here into Session["UserId"] and Session["UserRole"] and opens the role page.
     The build copies it to src/frmLogin.aspx. --%>
<script runat="server">
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        Session["UserId"] = txtUserId.Text.Trim();
        Session["UserRole"] = txtUserRole.Text.Trim();
        Response.Redirect("~/frmRoleMaster.aspx");
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Sign in</title></head>
<body>
<form id="form1" runat="server">
    User id <asp:TextBox ID="txtUserId" runat="server" Text="1" />
    Role <asp:TextBox ID="txtUserRole" runat="server" Text="Administrator" />
    <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" />
</form>
</body>
</html>
