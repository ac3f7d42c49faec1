/*
 * Routes a site-relative URL to an app by its leading path prefix. It strips that prefix and hands
 * the remaining path segments to the app's provider, which creates the controller.
 */
using System;
using dradaro.QMVC.Router;
using System.Web;
namespace dradaro.QMVC.APPS.Router
{
    /// <summary>
    /// 根据http的URL来决定路由所在的位置，所使用的功能模块
    /// 如传入的URL为此次请求的项目根目录相对位置
    /// </summary>
    public class UrlRouter : IRouterProvider
    {
        /// <summary>
        /// RouterItemCollection.GetController(string url
        /// </summary>
        public RouterItemCollection rules = new RouterItemCollection();
        public ControllerBase LoadUrl(HttpContextBase context, string sys_url)
        {
            if (string.IsNullOrEmpty(sys_url))
                sys_url = APPManager.DefaultAPP + "/";
            if (sys_url.IndexOf('?') != -1)
            {
                sys_url = sys_url.Substring(0,sys_url.IndexOf('?'));
            }
            RouterItemInfo app = rules.GetController(sys_url);
            if (app != null)
            {
                // Cut from the original URL, so controller and action names keep their case.
                // Example: "Blog/Post/show.action/7" with rule "blog/" gives
                // ["Post","show.action","7"].
                string realUrl = sys_url.Substring(app.LowerUrlStart.Length);
                if (realUrl.EndsWith("/"))
                    realUrl = realUrl.Substring(0, realUrl.Length - 1);
                string[] split_urls=  Utils.ClearStrArrayEmpty(realUrl.Split('/'));
                return app.App.RouteController(context, split_urls);
            }
            return null;
        }
    }
}
