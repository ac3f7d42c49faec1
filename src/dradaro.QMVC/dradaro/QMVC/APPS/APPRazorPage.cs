/*
 * Base page for an app's views. It carries the app ID so templates can build app-relative URLs,
 * and it passes the ID, model and view bag from a parent page on to child pages.
 */
using Microsoft.CSharp.RuntimeBinder;
using System.Dynamic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.WebPages;
namespace dradaro.QMVC.APPS
{
    public abstract class APPRazorPage : MVCRzorPageBase
    {
        public string APPUrlStart
        {
            get
            {
                return Context.Request.ApplicationPath+ APPID;
            }
        }
        public string APPResourceUrlStart 
        {
            get
            {
                // At application root "/" with APPID "Blog" this gives "/apps/Blog", while
                // APPUrlStart gives "/Blog".
                return Context.Request.ApplicationPath + "apps/" + APPID;
            }
        }
        private string _appid;
       public string APPID
        {
            get
            {
                return _appid;
            }
            set
            {
                _appid = value;
            }
        }
       protected override void ConfigurePage(WebPageBase parentPage)
       {
           APPRazorPage app = parentPage as APPRazorPage;
           if (app != null)
           {
               APPID = app.APPID;
               Model = app.Model;
               ViewBag = app.ViewBag;
           }
           // The base call then copies the context, shares the ViewBag and runs IMVCModel.Init for
           // the parent's model.
           base.ConfigurePage(parentPage);
       }

    }

}
