/*
 * Factory that turns a raw name/type/value record into a typed IVariable: the type string picks a
 * concrete class, and the instance gets the record and deserializes it at once.
 */
using IxneNo.Core;
using System;

namespace ZenroNor
{
    public class Variable
    {
        public string Name;
        public string Type;
        public string Value;
    }
    public abstract class IVariable
    {
        protected      Variable           mVariable;
        public         abstract object    GetValue();
        public         abstract void      SetValue(object value);
        public         abstract void      CreateDefaultValue();
        public         abstract void      Deserialize();
        public static IVariable Create(Variable variable)
        {
            string typeName = variable.Type;
            // Names containing these markers map to fixed ZenroNor classes; any other type string
            // must resolve through Type.GetType as written.
            if(typeName.Contains("DBArrayVariable"))
            {
                typeName = "ZenroNor.DBArrayVariable";   
            }
            else if(typeName.Contains("DBVariable"))
            {
                typeName = "ZenroNor.DBVariable";   
            }
            else if(typeName.Contains("EnumVariable"))
            {
                typeName = "ZenroNor.EnumVariable";   
            }
            try
            {
                var result    = (IVariable)Activator.CreateInstance(Type.GetType(typeName));
                result.mVariable = variable;
                result.Deserialize();
                return result;
            }
            catch (Exception e) { UnityEngine.Debug.LogError("找不到类型:" + typeName); UnityEngine.Debug.LogError(e.StackTrace); }
            // Reached when the type cannot be found or constructed; the error is logged and the
            // caller gets null.
            return null;
        }
    }
}
