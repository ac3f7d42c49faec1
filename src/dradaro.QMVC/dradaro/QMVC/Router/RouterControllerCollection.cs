/*
 * Maps lower-cased controller type names to types. It is filled from an assembly's public,
 * concrete ControllerBase subclasses whose names end with "Controller".
 */
using System;
using System.Collections.Generic;
using dradaro.QMVC;
using System.Reflection;
namespace dradaro.QMVC.Router
{
    public class RouterControllerCollection : Dictionary<string, Type>
    {
        public void LoadAssembly(Assembly asm)
        {
            foreach (Type type in asm.GetTypes())
            {
                if (type.IsPublic && type.IsSubclassOf(typeof(ControllerBase))
                   && !type.IsAbstract && type.Name.EndsWith(QMVCCore.Controller_Lastfix))
                {
                    try
                    {
                        // Two such classes with the same name in different namespaces collide
                        // here; Add throws, and the error is rethrown with the type's full name.
                        Add(type.Name.ToLower(), type);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("在注册controller时，发现重名无法没册：" + type.FullName, ex);
                    }
                }
            }
        }
        public Type GetController(string controller)
        {
            // Example: "Post" and "post" both look up "postcontroller".
            string name = (controller + QMVCCore.Controller_Lastfix).ToLower();
            if (ContainsKey(name))
                return this[name];
            else
                return null;
        }
       
    }
}
