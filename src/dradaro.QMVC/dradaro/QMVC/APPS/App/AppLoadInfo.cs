using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Specialized;
namespace dradaro.QMVC.APPS.App
{
    /// <summary>
    ///  APP配置类
    /// </summary>
  public   class AppLoadInfo
    {
      /// <summary>
        /// Apps目录下每个目录下的 app.config文件
      /// </summary>
        public XElement configXml;
      /// <summary>
      /// app.config指定的名称
      /// </summary>
      public string Name { get; set; }
      /// <summary>
      /// app.config指定的版本
      /// </summary>
        public string Version { get; set; }
      /// <summary>
        /// app.config指定的版权信息
      /// </summary>
        public string Copyright { get; set; }
      /// <summary>
        /// app.config指定的app主体程序类名
      /// </summary>
        public string AppProviderClass { get; set; }
      /// <summary>
        /// app.config指定的组装件或dll
      /// </summary>
        public string Assembly { get; set; }
      /// <summary>
        /// app.config指定的是否要加载
      /// </summary>
        public bool Enable { get; set; }
      /// <summary>
      /// app.config中AppSettings节点设置的每一个：add项
      /// </summary>
        public NameValueCollection appSettings { get; set; }
      /// <summary>
      /// 加载配置数据，一些信息在 APPRazorPage.APPID,APPController.appID,AppProvider.APPID中有保存。
      /// </summary>
      /// <param name="appID"></param>
        public void LoadConfig(string appID)
        {
            string cfgpath = Path.Combine(APPManager.dradaroRootPath, "APPS", appID, "app.config");
            configXml = XElement.Load(cfgpath);
            // Each of these six attributes is required: a missing one makes Attribute return null,
            // and the .Value access then throws.
            Name = configXml.Attribute("name").Value;
            Version = configXml.Attribute("version").Value;
            Copyright = configXml.Attribute("copyright").Value;
            AppProviderClass = configXml.Attribute("appProviderClass").Value;
            Assembly = configXml.Attribute("assembly").Value;
            // bool.Parse accepts "true" or "false" in any case and throws on anything else.
            Enable =bool.Parse( configXml.Attribute("enable").Value);
            this.appID = appID;
            appSettings = new NameValueCollection();
            XElement node = configXml.Element("appSettings");
            if (node != null)
            {
                foreach (var addnode in node.Elements("add"))
                {
                    // A key listed twice is kept once, and NameValueCollection joins its values
                    // with commas.
                    appSettings.Add(addnode.Attribute("key").Value, addnode.Attribute("value").Value);
                }
            }
        }
        /// <summary>
        /// app文件夹名
        /// </summary>
        public string appID { get; set; }
    }
}
