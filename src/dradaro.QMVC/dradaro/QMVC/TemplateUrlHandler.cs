/*
 * Callback that turns theme, controller and view names into a template path.
 */
using System.Web;
namespace dradaro.QMVC
{
    public delegate string TemplateUrlHandler(string themeName,string controllerName,string viewName);

}
