/*
 * A test app that the site tests copy into APPS/Probe. Its controller renders a model that records
 * which view initialised it, saves that rendering to a file named in the query string, and writes
 * JSON.
 */
using System.IO;
using dradaro.QMVC.APPS;
using dradaro.QMVC.APPS.App;

namespace dradaro.QMVC.ProbeApp
{
    public class ProbeAppProvider : AppProvider
    {
        public override void Init(AppLoadInfo appinfo)
        {
        }
    }

    public class ProbeModel : IMVCModel
    {
        public string InitBy;

        public void Init(MVCRzorPageBase page)
        {
            // Records the virtual path of the page that inits the model; the tests expect the Show
            // view's path here.
            InitBy = page.VirtualPath;
        }
    }

    public class ProbeController : APPController
    {
        public ViewResult Show()
        {
            return View(new ProbeModel());
        }

        public string Save()
        {
            try
            {
                // The target path comes from the query string "to"; an IOException, such as when
                // the file already exists, gives "exists".
                SaveView(View("Show", new ProbeModel()), Request.QueryString["to"]);
                return "saved";
            }
            catch (IOException)
            {
                return "exists";
            }
        }

        public void Json()
        {
            WriteJSON("{\"ok\":true}");
        }
    }
}
