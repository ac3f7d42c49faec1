/*
 * Holds the single router used for every request and offers two ways to set it. APPManager
 * installs a UrlRouter for sites with several apps, and RegisterDefaultRouter installs a
 * DefaultRouter over a single assembly. GetAppUrl removes the application path from the raw URL
 * before routing. DefaultRouter splits the path into controller, action and extra segments as
 * AppProvider.RouteController does, but looks controllers up only in its own assembly.
 */
using System;
using System.Web;
using System.Reflection;
namespace dradaro.QMVC.Router
{
  public static class RouterManager
    {
      internal  static IRouterProvider Router;
      public static void SetRouter(IRouterProvider router)
      {
          Router = router;
      }
      public static string GetAppUrl(HttpContextBase context)
      {
          int vir_index = context.Request.ApplicationPath.Length;
          // Example at application root "/": "/Post/show.action/7?x=1" becomes
          // "Post/show.action/7?x=1". The query string is left for the router to cut.
          return context.Request.RawUrl.Substring(vir_index);
      }
      /// <summary>
      /// 注册路由器
      /// </summary>
      /// <param name="t">Controller所在程序集中的类型</param>
      public static void RegisterDefaultRouter(Type t)
      {
          Assembly asm = t.Assembly;
          DefaultRouter d = new DefaultRouter(asm, "Home", "Index");
          // Replaces any router set before, including one set by APPManager.
          SetRouter(d);
      }
    }

    public class DefaultRouter : IRouterProvider
    {
        RouterControllerCollection controllers = new RouterControllerCollection();
        string DefaultController;
        string DefaultAction;
        public DefaultRouter(Assembly asm,string defaultController, string defaultAction)
        {
            DefaultController = defaultController;
            DefaultAction = defaultAction;
            controllers.LoadAssembly(asm);
        }
        public ControllerBase LoadUrl(HttpContextBase context, string apprawurl)
        {
            string controllerName= DefaultController;
            string actionName = DefaultAction;
            string url;
            // The query string is cut first, so it can't become part of the last segment.
            if (apprawurl.IndexOf('?') != -1)
            {
                url = apprawurl.Substring(0, apprawurl.IndexOf('?'));
            }
            else
                url = apprawurl;
            string[] split_urls = Utils.ClearStrArrayEmpty(url.Split('/'));
            if (split_urls.Length > 0)
                controllerName = split_urls[0];
            else
                controllerName = DefaultController;
            if (split_urls.Length > 1)
            {
                actionName = split_urls[1];
                // Unlike in AppProvider, the suffix matches in any case, so "show.Action" is
                // accepted; a second segment without the suffix leaves the URL unrouted.
                if (!actionName.EndsWith(".action", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                actionName = actionName.Substring(0, actionName.Length - ".action".Length);
            }
            else
                actionName = DefaultAction;
            //截去前两级，作为参数
            string[] data;
            if (split_urls.Length > 2)
            {
                data = new string[split_urls.Length - 2];
                for (int i = 2 ; i < split_urls.Length ; i++)
                {
                    data[i - 2] = split_urls[i];
                }
            }
            else
                data = new string[0];
            Type controller = controllers.GetController(controllerName);
            if (controller != null)
            {
                // Every type in the collection passed the ControllerBase filter, so the cast
                // succeeds.
                ControllerBase controllerInstance = Activator.CreateInstance(controller) as ControllerBase;
                controllerInstance.init(context, controllerName, actionName, data);
                return controllerInstance;
            }
            return null;
        }
    }
    
    
}
