/*
 * Helper exposed to views as Html: Raw marks text to be written without encoding, and Encode
 * HTML-encodes it.
 */
using System;
using System.Web;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace dradaro.QMVC
{
    /// <summary>
    /// razor调用的函数类
    /// </summary>
    public class QHtmlHelper
    {
       
    
        public QHtmlHelper()
        {
          
        }
        public HtmlString Raw(string html)
        {
            return new HtmlString(html);
        }
        public IHtmlString Raw(object value)
        {
            // A null value stays null instead of becoming text.
            return new HtmlString((value == null) ? null : value.ToString());
        }
        public string Encode(object value)
        {
            // Converted with the invariant culture, so numbers and dates look the same on any
            // server; null becomes an empty string.
            return Encode(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        public string Encode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return HttpUtility.HtmlEncode(value);
        }
    }
}
