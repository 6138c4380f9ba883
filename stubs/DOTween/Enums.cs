// Stand-in for DOTween's option enums and callback delegate used by path tweens.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // CatmullRom paths are played as straight segments here.
    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    [Flags]
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    // Unset plays as Linear here.
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo, Incremental }
}
