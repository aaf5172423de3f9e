// Stand-in for UnityThreading's ActionThread: src only declares fields of this type (it never starts one).
namespace UnityThreading
{
    public class ActionThread
    {
    }
}
