// Stand-in for Unity's UnityEngine.Assertions: the game's files import the namespace but call none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
