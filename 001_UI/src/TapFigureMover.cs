/*
 * Declares TakeFigure and ReleaseFigure, both of which currently do nothing.
 */
using static Types;

public class TapFigureMover
{
    public void TakeFigure()
    {
    }

    public void ReleaseFigure()
    {
    }
}
