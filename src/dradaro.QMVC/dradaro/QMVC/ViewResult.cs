/*
 * Describes a view to render: the view name, theme, model and the controller's callback that
 * builds the template path. IMVCModel lets a model prepare itself with the page it is rendered
 * into.
 */
namespace dradaro.QMVC
{
    public class ViewResult
    {
        /// <summary>
        /// 视图模版
        /// 格式：~/Views/主题名/控制器名/模版名.cshtml
        /// </summary>
        /// <returns></returns>
        protected virtual string getTemplateUrl(string themeName,string controllerName,string viewName)
        {
            return "~/Views/" + themeName + "/" + controllerName + "/" + viewName + ".cshtml";
        }
        /// <summary>
        /// For the parameterless View() this is the action name.
        /// </summary>
        public string ViewName;
        public string ThemeName;
        public object Model;
        string ControllerName;
        TemplateUrlHandler OnGetTemplate;
        public string ViewPath
        {
            // Computed on each read by calling the callback, so changing ThemeName or ViewName
            // after construction changes the path.
            get { return OnGetTemplate(ThemeName,ControllerName,ViewName); }
        }
        public ViewResult(string viewName,string themeName,string controllerName,TemplateUrlHandler OnGetTemplate)
        {
            ViewName = viewName;
            ThemeName = themeName;
            ControllerName = controllerName;
            this.OnGetTemplate = OnGetTemplate;
        }
    }

    /// <summary>
    /// 生成View时，模型用此接口初始化
    /// </summary>
    public interface IMVCModel
    {
        /// <summary>
        /// 模型的初始化接口
        /// </summary>
        /// <param name="page">当前生成的View页面</param>
        void Init(MVCRzorPageBase page);
    }
}
