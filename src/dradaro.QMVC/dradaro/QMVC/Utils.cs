/*
 * Small helpers: one drops empty path segments after a split, and a case-insensitive dynamic bag
 * serves as a view's ViewBag.
 */
using System;
using System.Collections.Generic;

namespace dradaro.QMVC
{
    public class Utils
    {
        /// <summary>
        /// 清除strs列表数组中的null或空字符串，并返回一个新数组.
        /// </summary>
        /// <param name="strs"></param>
        /// <returns></returns>
        public static string[] ClearStrArrayEmpty(string[] strs)
        {
            // Compacts the input in place, so the caller's array is changed: ["","a","","b"]
            // leaves strs as ["a","b","","b"] and returns ["a","b"].
            int i = 0;
            for (int j = 0; j < strs.Length; j++)
                if (!string.IsNullOrEmpty(strs[j]))
                {
                    if (i != j)
                    {
                        strs[i] = strs[j];
                    }
                    i++;
                }
            string[] result = new string[i];
            for (int j = 0; j < i; j++)
            {
                result[j] = strs[j];
            }
            return result;
        }
    }

    /// <summary>
    /// 传给 cshtml中的ViewBag或Model
    /// </summary>
    public class DynamicDirectory : System.Dynamic.DynamicObject
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            // Names are lower-cased, so ViewBag.Title and ViewBag.title are one entry. An unset
            // name reads as an empty string instead of failing.
            if (!dic.TryGetValue(binder.Name.ToLower(), out result))
            {
                result = string.Empty;
            }
            return true;
        }
        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
        {
            string pname = binder.Name.ToLower();
            // Setting a name again overwrites its value.
            if (dic.ContainsKey(pname))
            {
                dic[pname] = value;
            }
            else
                dic.Add(pname, value);
            return true;
        }
    }

}
