/*
 * Holds agent parameters and the conditions that test them. A ConditionParameter keeps a boolean,
 * integer or float value in a single float and reads it back by type. A Condition names a
 * parameter by index, a compare mode and a float to compare against. CheckConditions asks the
 * agent for each condition's parameter, picks the comparison by the parameter's type, and requires
 * every condition to pass.
 */
using System;
using IxneNo.Core;

namespace ZenroNor
{
    public class ConditionParameter : DBObjectRuntime
    {
        public eParameterType ParameterType { get; private set; }
        public float DefaultValue { get; private set; }
        /// <summary>
        /// A single float store for all types: a boolean is kept as 1 or 0, and an integer as its
        /// float value.
        /// </summary>
        private float mValue = 0;
        private bool mTrigger = false;
        public float FloatValue => mValue;
        /// <summary>
        /// Any positive value reads as true; 0 and negative values read as false.
        /// </summary>
        public bool BoolValue => mValue > 0;
        /// <summary>
        /// The cast truncates toward zero, e.g. 2.7 reads as 2 and -2.7 as -2.
        /// </summary>
        public int IntValue => (int)mValue;

        /// <summary>
        /// Returns true only when the stored value changed. The object must unbox to exactly the
        /// matching type, or the cast throws InvalidCastException, e.g. a boxed int passed to a
        /// Float parameter.
        /// </summary>
        public bool SetValue(object value)
        {
            if (ParameterType == eParameterType.Boolean)
            {
                var b = (bool)value;
                // The check goes through BoolValue, so setting true while the value is 5 counts as
                // no change and keeps 5.
                if (b != BoolValue)
                {
                    mValue = b ? 1 : 0;
                    return true;
                }
            }
            else if (ParameterType == eParameterType.Float)
            {
                var f = (float)value;
                if (f != FloatValue)
                {
                    mValue = f;
                    return true;
                }
            }
            else
            {
                // Every type other than Boolean and Float takes this branch, including Int32, Enum
                // and EnumMask.
                var i = (int)value;
                if (i != IntValue)
                {
                    mValue = i;
                    return true;
                }
            }

            return false;
        }

        public void ResetTrigger()
        {
            // Only parameters created with TriggerType 1 fall back to DefaultValue here; others
            // keep their value.
            if (mTrigger)
            {
                mValue = DefaultValue;
            }
        }

        public void SetDefaultValue()
        {
            mValue = DefaultValue;
        }

        protected override void SuperCreate()
        {
            ParameterType = GetVariable<eParameterType>("ParameterType");
            DefaultValue = GetVariable<float>("DefaultValue");
            mTrigger = GetVariable<int>("TriggerType") == 1;
            // A fresh parameter reads DefaultValue until SetValue changes it.
            mValue = DefaultValue;
        }
    }

    public class Condition : DBObjectRuntime
    {
        public int CompareParameter { get; private set; }
        public eCompareMode CompareMode { get; private set; }
        public float CompareValue { get; private set; }

        protected override void SuperCreate()
        {
            base.SuperCreate();
            CompareParameter = GetVariable<int>("CompareParameter");
            CompareValue = GetVariable<float>("CompareValue");
            CompareMode = GetVariable<eCompareMode>("CompareMode");
        }

        /// <summary>
        /// Only Equals and NotEqual apply to booleans; any other mode passes.
        /// </summary>
        private static bool CompareBoolean(eCompareMode mode, bool aValue, bool bValue)
        {
            if (mode == eCompareMode.Equals)
            {
                return aValue == bValue;
            }
            else if (mode == eCompareMode.NotEqual)
            {
                return aValue != bValue;
            }

            return true;
        }

        private static bool CompareInt(eCompareMode mode, int aValue, int bValue)
        {
            if (mode == eCompareMode.Equals)
            {
                return aValue == bValue;
            }
            else if (mode == eCompareMode.NotEqual)
            {
                return aValue != bValue;
            }
            else if (mode == eCompareMode.Less)
            {
                return aValue < bValue;
            }
            else if (mode == eCompareMode.NotLess)
            {
                return aValue >= bValue;
            }
            else if (mode == eCompareMode.Greater)
            {
                return aValue > bValue;
            }
            else if (mode == eCompareMode.NotGreater)
            {
                return aValue <= bValue;
            }

            return true;
        }

        /// <summary>
        /// Floats have no Equals or NotEqual test: those modes, like any other unlisted mode,
        /// return true.
        /// </summary>
        private static bool CompareFloat(eCompareMode mode, float aValue, float bValue)
        {
            if (mode == eCompareMode.Less)
            {
                return aValue < bValue;
            }
            else if (mode == eCompareMode.NotLess)
            {
                return aValue >= bValue;
            }
            else if (mode == eCompareMode.Greater)
            {
                return aValue > bValue;
            }
            else if (mode == eCompareMode.NotGreater)
            {
                return aValue <= bValue;
            }

            return true;
        }

        /// <summary>
        /// Contains and NotContains treat both values as bit masks, e.g. 6 Contains 4 is true
        /// because they share a bit, while NotContains needs no shared bit; against 0, Contains is
        /// always false.
        /// </summary>
        private static bool CompareEnum(eCompareMode mode, int aValue, int bValue)
        {
            if (mode == eCompareMode.Equals)
            {
                return aValue == bValue;
            }
            else if (mode == eCompareMode.NotEqual)
            {
                return aValue != bValue;
            }
            else if (mode == eCompareMode.Contains)
            {
                return (aValue & bValue) != 0;
            }
            else if (mode == eCompareMode.NotContains)
            {
                return (aValue & bValue) == 0;
            }

            return true;
        }

        /// <summary>
        /// A null condition passes; a missing parameter, or a parameter type not in the switch,
        /// fails.
        /// </summary>
        private static bool CheckCondition(Condition condition, IAgent agent)
        {
            if (condition != null)
            {
                var parameter = agent.GetParameter(condition.CompareParameter);
                if (parameter != null)
                {
                    switch (parameter.ParameterType)
                    {
                        case eParameterType.Boolean:
                            // The float compare value becomes a boolean by the same > 0 rule as
                            // BoolValue; for integers and enums it is truncated, e.g. 3.9 compares
                            // as 3.
                            return CompareBoolean(condition.CompareMode, parameter.BoolValue, condition.CompareValue > 0f);
                        case eParameterType.Int32:
                            return CompareInt(condition.CompareMode, parameter.IntValue, (int)condition.CompareValue);
                        case eParameterType.Float:
                            return CompareFloat(condition.CompareMode, parameter.FloatValue, condition.CompareValue);
                        case eParameterType.Enum:
                            return CompareEnum(condition.CompareMode, parameter.IntValue, (int)condition.CompareValue);
                        case eParameterType.EnumMask:
                            return CompareEnum(condition.CompareMode, parameter.IntValue, (int)condition.CompareValue);
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Every condition must pass, and the loop stops at the first failure. A null agent fails
        /// even with no conditions, while a null or empty list passes.
        /// </summary>
        public static bool CheckConditions(FastArray<Condition> conditions, IAgent agent)
        {
            if (agent == null) return false;

            if (conditions != null)
            {
                var count = conditions.Count;
                for (int i = 0; i < count; i++)
                {
                    if (!CheckCondition(conditions[i], agent))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
