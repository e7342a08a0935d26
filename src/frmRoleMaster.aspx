<%@ Page Language="C#" AutoEventWireup="true" Inherits="MasterForms_frmRoleMaster" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Role Master</title>
    <style type="text/css">
        .popup { position: fixed; top: 20%; left: 30%; width: 40%; }
        .box { padding: 10px; background: #fff; border: 1px solid #888; }
    </style>
    <script type="text/javascript">
        // The row boxes and the header box (ChkAll) of the grid that holds the header box.
        function RoleBoxes(headerId) {
            return document.getElementById(headerId).closest('table').querySelectorAll('input[type=checkbox]');
        }
        // Ticks or clears every row box with the header box.
        function SelectAll(header) {
            var boxes = RoleBoxes(header.id);
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = header.checked;
        }
        // Ticks the header box when every row box is ticked, and clears it otherwise.
        function ChildClick(row, headerId) {
            var boxes = RoleBoxes(headerId), all = true;
            for (var i = 0; i < boxes.length; i++) if (boxes[i].id != headerId && !boxes[i].checked) all = false;
            document.getElementById(headerId).checked = all;
        }
    </script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:UpdatePanel ID="upRoleMaster" runat="server">
        <ContentTemplate>
            <h2><asp:Label ID="lblRoleList" runat="server" Text="Roles" /></h2>
            <asp:Label ID="lblMsg" runat="server" Text="No roles found." Visible="false" />
            <asp:GridView ID="gdvRoles" runat="server" AutoGenerateColumns="False" DataKeyNames="RoleId"
                AllowSorting="True" AllowPaging="True" PageSize="10"
                OnRowCommand="gdvRoles_RowCommand" OnRowCreated="gdvRoles_RowCreated"
                OnSorting="gdvRoles_Sorting" OnPageIndexChanging="gdvRoles_PageIndexChanging">
                <Columns>
                    <asp:TemplateField HeaderText="Role Name" SortExpression="RoleNm">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkbtnRoleName" runat="server" Text='<%# Eval("RoleNm") %>'
                                CommandName="View" CommandArgument='<%# Eval("RoleId") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:CheckBox ID="ChkAll" runat="server" onclick="SelectAll(event.target)" /></HeaderTemplate>
                        <ItemTemplate><asp:CheckBox ID="Chk" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="RoleDescription" HeaderText="Description" SortExpression="RoleDescription" />
                </Columns>
            </asp:GridView>
            <p>
                <asp:Button ID="btnAddRole" runat="server" Text="Add Role" />
                <asp:Button ID="btnDeleteRole" runat="server" Text="Delete" OnClick="btnDeleteRole_Click" />
                <asp:Button ID="btnShowPopup" runat="server" style="display:none" />
            </p>

            <asp:Panel ID="pnlNewRole" runat="server" CssClass="popup" style="display:none">
                <asp:UpdatePanel ID="upRoleInfo" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="pnlRole" runat="server" CssClass="box">
                            <h3><asp:Label ID="lblEnterRole" runat="server" Text="Add Role" /></h3>
                            <asp:Label ID="lblEnterRoleName" runat="server" Text="Role Name" /><asp:Label ID="lblcrole" runat="server" Text="*" />
                            <asp:TextBox ID="txtRole" runat="server" MaxLength="50" /><br />
                            <asp:Label ID="lblEnterDescription" runat="server" Text="Description" />
                            <asp:TextBox ID="txtDescription" runat="server" MaxLength="150" /><br />
                            <asp:Button ID="btnSaveRole" runat="server" Text="Save" OnClick="btnSaveRole_Click" />
                            <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="mdlPopupNewRole" runat="server" TargetControlID="btnAddRole"
                PopupControlID="pnlNewRole" CancelControlID="btnCancel" />
            <ajaxToolkit:RoundedCornersExtender ID="RoundedCornersExtender1" runat="server" TargetControlID="pnlRole" />

            <asp:Panel ID="pnlUpdateRole" runat="server" CssClass="popup" style="display:none">
                <asp:UpdatePanel ID="upUpdateRole" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="pnlURole" runat="server" CssClass="box">
                            <h3><asp:Label ID="lblUpdateRole" runat="server" Text="Update Role" /></h3>
                            <asp:Label ID="lblUpdateRoleName" runat="server" Text="Role Name" /><asp:Label ID="lblcurole" runat="server" Text="*" />
                            <asp:TextBox ID="txtUpdateRole" runat="server" MaxLength="50" /><br />
                            <asp:Label ID="lblUpdateDesc" runat="server" Text="Description" />
                            <asp:TextBox ID="txtUpdateDesc" runat="server" MaxLength="150" /><br />
                            <asp:Button ID="btnUpdateRole" runat="server" Text="Update" OnClick="btnUpdateRole_Click" />
                            <asp:Button ID="btnUpdateCancel" runat="server" Text="Cancel" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
            <ajaxToolkit:ModalPopupExtender ID="mdlPopupUpdateRole" runat="server" TargetControlID="btnShowPopup"
                PopupControlID="pnlUpdateRole" CancelControlID="btnUpdateCancel" />
            <ajaxToolkit:RoundedCornersExtender ID="RoundedCornersExtender2" runat="server" TargetControlID="pnlURole" />
        </ContentTemplate>
    </asp:UpdatePanel>
</form>
</body>
</html>
