/// <summary>
/// 盤面の番号（x:列, y:行）
/// 値型なので、コピーしたものを書き換えても元は変わらない
/// </summary>
public struct IntVector2
{
	public int x;
	public int y;

	public static readonly IntVector2 zero = new IntVector2(0, 0);

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Adds component by component, e.g. (2, 1) + (1, -1) = (3, 0). There is no bounds check.
	/// </summary>
	public static IntVector2 operator +(IntVector2 a, IntVector2 b)
	{
		return new IntVector2(a.x + b.x, a.y + b.y);
	}

	public override string ToString()
	{
		// Prints as "(3, 0)".
		return string.Format("({0}, {1})", x, y);
	}
}
