/*
 * Base class for every Razor view rendered by the framework. It keeps its own context, model and a
 * case-insensitive dynamic ViewBag, and gives pages an Html helper. When a page renders another
 * page in its hierarchy, ConfigurePage copies the context, shares the parent's ViewBag and lets an
 * IMVCModel on the parent initialise itself against the parent page.
 */
using System.Collections.Generic;
using System.Web.WebPages;
using Microsoft.CSharp.RuntimeBinder;
using System.Dynamic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Web;
namespace dradaro.QMVC
{
    public abstract class MVCRzorPageBase : WebPageBase
    {
        public object _model;
        private static readonly List<IWebPageRequestExecutor> _executors = new List<IWebPageRequestExecutor>();
        HttpContextBase _context;
        public QHtmlHelper Html{get;private set;}
        public object ViewBag
        {
            get { return _viewBag; }
            protected set { _viewBag = value; }
        }
        protected override void InitializePage()
        {
            base.InitializePage();
            Html = new QHtmlHelper();
        }
        public override void ExecutePageHierarchy()
        {
            base.ExecutePageHierarchy();
           
        }
        /// <summary>
        /// Each page starts with a fresh DynamicDirectory until ConfigurePage replaces it with the
        /// parent's.
        /// </summary>
        public object _viewBag=new DynamicDirectory();
        public object Model
        {
            get
            {
                return this._model;
            }
            set
            {
                this._model = value;
            }
        }
        public override HttpContextBase Context
        {
            get
            {
                return this._context;
            }
            set
            {
                this._context = value;
            }
        }
       
        protected override void ConfigurePage(WebPageBase parentPage)
        {
            this.Context = parentPage.Context;

            // The model itself isn't copied here; APPRazorPage copies it for app pages.
            MVCRzorPageBase parentMVCPage = parentPage as MVCRzorPageBase;
            if (parentMVCPage != null)
            {
                _viewBag = parentMVCPage.ViewBag;
                if (parentMVCPage.Model is IMVCModel)
                {
                    IMVCModel model = (IMVCModel)parentMVCPage.Model;
                    model.Init(parentMVCPage);
                }
            }
            base.ConfigurePage(parentPage);
        }
       
    }

}
