/*
 * Base class for an app's entry point, created by APPManager from the class named in app.config.
 * InitApp stores the folder name as APPID, registers controller types from the provider's own
 * assembly, then calls the subclass's Init, where more assemblies can be added with
 * RegisterAssemblyControllers. On each request UrlRouter passes the path segments after the app
 * prefix to RouteController. RouteController picks the controller, action and extra data, finds
 * the type in either registry and returns an initialised APPController, or null so the request is
 * not handled.
 */
using System;
using dradaro.QMVC.APPS.App;
using System.Web;
using dradaro.QMVC.APPS;
using System.Reflection;
using dradaro.QMVC.Router;
namespace dradaro.QMVC.APPS
{
    /// <summary>
    /// 通过Apps目录中的app.config加载，通过file:指定文件，通过bin:指定dll名称。
    /// 加载Controller时，仅加载dll中的type。
    /// void APPManager.InitAllApps()----->
    ///    AppProvider.InitApp(appinfo)------>
    ///          InitApp(appinfo,GetType().Assembly) ------------>
    ///             app_controllers.LoadAssembly(assembly);
    ///             Init(appinfo);
    /// </summary>
    public abstract class AppProvider
    {
        /// <summary>
        /// app_controller指由app_controller中的同名controller启动的类型
        /// </summary>
        RouterControllerCollection app_controllers = new RouterControllerCollection();
        AppRouterCollection approuters = new AppRouterCollection();
        public abstract void Init(AppLoadInfo appinfo);
        /// <summary>
        /// 路由规则所确定的controller后，controller将由的layout/View模版进行渲染。
        /// 如果没有要注册的controller，将重载此函数
        /// 
        /// 如何选择Controller：
        /// 1. http://localhost/controller == controllerController.Index
        /// 2. http://localhost/controller/xxx.action== controllerController.xxx
        /// 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual APPController RouteController(HttpContextBase context, string[] split_urls)
        {
            string controllerName;
            string actionName;
            string[] urldata;
            // The segment count decides the parts: [] gives Home/Index, ["Post"] gives Post/Index,
            // and ["Post","show.action","7"] gives Post/show with data ["7"].
            switch (split_urls.Length)
            {
                case 0:
                    controllerName = APPManager.DEFAULT_CONTROLLER;
                    actionName = APPManager.DEFAULT_ACTION;
                    urldata = new string[0];
                    break;
                case 1:
                    controllerName = split_urls[0];
                    actionName = APPManager.DEFAULT_ACTION;
                    urldata = new string[0];
                    break;
                default:
                    controllerName = split_urls[0];
                    actionName = split_urls[1];
                    // With two or more segments, the second must end in ".action", compared
                    // case-sensitively, or the URL isn't routed.
                    if (!actionName.EndsWith(".action"))
                        return null;
                    actionName = actionName.Substring(0,
                        actionName.Length - ".action".Length);
                    urldata = new string[split_urls.Length - 2];
                    if (urldata.Length > 0)
                        for (int i = 0; i < urldata.Length; i++)
                            urldata[i] = split_urls[i + 2];
                    break;
            }
            // Types from the provider's assembly win, and types added by
            // RegisterAssemblyControllers are used only when no such type exists. Both lookups
            // turn "Post" into "postcontroller".
            Type controller = app_controllers.GetController(controllerName);
            AppRouter approuter = approuters[controllerName + QMVCCore.Controller_Lastfix];
            if (controller == null && approuter != null)
                controller = approuter.ControllerType;
            if (controller != null)
            {
                // A type that isn't an APPController gives null here, and the method then returns
                // null.
                APPController controllerInstance = Activator.CreateInstance(controller) as APPController;
                if (controllerInstance != null)
                {
                    controllerInstance.init(context, controllerName, actionName, urldata);
                    // Set after init. Template paths, APPUrlStart and the Razor page's APPID all
                    // read this value.
                    controllerInstance.appID = APPID;
                    return controllerInstance;
                }
            }
            return null;
        }

       private string _appID;
        /// <summary>
        /// App文件夹名
        /// </summary>
        public string APPID
        {
            get { return _appID; }
        }

        public virtual void InitApp(AppLoadInfo appinfo)
        {
            InitApp(appinfo, this.GetType().Assembly);
        }
        public virtual void InitApp(AppLoadInfo appinfo, System.Reflection.Assembly assembly)
        {
            // APPID is set before Init, so the subclass can already read it there.
            _appID = appinfo.appID;
            app_controllers.LoadAssembly(assembly);
            Init(appinfo);

        }
        public void RegisterAssemblyControllers(System.Reflection.Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                // Same filter as RouterControllerCollection.LoadAssembly: public, concrete
                // ControllerBase subclasses named ...Controller, keyed by lower-cased type name.
                if (type.IsPublic && type.IsSubclassOf(typeof(ControllerBase))
                   && !type.IsAbstract && type.Name.EndsWith(QMVCCore.Controller_Lastfix))
                {
                    try
                    {
                        approuters.Add(type.Name.ToLower(), type);   
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("在注册controller时，发现重名无法没册：" + type.FullName, ex);
                    }
                }
            }
        }
        void DefaultControllerRoute()
        {
        }
    }
}
