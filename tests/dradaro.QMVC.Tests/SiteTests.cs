/*
 * End-to-end tests that send HTTP requests to the test site under each Router setting. Each class
 * takes a Site subclass as an xunit class fixture, so one server per class is started, shared by
 * its tests and stopped after them. The Default tests cover QMVC's .action routing and the
 * EeasyMVC routes. The MyRouter tests cover its catch-all page. The APPS tests cover the Default
 * and Probe apps, disabled and unknown apps, and rendering, saving and JSON.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace dradaro.QMVC.Tests
{
    public class DefaultSiteTests : IClassFixture<DefaultSite>
    {
        readonly Site site;

        public DefaultSiteTests(DefaultSite site)
        {
            this.site = site;
        }

        [Fact]
        public void HomeIndexRendersItsView()
        {
            // The empty URL and /Home fall back to the Index action; segments after .action are
            // URL data and do not change the page.
            foreach (string url in new[] { "/", "/Home", "/Home/Index.action", "/Home/Index.action/a/b" })
                Assert.Contains("<h1>Hello World!</h1>", site.Body(url));
        }

        [Fact]
        public void MissingActionIsAnEmpty404AndAnActionWithoutDotActionIsNotRouted()
        {
            // Object methods such as ToString and controller members such as View are not actions,
            // so they give an empty 404.
            foreach (string url in new[] { "/Home/Nope.action", "/Home/ToString.action", "/Home/View.action" })
                Assert.Equal("", site.Body(url, HttpStatusCode.NotFound));
            // Without .action QMVC does not route the URL, and the 404 body names the requested
            // path.
            Assert.Contains("/Home/Index", site.Body("/Home/Index", HttpStatusCode.NotFound));
        }

        [Fact]
        public async Task EeasyMVCRoutesControllerAndActionOnEveryApplicationInstance()
        {
            const string page = "ViewResult页面好了，ThemeName=Default,ViewName=Index";
            Assert.Equal(page, site.Body("/HomeController/Index"));
            // Twenty requests run at once so that several HttpApplication instances, each with its
            // own Init registration, are hit; twenty more then follow one after another.
            string[] atOnce = await Task.WhenAll(Enumerable.Range(0, 20).Select(i => Task.Run(() => site.Body("/HomeController/Index"))));
            Assert.All(atOnce, body => Assert.Equal(page, body));
            for (int i = 0; i < 20; i++)
                Assert.Equal(page, site.Body("/HomeController/Index"));
            // The same route also reaches MyRouter by name, even though the Router setting is
            // Default.
            Assert.Equal("This page is Myrouter runing,url is :/MyRouter/Index", site.Body("/MyRouter/Index"));
        }

        [Fact]
        public void EeasyMVCWritesNothingForAnUnknownControllerOrAction()
        {
            // The absence of any ViewResult text shows that EeasyMVC rendered nothing for these
            // URLs.
            Assert.DoesNotContain("ViewResult", site.Body("/Nobody/Index", HttpStatusCode.NotFound));
            foreach (string url in new[] { "/HomeController/Nope", "/HomeController/ToString", "/HomeController/Equals" })
                Assert.DoesNotContain("ViewResult", site.Body(url, HttpStatusCode.NotFound));
        }
    }

    public class MyRouterSiteTests : IClassFixture<MyRouterSite>
    {
        readonly Site site;

        public MyRouterSiteTests(MyRouterSite site)
        {
            this.site = site;
        }

        [Fact]
        public void MyRouterAnswersEveryUrlWithItsEncodedRawUrl()
        {
            Assert.Equal("This page is Myrouter runing,url is :/", site.Body("/"));
            // The raw URL is HTML-encoded, so & comes back as &amp;.
            Assert.Equal("This page is Myrouter runing,url is :/a/b?x=1&amp;y=2", site.Body("/a/b?x=1&y=2"));
        }
    }

    public class AppsSiteTests : IClassFixture<AppsSite>
    {
        readonly Site site;

        public AppsSiteTests(AppsSite site)
        {
            this.site = site;
        }

        [Fact]
        public void DefaultAppRendersItsViewForItsUrlsAndAnEmptyUrl()
        {
            // The empty URL is also served by the Default app, and the query string does not
            // change routing.
            foreach (string url in new[] { "/", "/Default/", "/Default/Home", "/Default/Home/Index.action?x=1" })
            {
                string body = site.Body(url);
                Assert.Contains("<h1>Default</h1>", body);
                Assert.Contains(">/Default</a>", body);
                Assert.Contains("Welcome to the Default app", body);
            }
        }

        [Fact]
        public void UnknownControllerUnknownAppAndDisabledAppAre404()
        {
            // get_appID is a property getter, not an action, so it gives a 404 like an unknown
            // controller; /Off is the app set to enable="false".
            foreach (string url in new[] { "/Default/Nope", "/Other/x", "/Off/Home", "/Default/Home/get_appID.action" })
                site.Body(url, HttpStatusCode.NotFound);
        }

        [Fact]
        public void ViewSharesViewBagWithItsLayoutInitsItsModelAndHasHtml()
        {
            string body = site.Body("/Probe/Probe/Show.action");
            Assert.Contains("<title>probe</title>", body);
            // The Probe view prints its model's InitBy, which shows the model was initialised by
            // the Show view at its app path.
            Assert.Contains("<p>~/APPS/Probe/DefaultViews/Probe/Show.cshtml</p>", body);
            Assert.Contains("<b>raw</b> &lt;b&gt;enc&lt;/b&gt;", body);
        }

        [Fact]
        public void SaveViewRendersIntoANewFileAndRefusesAnExistingOne()
        {
            string file = Path.GetTempFileName();
            // GetTempFileName creates the file, so deleting it leaves a free name for the first
            // save.
            File.Delete(file);
            try
            {
                Assert.Equal("saved", site.Body("/Probe/Probe/Save.action?to=" + WebUtility.UrlEncode(file)));
                Assert.Contains("<title>probe</title>", File.ReadAllText(file));
                // A second save to the same file takes the IOException branch.
                Assert.Equal("exists", site.Body("/Probe/Probe/Save.action?to=" + WebUtility.UrlEncode(file)));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public async Task WriteJSONAnswersJson()
        {
            var response = site.Get("/Probe/Probe/Json.action");
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("{\"ok\":true}", await response.Content.ReadAsStringAsync());
        }
    }
}
