/*
 * Loads every app found under the site's APPS folder at startup and connects each one to the URL
 * router. For each subfolder it reads app.config through AppLoadInfo, loads the assembly named
 * there and creates the AppProvider class it names. It then initialises that provider and adds a
 * routing rule keyed by the folder name. The single UrlRouter is registered with RouterManager
 * first and filled afterwards, so request routing sees every rule added later.
 */
using System;
using System.IO;
using dradaro.QMVC.APPS.App;
using System.Reflection;
using dradaro.QMVC.APPS.Router;
namespace dradaro.QMVC.APPS
{
    /// <summary>
    /// 该类通过http应用的url进行相应的package加载
    /// </summary>
    public static class APPManager
    {
        public const string DEFAULT_CONTROLLER = "Home";
        public const string DEFAULT_ACTION = "Index";
        static bool inited = false;
        public static string DefaultAPP = "Default";//当URL地址没有时返回的APP名称
        /// <summary>
        /// ASPNET_ROOT，如C:/xxx/club
        /// </summary>
        public static string dradaroRootPath;

        /// <summary>
        /// root_path/APPS目录下每个目录为一个APP，
        ///     读取该目录下的app.config配置文件，
        ///     按assembly（bin:或file:）加载AppProvider并注册到路由
        /// </summary>
        public static void InitAllApps(string root_path,string DefaultAPP)
        {
            APPManager.DefaultAPP = DefaultAPP;
            // Must be set before LoadConfig below, which builds each app.config path from it.
            dradaroRootPath = root_path;
            // A second call throws, so the apps and their rules are not loaded twice.
            if (inited)
                throw new Exception("APPManager is inited.");
            inited = true;
            UrlRouter uRouter = new UrlRouter();
            dradaro.QMVC.Router.RouterManager.SetRouter(uRouter);
            foreach (string dir in Directory.GetDirectories(Path.Combine(root_path, "APPS")))
            {
                AppLoadInfo cfg = new AppLoadInfo();
                cfg.LoadConfig(Path.GetFileName(dir));
                if (cfg.Enable)
                {
                    Assembly assembly;
                    if (cfg.Assembly.StartsWith("bin:"))
                    {
                        // "bin:" loads by assembly name through the normal probing path. "file:"
                        // loads a file from the app's own Bin subfolder, so "file:Blog.dll" in
                        // folder Blog reads APPS/Blog/Bin/Blog.dll.
                        assembly = Assembly.Load(cfg.Assembly.Substring("bin:".Length));
                    }
                    else if (cfg.Assembly.StartsWith("file:"))
                    {
                        assembly = Assembly.LoadFrom(Path.Combine(dir, "Bin", cfg.Assembly.Substring("file:".Length)));
                    }
                    else
                    {
                        throw new Exception("the App config.xml Error,Xml element “assembly” is wrong.App name:" + cfg.Name + ",asembly=" + cfg.Assembly);
                    }
                    Type type = assembly.GetType(cfg.AppProviderClass);
                    AppProvider app = Activator.CreateInstance(type) as AppProvider;
                    if (app != null)
                    {
                        app.InitApp(cfg);
                        // The trailing slash keeps the rule "blog/" from matching a URL such as
                        // "blogs/x".
                        uRouter.rules.Add(new RouterItemInfo(cfg.appID + "/", app));
                    }
                    else
                    {
                        throw new Exception("未能将类对象" + type.FullName + "转换为" + typeof(AppProvider).FullName);
                    }
                }
            }

        }

    }
}
