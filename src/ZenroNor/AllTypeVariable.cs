/*
 * Typed holders for configuration variables whose value arrives as text in mVariable.Value. Each
 * subclass parses that text into its type in OnDeserialize. The generic base stores the result,
 * exposes it untyped through GetValue and SetValue, and can build a default instance. Parsing
 * errors are caught and logged as warnings, leaving the previous value.
 */
using System;
using System.Collections.Generic;

namespace ZenroNor
{
public abstract class  Variable<T> :IVariable
{
    protected      T          mValue;
    protected      abstract void OnDeserialize();
    public         T Value { get { return mValue; } set { SetValue(value); } }
    //
    public sealed override object GetValue()
    {
        return mValue;
    }
    /// <summary>
    /// Casts directly, so a value of another type throws InvalidCastException here.
    /// </summary>
    public sealed override void SetValue(object value)
    {
        mValue = (T)value;
    }
    /// <summary>
    /// Uses the type's parameterless constructor, so value types get their zero value.
    /// OnCreateDefaultValue runs only for a non-null result, and failures are logged, not thrown.
    /// </summary>
    public override void CreateDefaultValue()
    {
        try
        {
            Value = (T)Activator.CreateInstance(typeof(T));
            if (mValue != null)
            {
                OnCreateDefaultValue();
            }
        }
        catch (Exception e) { UnityEngine.Debug.LogWarning(e.StackTrace); }
    }
    public sealed override void Deserialize()
    {
        // A null or empty text leaves the value at its default. After a successful parse
        // OnCreateDefaultValue also runs, so subclasses can finish setup in one place.
        if (!string.IsNullOrEmpty(mVariable.Value))
        {
            try
            {
                OnDeserialize();
                OnCreateDefaultValue();
            }
            catch (Exception e) { UnityEngine.Debug.LogWarning(e.StackTrace); }
        }
    }
    protected virtual void OnCreateDefaultValue() { }
}
public class  BoolVariable : Variable<bool>
{
    protected override void OnDeserialize(){Value = bool.Parse(mVariable.Value);}
}
public class  IntVariable : Variable<int>
{
    protected override void OnDeserialize(){Value = int.Parse(mVariable.Value);}
}
public class  LongVariable : Variable<long>
{
    protected override void OnDeserialize(){Value = long.Parse(mVariable.Value);}
}
public class  FloatVariable : Variable<float>
{
    protected override void OnDeserialize(){Value = float.Parse(mVariable.Value);}
}
public class  StringVariable : Variable<string>
{
    /// <summary>
    /// Overridden because string has no parameterless constructor, so the base version would only
    /// log a failure.
    /// </summary>
    public override void CreateDefaultValue() { Value = ""; }
    protected override void OnDeserialize() { Value = mVariable.Value; }
}
public class  Vector2Variable : Variable<UnityEngine.Vector2>
{
	protected override void  OnDeserialize() 
    {
        // Read as doubles, so an integer literal such as 1 is taken too.
        var json        = LitJson.JsonMapper.ToObject<Dictionary<string, double>>(mVariable.Value);
        // Sets the struct field in place; a missing x or y key throws, and Deserialize logs it.
        mValue.Set((float)json["x"],(float)json["y"]);
    }
}
public class  Vector3Variable : Variable<UnityEngine.Vector3>
{
	protected override void  OnDeserialize() 
    {
        var json        = LitJson.JsonMapper.ToObject<Dictionary<string, double>>(mVariable.Value);
        mValue.Set((float)json["x"],(float)json["y"],(float)json["z"]);
    }
}
public class  Vector4Variable : Variable<UnityEngine.Vector4>
{
	protected override void  OnDeserialize() 
    {
        var json        = LitJson.JsonMapper.ToObject<Dictionary<string, double>>(mVariable.Value);
        mValue.Set((float)json["x"],(float)json["y"],(float)json["z"],(float)json["w"]);
    }
}
public class  EnumVariable : Variable<object>
{
    protected override void OnDeserialize() 
    {
        var typeName    = mVariable.Type;
        // Takes the text between the first "[[" and the next comma as the enum's type name; for
        // example, "Foo`1[[My.Kind, Asm]]" gives "My.Kind".
        typeName        = typeName.Substring(typeName.IndexOf("[[") + 2);
        typeName        = typeName.Substring(0,typeName.IndexOf(","));
        Value           = Enum.Parse( Type.GetType(typeName),mVariable.Value);
    }

}
public class  NumerialVariable : Variable<Numberial>
{
    protected override void OnDeserialize(){Value =LitJson.JsonMapper.ToObject<Numberial>(mVariable.Value);}

}
}
