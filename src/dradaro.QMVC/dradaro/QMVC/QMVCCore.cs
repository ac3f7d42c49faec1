/*
 * Runs one request from URL to output. page_BeginRequest asks the current router for a controller,
 * finds the public parameterless action method by case-insensitive name and invokes it. A
 * ViewResult is rendered as a Razor page, any other result is written as text, and a missing
 * action gives 404. If the router returns null, nothing is done and the request continues.
 * PrintResultToStream compiles the template, sets up the page and runs it together with its
 * _PageStart files.
 */
using System;
using System.Web;
using dradaro.QMVC.Router;
using System.Reflection;
using System.IO;
using System.Web.Compilation;
using System.Web.WebPages;
using System.Web.UI;
namespace dradaro.QMVC
{
    public class QMVCCore
    {
        public const string Controller_Lastfix = "Controller";
        public static void page_BeginRequest(HttpContextBase context)
        {
            string rawUrl = RouterManager.GetAppUrl(context);
            ControllerBase controller = RouterManager.Router.LoadUrl(context, rawUrl);
            if (controller != null)
            {
                MethodInfo method = controller.GetType().GetMethod(controller.ActionName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                // IsSpecialName excludes property accessors. The declaring-type check keeps
                // methods of object and of ControllerBase itself, such as View or WriteJSON, from
                // being called by URL.
                if (method != null && !method.IsSpecialName && method.DeclaringType.IsSubclassOf(typeof(ControllerBase)))
                {          
                    object result = method.Invoke(controller, new object[0]);
                    if (result is ViewResult)
                    {
                        PrintResult(result as ViewResult, controller);
                    }
                    else if (result != null)
                    {
                        context.Response.Write(result.ToString());
                    }
                    // Ends the response, so no other handler writes after the action.
                    context.Response.End();
                }
                else
                {
                    controller.Response.StatusCode = 404;
                    controller.Response.End();
                }
            }
        }

        private static void PrintResult(ViewResult viewResult, ControllerBase controller)
        {
            PrintResultToStream(viewResult, controller, controller.Response.Output);
        }
        public static void PrintResultToStream(ViewResult viewResult, ControllerBase controller, TextWriter writer)
        {
            string virtualPath = viewResult.ViewPath;
            // Compiles the .cshtml at the virtual path into a page type.
            Type type = BuildManager.GetCompiledType(virtualPath);
            var instance = Activator.CreateInstance(type);
            if (instance == null)
            {
                controller.Response.Write("instanse is null");
            }
            else
            {
                MVCRzorPageBase pageInstance;
                try
                {
                    pageInstance = (MVCRzorPageBase)instance;
                }
                catch
                {
                    throw new Exception(instance.GetType().FullName + ":" + instance.GetType().BaseType.FullName + ",page:" + virtualPath + " convert error.");
                }
                pageInstance.VirtualPath = virtualPath;
                HttpContextBase ctx = controller.Context;
                pageInstance.Context = ctx;
                pageInstance.Model = viewResult.Model;
                // Order matters: Context and Model are set before InitRazor and IMVCModel.Init, so
                // both can read them.
                controller.InitRazor(pageInstance);
                if (viewResult.Model is IMVCModel)
                {
                    var model = (IMVCModel)viewResult.Model;
                    model.Init(pageInstance);
                }
                // Finds the _PageStart.cshtml files that apply to this page, so they run around
                // it.
                var startpage = StartPage.GetStartPage(pageInstance, "_PageStart", new string[] { "cshtml" });
                pageInstance.ExecutePageHierarchy(new WebPageContext(ctx, startpage, viewResult.Model),  writer, startpage);
            }
        }
    }

}
