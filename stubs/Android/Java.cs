// Stand-in for Mono.Android's Java.Lang exceptions and Android.Runtime attributes (the host, not had here).
namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Android.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : System.Attribute { }

    public static class ResourceIdManager
    {
        // On a device this copies library resource ids into the app's; here every id is the app's own.
        public static void UpdateIdValues() { }
    }
}
