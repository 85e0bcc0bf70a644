/*
 * Search box that sends the keyword to a list page chosen by the selected search type. Page_Load
 * labels the button and the four type options from the language strings and attaches a client
 * check. search_Click rejects keywords shorter than three characters through the error page;
 * otherwise it redirects to the matching list page with the keyword URL-encoded in q.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Caching;
using System.Data.OleDb;
using Prirolor.DataHandle.OleDb;

namespace telrevex
{
    public partial class PagePart_PagePanelSearch : LanguageInit_UserControl
    {
        protected TextBox q;
        protected DropDownList searchType;
        protected Button search;
        protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                search.Text = lan.T_search;
                // The dropdown is expected to have at least four items from the markup, in the
                // order articles, comments, guestbook, trackbacks.
                searchType.Items[0].Text = lan.T_articles;
                searchType.Items[1].Text = lan.T_comments;
                searchType.Items[2].Text = lan.T_guestbook;
                searchType.Items[3].Text = lan.T_trackbacks;

                // A false result from the client doSearch function cancels the postback.
                search.Attributes.Add("onClick", "return doSearch()");
            }
        }
        protected void search_Click(object sender, EventArgs e)
        {
            // The length is taken after trimming; Redirect here ends the response, so the switch
            // below is not reached.
            if (q.Text.Trim().Length < 3)
            {
                Session["ErrMessage"] = "<li>Keyword length must greater than 3 chars.</li>";
                Session["ErrCategory"] = lan.T_search;
                Response.Redirect("BlogEdit.aspx?act=ErrMsg");
            }

            // Articles, comments and guestbook share Default.aspx with different act values;
            // trackbacks use their own page. An unmatched value causes no redirect, so the page
            // simply renders again.
            switch (searchType.SelectedValue)
            {
                case "articles":
                    Response.Redirect("Default.aspx?q=" + Server.UrlEncode(q.Text));
                    break;
                case "comments":
                    Response.Redirect("Default.aspx?act=Comment&q=" + Server.UrlEncode(q.Text));
                    break;
                case "guestbook":
                    Response.Redirect("Default.aspx?act=Gb&q=" + Server.UrlEncode(q.Text));
                    break;
                case "trackbacks":
                    Response.Redirect("Trackback.aspx?act=List&q=" + Server.UrlEncode(q.Text));
                    break;
            }
        }
    }
}
