namespace Misc.LerpMethods
{
    public class SmoothLerp : ILerpMethod
    {
        
    }
}
