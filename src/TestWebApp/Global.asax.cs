/*
 * Sets up the test web app. Each application instance registers EeasyMVC with HomeController/Index
 * as its default. At startup the Router setting in Web.config picks a router and an EeasyMVC route
 * is added. Every request then goes to QMVCCore.
 */
using System;
using System.Configuration;
using System.Web;
using dradaro.QMVC.APPS;
using dradaro.QMVC.Router;
using dradaro.QMVC.TestWebApp.Controllers;
using dradaro.QMVC.TestWebApp.lib;
using valnovel.EeasyMVC;

namespace dradaro.QMVC.TestWebApp
{
    public class Global : HttpApplication
    {
        public override void Init()
        {
            base.Init();
            // Init runs once for each HttpApplication instance, so each instance registers
            // EeasyMVC for itself; the site tests send concurrent requests to check routing on all
            // of them.
            MVCCore.RegisterMVC(this, "HomeController", "Index");
        }

        /// <summary>
        /// Web.config 的 appSettings “Router” 选择路由器：Default、MyRouter 或 APPS
        /// </summary>
        protected void Application_Start(object sender, EventArgs e)
        {
            switch (ConfigurationManager.AppSettings["Router"])
            {
                case "MyRouter":
                    RouterManager.SetRouter(new MyRouter());
                    break;
                case "APPS":
                    // Loads the apps under APPS in the site root; the AppsSite tests show the
                    // empty URL being served by the Default app.
                    APPManager.InitAllApps(HttpRuntime.AppDomainAppPath, "Default");
                    break;
                default:
                    RouterManager.RegisterDefaultRouter(typeof(HomeController));
                    break;
            }
            // This route is added whichever router was chosen; under the Default router the tests
            // reach /HomeController/Index through it.
            MVCCore.AddRoute("default", "^/{controller}/{action}$");
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            QMVCCore.page_BeginRequest(new HttpContextWrapper(Context));
        }
    }
}
