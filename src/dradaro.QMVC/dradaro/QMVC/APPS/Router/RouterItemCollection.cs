/*
 * Maps URL prefixes to app providers. Each rule stores a lower-cased prefix, and GetController
 * lower-cases the URL and returns the first rule, in insertion order, whose prefix the URL starts
 * with, or null when none matches.
 */
using System;
using System.Collections.Generic;
namespace dradaro.QMVC.APPS.Router
{
    public class RouterItemCollection:List<RouterItemInfo>
    {
        public RouterItemInfo GetController(string url)
        {
            url = url.ToLower();
            foreach (var item in this)
            {
                if (url.StartsWith(item.LowerUrlStart))
                {
                    return item;
                }
            }
            return null;
        }

        
       
    }
    public class RouterItemInfo
    {
        string _UrlStart;
        AppProvider _app;
        public string LowerUrlStart
        {
            get
            {
                return _UrlStart;
            }
        }
        public AppProvider App
        {
            get { return _app; }
        }
        public RouterItemInfo(string urlStart,AppProvider app)
        {
            // Lower-cased once here, so matching is case-insensitive.
            _UrlStart =urlStart.ToLower();
            _app = app;
        }
    }
}
