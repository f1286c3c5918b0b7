// Stand-in for Unity's small enums of space and wrapping.
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public enum WrapMode { Once = 1, Loop = 2, Default = 0, PingPong = 4, ClampForever = 8 }
}
