/// <summary>
/// A two-component double vector used for movement math. The +, - and * operators return new
/// instances rather than changing their operands. Unity Vector2 values convert to it implicitly,
/// and Get_UnityEngine_Vector2 converts back, narrowing each component to float.
/// </summary>
public class Vector
{
    public double x;
    public double y;

    public Vector() { }
    public Vector(double x, double y)
    {
        this.x = x;
        this.y = y;
    }
    public Vector(Vector a)
    {
        x = a.x;
        y = a.y;
    }
    public Vector(UnityEngine.Vector2 a)
    {
        x = a.x;
        y = a.y;
    }

    public static Vector operator +(Vector a, Vector b) { return new Vector { x = a.x + b.x, y = a.y + b.y }; }
    public static Vector operator -(Vector a, Vector b) { return new Vector { x = a.x - b.x, y = a.y - b.y }; }

    public static Vector operator *(Vector a, double b) { return new Vector { x = a.x * b, y = a.y * b }; }

    public static implicit operator Vector(UnityEngine.Vector2 v) { return new Vector(v); }

  internal Vector Clone()
  {
    return new Vector(x, y);
  }

  public UnityEngine.Vector2 Get_UnityEngine_Vector2()
  {
    return new UnityEngine.Vector2((float)x, (float)y);
  }
}
