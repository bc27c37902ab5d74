/*
 * In edit mode, adds a component whose type is looked up by name through TypeHelper, once per
 * object thanks to a serialized flag. In play mode, assigns that component once to the public
 * field named variableName on iGUIRoot's code component.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace iGUI
{
[ExecuteInEditMode]
public class iGUISmartObject : MonoBehaviour
{

    public Type codeType;

    public Component codeComponent;

    public string variableName="";

    [HideInInspector]
    public string codeTypeName;
    [HideInInspector]
    public string script;
    [HideInInspector]
    public string scriptAbsolutePath;
    [HideInInspector]
    public string scriptRelativePath;
    [SerializeField]
    [HideInInspector]
    private bool componentCreated = false;

    private bool isInjected = false;


    private void Update()
    {
        if (!Application.isPlaying)
        {
            // The flag is serialized, so the component is added only once. The name lookup is
            // retried every Update until a type is found.
            if (!componentCreated)
            {
                codeType = TypeHelper.findType(codeTypeName);
                if (codeType != null)
                {
                    codeComponent = gameObject.AddComponent(codeType);
                    componentCreated = true;
                }
            }
        }
        else
        {
            // Waits until iGUIRoot has both its code type and component. isInjected is set even
            // when no field matches, so injection is attempted only once.
            if (!isInjected && iGUIRoot.codeType != null && iGUIRoot.codeComponent != null)
            {
                FieldInfo fInfo = iGUIRoot.codeType.GetField(variableName);
                if (fInfo != null)
                {
                    fInfo.SetValue(iGUIRoot.codeComponent, codeComponent);
                }
                isInjected = true;
            }
        }
    }

}


}
