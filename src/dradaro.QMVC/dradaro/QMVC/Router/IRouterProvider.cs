/*
 * Contract for turning a site-relative URL into an initialised controller, or null.
 */
using System.Web;
namespace dradaro.QMVC.Router
{
    /// <summary>
    /// HTTP加载的第一个入口类
    /// </summary>
    public interface IRouterProvider
    {
        ControllerBase LoadUrl(System.Web.HttpContextBase context, string sys_url);
    }

}
