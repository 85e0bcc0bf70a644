<%@ WebHandler Language="C#" Class="SessionCode" %>
// Test helper, copied only into the tests' web root: answers the check code that CheckCode.ashx keeps in the session,
// which the tests read as a person reads the image.
using System.Web;
using System.Web.SessionState;

public class SessionCode : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.Write(context.Session["CheckCode_" + context.Request.QueryString["name"]]);
    }
}
