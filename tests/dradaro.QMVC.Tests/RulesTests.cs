/*
 * Unit tests of routing and helper rules that run without a web server. They cover the default
 * router's URL form, how view paths are named, controllers registered by an app provider,
 * InitAllApps failing on a bad assembly setting, and two utilities.
 */
using System;
using System.IO;
using dradaro.QMVC.APPS;
using dradaro.QMVC.APPS.App;
using dradaro.QMVC.Router;
using dradaro.QMVC.TestWebApp.Controllers;
using Xunit;

namespace dradaro.QMVC.Tests
{
    public class RulesTests
    {
        [Fact]
        public void DefaultRouterNeedsDotActionAndPassesTheRestAsUrlData()
        {
            DefaultRouter router = new DefaultRouter(typeof(HomeController).Assembly, "Home", "Index");
            // Without the .action suffix the URL is not routed and null is returned.
            Assert.Null(router.LoadUrl(null, "Home/Index"));
            ControllerBase controller = router.LoadUrl(null, "Home/Show.action/a//b?c=d");
            Assert.Equal("Show", controller.ActionName);
            // Empty segments after the action are dropped, so a//b gives two items, and the ?c=d
            // query is not kept in the last one.
            Assert.Equal(new[] { "a", "b" }, controller.UrlData);
        }

        [Fact]
        public void ViewCallsNameTheirTemplates()
        {
            HomeController controller = new HomeController();
            controller.init(null, "Home", "Index", new string[0]);
            // View paths follow ~/{Theme}Views/{controller}/{view}.cshtml, with Default as the
            // theme and the action as the view when either is left out; ViewTemplate uses the path
            // as given.
            Assert.Equal("~/DefaultViews/Home/Other.cshtml", controller.View("Other").ViewPath);
            Assert.Equal("~/BlueViews/Home/Index.cshtml", controller.ViewTheme("Blue").ViewPath);
            Assert.Equal("~/Other.cshtml", controller.ViewTemplate("~/Other.cshtml").ViewPath);
        }

        [Fact]
        public void ControllerRegisteredOnlyByRegisterAssemblyControllersIsRouted()
        {
            RegisteringProvider app = new RegisteringProvider();
            // The assembly passed here (mscorlib) holds no controllers, so RegisteredController
            // can only be found through Init's RegisterAssemblyControllers call.
            app.InitApp(new AppLoadInfo { appID = "Reg" }, typeof(string).Assembly);
            APPController controller = app.RouteController(null, new[] { "Registered", "Go.action", "x" });
            Assert.IsType<RegisteredController>(controller);
            Assert.Equal("Reg", controller.appID);
            // App views live under ~/APPS/{appID}/ rather than the site root.
            Assert.Equal("~/APPS/Reg/DefaultViews/Registered/Go.cshtml", controller.View().ViewPath);
        }

        [Fact]
        public void InitAllAppsStopsAtAnAssemblyWithoutBinOrFile()
        {
            string root = Path.Combine(Path.GetTempPath(), "qmvc-apps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "APPS/Bad"));
            File.WriteAllText(Path.Combine(root, "APPS/Bad/app.config"),
                "<app name=\"Bad\" version=\"1\" copyright=\"\" appProviderClass=\"Bad\" assembly=\"Bad.dll\" enable=\"true\" />");
            try
            {
                Exception error = Assert.Throws<Exception>(() => APPManager.InitAllApps(root, "Default"));
                Assert.Contains("Xml element “assembly” is wrong", error.Message);
            }
            finally
            {
                // Removes the temp folder even when an assertion fails.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ClearStrArrayEmptyDropsNullAndEmpty()
        {
            Assert.Equal(new[] { "a", "b" }, Utils.ClearStrArrayEmpty(new[] { "", "a", null, "b", "" }));
        }

        [Fact]
        public void DynamicDirectoryIgnoresCaseAndGivesEmptyForMissingNames()
        {
            dynamic bag = new DynamicDirectory();
            bag.Title = "t";
            Assert.Equal("t", bag.TITLE);
            // Missing members read as an empty string, not null.
            Assert.Equal("", bag.Missing);
        }
    }

    public class RegisteringProvider : AppProvider
    {
        public override void Init(AppLoadInfo appinfo)
        {
            // Registers this test assembly's controllers, RegisteredController among them.
            RegisterAssemblyControllers(GetType().Assembly);
        }
    }

    public class RegisteredController : APPController
    {
    }
}
