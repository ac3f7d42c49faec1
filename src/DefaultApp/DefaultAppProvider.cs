using System.Collections.Specialized;
using dradaro.QMVC.APPS;
using dradaro.QMVC.APPS.App;

namespace dradaro.QMVC.DefaultApp
{
    /// <summary>
    /// APPS/Default 的主体程序类，由 app.config 的 appProviderClass 指定
    /// </summary>
    public class DefaultAppProvider : AppProvider
    {
        /// <summary>
        /// app.config 中 appSettings 的设置
        /// </summary>
        public static NameValueCollection AppSettings;

        public override void Init(AppLoadInfo appinfo)
        {
            // The field is static, so every instance of this provider shares one collection, and
            // each Init call replaces it.
            AppSettings = appinfo.appSettings;
        }
    }
}
