/*
 * Renders the Index view with the app settings that DefaultAppProvider.Init stored as its model.
 */
using dradaro.QMVC.APPS;

namespace dradaro.QMVC.DefaultApp
{
    public class HomeController : APPController
    {
        public ViewResult Index()
        {
            return View(DefaultAppProvider.AppSettings);
        }
    }
}
