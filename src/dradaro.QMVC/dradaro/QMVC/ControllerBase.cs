/*
 * Base for all controllers. A router creates the instance and calls init with the request context,
 * controller name, action name and extra URL segments; QMVCCore then invokes the action method.
 * Actions return ViewResult objects built by the View helpers, which carry the view name, theme,
 * model and a callback that turns these into a template path. Subclasses change the path scheme by
 * overriding getTemplateUrl. InitRazor runs just before a page renders, so subclasses can fill in
 * page fields.
 */
using System;
using System.Web;
using System.IO;
namespace dradaro.QMVC
{
    public abstract class ControllerBase
    {
        private string _controllerName;
        private string _actionName;
        private string[] _urlparams;
        public HttpContextBase Context { get; set; }
        /// <summary>
        /// Must run before any other member is used, because Response, Request, Server, Session and
        /// the name properties all read what it stores.
        /// </summary>
        public void init( HttpContextBase context, string controllerName, string actionName,string[] _urlparams)
        {
            Context = context;
            _controllerName = controllerName;
            this._urlparams = _urlparams;
            _actionName = actionName;
        }
        public HttpResponseBase Response { get { return Context.Response; } }
        public HttpRequestBase Request { get { return Context.Request; } }
        public HttpServerUtilityBase Server { get { return Context.Server; } }

        /// <summary>
        /// URL中控制器名和Action之后的参数
        /// </summary>
        public string[] UrlData { get { return _urlparams; } }

        public string ControllerName { get { return _controllerName; } }
        public string ActionName { get { return _actionName; } }
        public HttpSessionStateBase Session { get { return Context.Session; } }
        /// <summary>
        /// 视图模版的返回
        /// </summary>
        protected virtual string getTemplateUrl(string themeName,string controllerName,string viewName)
        {
            // Example: theme "Default", controller "Post" and view "Index" give
            // "~/DefaultViews/Post/Index.cshtml". The controller name is the URL segment as typed,
            // so "post" in the URL gives ".../post/Index.cshtml".
            return "~/"+themeName + "Views/" + controllerName + "/" + viewName + ".cshtml";
        }
        /// <summary>
        /// ActionName=Action Name;
        /// ThemeName=Default;
        /// controllerName=控制器名;
        /// </summary>
        /// <returns></returns>
        public ViewResult View()
        {
            // Because the method itself is passed as the callback, an override in a subclass such
            // as APPController decides the path when ViewPath is read.
            ViewResult r = new ViewResult(ActionName, "Default", ControllerName,getTemplateUrl);
            return r;
        }
        /// <summary>
        /// 通过重载初始化MVCRzorPage,如果app有额外添加属性可通过继承此接口添加
        /// </summary>
        /// <param name="razorPage"></param>
        public virtual void InitRazor(MVCRzorPageBase razorPage)
        {
          
        }

        /// <summary>
        /// 保存当前View到文件
        /// </summary>
        /// <param name="result"></param>
        /// <param name="saveto"></param>
        public void SaveView(ViewResult result, string saveto)
        {
            // Refuses to overwrite an existing file. The view is rendered the same way as a normal
            // response, but into the file, using the response's encoding.
            if (File.Exists(saveto))
                throw new IOException(string.Format("File “{0}” was exists!", saveto));
            using (StreamWriter writer = new StreamWriter(saveto, false, this.Context.Response.ContentEncoding))
            {
                QMVCCore.PrintResultToStream(result, this, writer);
            }
        }
        /// <summary>
        /// 直接指定模版路径
        /// </summary>
        /// <param name="templateUrl"></param>
        /// <returns></returns>
        public ViewResult ViewTemplate(string templateUrl)
        {
            // The callback ignores the theme, controller and view name and always returns the
            // given path.
            ViewResult r = new ViewResult(ActionName, "Default", ControllerName, (themeName, controllerName, viewName) => templateUrl);
            return r;
        }

        /// <summary>
        /// ActionName=Action Name;
        /// ThemeName=Default;
        /// controllerName=控制器名;
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public ViewResult View(object Model)
        {
            ViewResult r = new ViewResult(ActionName, "Default", ControllerName,getTemplateUrl);
            r.Model = Model;
            return r;
        }
        /// <summary>
        /// 指定视图名称
        /// ThemeName=Default;
        /// controllerName=控制器名;
        /// </summary>
        /// <param name="ViewName">视图模版名称</param>
        /// <returns></returns>
        public ViewResult View(string ViewName)
        {
            ViewResult r = new ViewResult(ViewName, "Default", ControllerName,getTemplateUrl);
            return r;
        }

        /// <summary>
        /// 指定视图名称
        /// ThemeName=Default;
        /// controllerName=控制器名;
        /// </summary>
        /// <param name="ViewName">视图模版名称</param>
        /// <param name="Model"></param>
        /// <returns></returns>
        public ViewResult View(string ViewName, object Model)
        {
            ViewResult r = new ViewResult(ViewName, "Default", ControllerName,getTemplateUrl);
            r.Model = Model;
            return r;
        }
        /// <summary>
        /// 指定主题名称，控制器名，ActionName=Action Name;
        /// </summary>
        /// <param name="themeName"></param>
        /// <returns></returns>
        public ViewResult ViewTheme(string themeName)
        {
            // Only the theme changes; the view name is still the action name.
            ViewResult r = new ViewResult(ActionName, themeName, ControllerName,getTemplateUrl);
            return r;
        }

        public void WriteJSON(string json)
        {
           Response.ContentType = "application/json";
           Response.Write(json);
           // Response.End stops the request here, so nothing after WriteJSON in the action runs.
           Response.End();
        }
    }
}
