/*
 * Holds controller types by lower-case name for one app. The indexer lower-cases the requested
 * name and returns the first entry whose stored name equals it, or null.
 */
using System;
using System.Collections.Generic;

namespace dradaro.QMVC.APPS
{
    public class AppRouterCollection : List<AppRouter>
    {
        public AppRouter Add(string ControllerName,Type type)
        {
            AppRouter r = new AppRouter();
            // Stored as given, so callers must pass a lower-case name or the indexer never finds
            // it. Duplicates are simply appended.
            r.LowerControllerName = ControllerName;
            r.ControllerType =type;
            this.Add(r);
            return r; 
        }
        public AppRouter this[string ControllerName]
        {
            get
            {
                ControllerName = ControllerName.ToLower();
                foreach (AppRouter item in this)
                {
                    if (item.LowerControllerName.Equals(ControllerName))
                        return item;
                }
                return null; 
            }
        }
    }
    public class AppRouter
    {
        public Type ControllerType;
        public string LowerControllerName;//大小写不敏感
    }
}
