/*
 * Resolves a type from its name by scanning every assembly loaded in the current app domain,
 * trying the bare name first and then the name prefixed with each of four namespaces.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace iGUI
{
public class TypeHelper
{

    
    public static Type findType(string typeName) {
        Assembly[] appAssemblies = AppDomain.CurrentDomain.GetAssemblies();

        // Assemblies are searched in load order and the first match wins. Any exception thrown
        // while probing one assembly is swallowed, so the scan moves on to the next assembly.
        foreach (Assembly assembly in appAssemblies) {
            try {
                //try to find without prefix
                Type type = assembly.GetType(typeName);
                //with UnityEngine prefix
                if (type == null) {
                    type = assembly.GetType("UnityEngine." + typeName);
                }
                if (type == null) {
                    type = assembly.GetType("UnityEditor." + typeName);
                }
                if (type == null) {
                    type = assembly.GetType("iGUI." + typeName);
                }
                if (type == null) {
                    type = assembly.GetType("iGUIEditor." + typeName);
                }
                if (type != null) {
                    return type;
                }

            } catch {}
        }
        // Reached only when no loaded assembly has a type under any of the five candidate names.
        return null;
    }

}

}
