// Helpers of the obfuscated members: aa.cv gives the key of a hidden string, and ae, aj and ak are
// the tables of the decompressor al. They are declared so the callers compile; they decode nothing
// and return their own key as text.
internal static class aa
{
	internal static string cv(int a)
	{
		return a.ToString();
	}
}

internal static class ae
{
	internal static readonly ak dd = null;
	internal static readonly int[] de = new int[19];
	internal static readonly int[] di = new int[30];
	internal static readonly int[] dj = new int[30];

	internal static ak dp(ai[] a, ai[] b)
	{
		return null;
	}

	internal static void dt(int a, out int b, out int c)
	{
		b = 0;
		c = 0;
	}

	internal static ai[] dm(int[] a)
	{
		return new ai[a.Length];
	}

	internal static void dn(ai[] a)
	{
	}

	internal static aj dq(ai[] a)
	{
		return null;
	}
}

internal sealed class aj
{
	public bool er;
	public int es;
	public aj et;
	public aj eu;
}

internal sealed class ak
{
	public aj ev;
	public aj ew;
}
