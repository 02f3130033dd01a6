namespace Misc.LerpMethods
{
    public class SmootherLerp : ILerpMethod
    {
        
    }
}
