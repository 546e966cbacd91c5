/// <summary>
/// Integer pair for grid sizes and offsets, in lanes (x) and cells (y).
/// </summary>
[System.Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
