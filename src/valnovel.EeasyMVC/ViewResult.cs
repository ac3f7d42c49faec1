/*
 * Pairs a view name with a theme name, both set through the constructor.
 */
namespace valnovel.EeasyMVC
{
    public class ViewResult
    {
        public string ViewName;
        public string ThemeName;

        public ViewResult(string viewName, string themeName)
        {
            this.ViewName = viewName;
            this.ThemeName = themeName;
        }
    }
}
