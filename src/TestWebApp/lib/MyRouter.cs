/*
 * Acts as both router and controller, returning itself from LoadUrl so that its Index action
 * echoes the requested URL.
 */
using dradaro.QMVC;
using dradaro.QMVC.Router;
using System.Web;

namespace dradaro.QMVC.TestWebApp.lib
{
    public class MyRouter : ControllerBase ,IRouterProvider
    {
        public ControllerBase LoadUrl(HttpContextBase context, string sys_url)
        {
            base.init(context, "MyRouterDemo", "index", new string[] { sys_url });
            return this;
        }

        public void Index()
        {
            // HTML-encoding stops characters in the raw URL from being read as markup in the
            // response.
            Response.Write("This page is Myrouter runing,url is :"+HttpUtility.HtmlEncode(Request.RawUrl));
        }
    }
}
