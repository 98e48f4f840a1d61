// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (the bridge to the native cross-ads plug-in): there is no native side here, so calls do nothing and return default; they are logged.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static readonly List<string> s_CallLog = new List<string>();

        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        internal static void ResetStandIn() => s_CallLog.Clear();

        public void CallStatic(string methodName, params object[] args)
        {
            s_CallLog.Add(m_ClassName + "." + methodName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            s_CallLog.Add(m_ClassName + "." + methodName);
            return default;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            s_CallLog.Add(m_ClassName + "." + fieldName);
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
