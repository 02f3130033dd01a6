using UnityEngine;

namespace Misc.LerpMethods
{
    /// <summary>
    /// Кривая интерполяции: t от 0 до 1 переводится в долю пути между a и b.
    /// </summary>
    public interface ILerpMethod
    {
        Vector3 Lerp(Vector3 a, Vector3 b, float t);
        Quaternion Lerp(Quaternion a, Quaternion b, float t);
    }
}
