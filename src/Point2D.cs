// A cell of the battle grid (or any int pair); equal by value, so it works as a dictionary key and with ==.
public class Point2D
{
	public int x;
	public int y;

	public Point2D(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override bool Equals(object obj)
	{
		Point2D other = obj as Point2D;
		return !ReferenceEquals(other, null) && other.x == x && other.y == y;
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}

	public static bool operator ==(Point2D a, Point2D b)
	{
		if (ReferenceEquals(a, null))
			return ReferenceEquals(b, null);
		return a.Equals(b);
	}

	public static bool operator !=(Point2D a, Point2D b)
	{
		return !(a == b);
	}
}
