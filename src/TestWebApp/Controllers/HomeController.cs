/*
 * Handles the index action: it fills a model with a greeting and passes it to View for rendering.
 */
using dradaro.QMVC;
using dradaro.QMVC.TestWebApp.Models;

namespace dradaro.QMVC.TestWebApp.Controllers
{
    public class HomeController:ControllerBase
    {
        public ViewResult Index() {
            var data = new HomeIndexModel();
            data.PrintMSG = "Hello World!";
            return View(data);
        }
    }

}
