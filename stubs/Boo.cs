// Stand-in for Boo's runtime (Boo.Lang), which LapTimer calls since it came from UnityScript; no
// registry serves it here. op_Addition concatenates, as Boo's string addition does.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs) => lhs + rhs;
        public static string op_Addition(string lhs, object rhs) => lhs + rhs;
    }
}
