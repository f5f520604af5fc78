/// <summary>
/// Plain mutable integer pair, passed in lists to ObjectMatrix.AddMappedPixels.
/// </summary>
public class XY
{
    public int x;
    public int y;

    public XY(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
