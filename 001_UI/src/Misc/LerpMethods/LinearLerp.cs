using UnityEngine;

namespace Misc.LerpMethods
{
    public class LinearLerp : ILerpMethod { }
}
