/*
 * Gives controllers of a loaded app an app ID. The ID places their view templates under that app's
 * folder, builds the app's URL prefix and is passed on to app Razor pages before they render.
 */
namespace dradaro.QMVC.APPS
{
    /// <summary>
    /// 为APP的Controler类型，继承此类，路由时由AppProvider.RouteController创建并设置appID
    /// </summary>
    public class APPController : ControllerBase
    {
        string _appID;
        public string appID
        {
            get
            {
                return _appID;
            }
            set
            {
                _appID = value;
            }
        }

        /// <summary>
        /// 视图模版
        /// 格式：~/APPS/App文件夹名/主题名Views/控制器名/模版名.cshtml
        /// </summary>
        /// <returns></returns>
        protected override string getTemplateUrl(string themeName, string controllerName, string viewName)
        {
            // Example: appID "Blog", theme "Default", controller "Post" and view "Index" give
            // "~/APPS/Blog/DefaultViews/Post/Index.cshtml". The theme name is joined straight onto
            // "Views" with no slash.
            return "~/APPS/" + appID + "/"+themeName+"Views/" + controllerName + "/" + viewName + ".cshtml";
        }
        public string APPUrlStart
        {
            get
            {
                return Request.ApplicationPath + appID;
            }
        }
        /// <summary>
        /// 重写InitRazor,为APPRazorPage设置APPID。
        /// </summary>
        /// <param name="razorPage"></param>
        public override void InitRazor(MVCRzorPageBase razorPage)
        {
            APPRazorPage app = razorPage as APPRazorPage;
            if (app != null)
            {
                app.APPID = appID;
            }
            base.InitRazor(razorPage);
        }
    }
}
