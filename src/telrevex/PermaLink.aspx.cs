/*
 * Declares the controls of the permalink page. Its Page_Load does nothing, so the page adds no
 * content in code and leaves what it shows to the controls declared in its markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace telrevex
{
    public class PermaLink : LanguageInit_Page
    {
        protected PageHead PageHead1;
        protected PagePart_PagePanelArticle PagePanelArticle1;
        protected PagePart_PagePanelUser PagePanelUser1;
        protected PagePart_PagePanelCategory PagePanelCategory1;
        protected telrevex.WeblogCalendar.telrevexCalendar calendar;
        protected PagePart_PagePanelNewArticle PagePanelNewArticle1;
        protected PagePart_PagePanelNewComment PagePanelNewComment1;
        protected PagePart_PagePanelSearch PagePanelSearch1;
        protected PagePart_PagePanelStats PagePanelStats1;
        protected PagePart_PagePanelLinks PagePanelLinks1;
        protected PageFoot PageFoot1;
        protected HtmlForm frm_PermaLink;

        /// <summary>
        /// The body is empty; Page_Load has no work here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
