// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (the bridge to the native cross-ads plug-in): there is no native side here, so calls do nothing and return default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return default;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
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
