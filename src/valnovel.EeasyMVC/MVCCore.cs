/*
 * Routes incoming ASP.NET requests to controller actions. RegisterMVC stores default names, hooks
 * the application's BeginRequest event and fills a static controller table, while AddRoute and
 * RemoveRoute edit a static route list. On each request, app_BeginRequest tries the routes in
 * insertion order and turns a match into controller and action names. It then creates the
 * controller, invokes the action by reflection, writes the result and ends the response. With no
 * routes registered, every request passes through untouched.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using dradaro.QMVC;

namespace valnovel.EeasyMVC
{
    public class MVCCore
    {
        /// <summary>
        /// Maps a route name to its pattern; adding the same name twice makes routes[i] return both
        /// patterns joined by a comma.
        /// </summary>
        private static NameValueCollection routes = new NameValueCollection();
        /// <summary>
        /// Keyed by the lower-cased simple class name, so same-named controllers in different
        /// namespaces clash.
        /// </summary>
        private static Dictionary<string, Type> controllers = new Dictionary<string, Type>();
        private static string DefaultController;
        private static string DefaultAction;

        /// <summary>
        /// 在应用程序集中找到所有继承了ControllerBase的public类加入到Controller池中
        /// </summary>
        /// <param name="app"></param>
        /// <param name="default_controller"></param>
        /// <param name="default_action"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RegisterMVC(HttpApplication app, string default_controller, string default_action)
        {
            DefaultController = default_controller;
            DefaultAction = default_action;

            // 在映射的时候采用路由表方法
            app.BeginRequest += new EventHandler(app_BeginRequest);
            // The handler is attached on every call, but the assembly scan runs only while the
            // table is empty.
            if (controllers.Count > 0) return;

            // Scans the assembly that declares the application object's base type.
            foreach (Type t in app.GetType().BaseType.Assembly.GetTypes())
            {
                if (t.IsPublic && t.IsSubclassOf(typeof(ControllerBase)))
                {
                    if (!t.IsAbstract)
                    {
                        try
                        {
                            // Dictionary.Add throws on a duplicate key, which is rewrapped below
                            // with the type's full name.
                            controllers.Add(t.Name.ToLower(), t);
                        }
                        catch (Exception err)
                        {
                            throw new Exception("在注册controller时，发现重名无法没册：" + t.FullName, err);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 增加一条路由
        /// </summary>
        /// <param name="name"></param>
        /// <param name="expression"></param>
        public static void AddRoute(string name, string expression)
        {
            routes.Add(name, expression);
        }

        /// <summary>
        /// 移除一条路由
        /// </summary>
        /// <param name="name"></param>
        public static void RemoveRoute(string name)
        {
            routes.Remove(name);
        }

        private static void app_BeginRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpContext context = app.Context;
            string rawURL = context.Request.RawUrl;
            Regex rxRoute;
            for (int i = 0; i < routes.Count; ++i)
            {
                string routeExpression = routes[i];
                // Placeholders become named groups of word characters, so route
                // /{controller}/{action} matched against /Home/Index?id=1 gives controller Home
                // and action Index.
                routeExpression = routeExpression.Replace("{controller}", @"(?<controller>\w+)");
                routeExpression = routeExpression.Replace("{action}", @"(?<action>\w+)");

                rxRoute = new Regex(routeExpression);
                MatchCollection matches = rxRoute.Matches(rawURL);
                if (matches.Count > 0)
                {
                    // Only the first match is used; a group that is absent or not captured falls
                    // back to the registered default.
                    string controllerName = DefaultController;
                    string actionName = DefaultAction;
                    if (matches[0].Groups["controller"].Success) controllerName = matches[0].Groups["controller"].Value;
                    if (matches[0].Groups["action"].Success) actionName = matches[0].Groups["action"].Value;

                    // 查找 Controller
                    Type oControllerType;
                    // Lower-casing makes the controller lookup case-insensitive; an unknown name
                    // leaves oControllerType null, and the next route is tried.
                    controllers.TryGetValue((controllerName ?? string.Empty).ToLower(), out oControllerType);
                    if (oControllerType != null)
                    {
                        ControllerBase controller = Activator.CreateInstance(oControllerType) as ControllerBase;
                        controller.init(new HttpContextWrapper(context), controllerName, actionName, new string[0]);
                        // The action lookup is case-sensitive and accepts only public,
                        // parameterless instance methods.
                        MethodInfo oControllerMethod = oControllerType.GetMethod(actionName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                        // Property accessors and methods declared on ControllerBase itself are
                        // rejected, and the next route is then tried.
                        if (oControllerMethod == null || oControllerMethod.IsSpecialName || !oControllerMethod.DeclaringType.IsSubclassOf(typeof(ControllerBase))) continue;
                        object result = oControllerMethod.Invoke(controller, new object[] { });

                        if (result is dradaro.QMVC.ViewResult)
                        {
                            // 直接显示
                            PrintResult(result as dradaro.QMVC.ViewResult, controller);
                        }
                        else
                        {
                            // 直接打印内容
                            if (result != null)
                            {
                                context.Response.Write(result.ToString());
                            }
                        }
                        // Ending here stops later routes and the rest of the pipeline; a null
                        // result gives an empty body.
                        context.Response.End();
                    }
                }
            }
        }

        private static void PrintResult(dradaro.QMVC.ViewResult viewResult, ControllerBase controller)
        {
            // Writes a text line with the theme and view names through the controller's own
            // Response.
            controller.Response.Write("ViewResult页面好了，ThemeName=" + viewResult.ThemeName + ",ViewName=" + viewResult.ViewName);
        }
    }
}
