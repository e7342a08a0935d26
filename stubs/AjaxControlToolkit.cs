// Stand-in for AjaxControlToolkit, which no package registry here serves: only the two extenders that
// frmRoleMaster.aspx uses, with the members that it sets and calls, done with a few lines of script.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Shows the panel PopupControlID when TargetControlID is clicked, without a postback, and hides it
    /// when CancelControlID is clicked. Show() makes the panel show when the response arrives.
    /// </summary>
    public class ModalPopupExtender : Control
    {
        private bool shown;

        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }

        public void Show()
        {
            shown = true;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            // Registered on the page, so that it runs after a full and after every partial postback,
            // and wires the buttons again when an UpdatePanel has replaced them.
            string script = string.Format(
                "(function () {{ var popup = document.getElementById('{0}');" +
                " document.getElementById('{1}').onclick = function () {{ popup.style.display = ''; return false; }};" +
                " document.getElementById('{2}').onclick = function () {{ popup.style.display = 'none'; return false; }};" +
                " if ({3}) {{ popup.style.display = ''; }} }})();",
                ClientIdOf(PopupControlID), ClientIdOf(TargetControlID), ClientIdOf(CancelControlID), shown ? "true" : "false");
            ScriptManager.RegisterStartupScript(Page, typeof(ModalPopupExtender), ClientID, script, true);
        }

        private string ClientIdOf(string id)
        {
            return NamingContainer.FindControl(id).ClientID;
        }
    }

    /// <summary>
    /// Rounds the corners of the panel TargetControlID.
    /// </summary>
    public class RoundedCornersExtender : Control
    {
        public string TargetControlID { get; set; }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            ((WebControl)NamingContainer.FindControl(TargetControlID)).Style["border-radius"] = "8px";
        }
    }
}
