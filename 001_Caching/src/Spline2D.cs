using System.Collections.Generic;

/// <summary>
/// A 2D curve through key points: one natural cubic spline for x and one for y, both over the
/// cumulative chord length scaled to 0..1. getPoint(0) is the first point and getPoint(1) the last.
/// </summary>
public class Spline2D
{
	private double[] t;
	private double[] x;
	private double[] y;
	private double[] x2;
	private double[] y2;

	public Spline2D(double[] x, double[] y)
	{
		// Repeated consecutive points would give two equal parameters, so they are dropped.
		List<double> px = new List<double>();
		List<double> py = new List<double>();
		List<double> pt = new List<double>();
		double length = 0;
		for (int i = 0; i < x.Length; i++)
		{
			if (i > 0)
			{
				double dx = x[i] - px[px.Count - 1];
				double dy = y[i] - py[py.Count - 1];
				double chord = System.Math.Sqrt(dx * dx + dy * dy);
				if (chord == 0)
				{
					continue;
				}
				length += chord;
			}
			px.Add(x[i]);
			py.Add(y[i]);
			pt.Add(length);
		}
		for (int i = 0; i < pt.Count; i++)
		{
			pt[i] = length > 0 ? pt[i] / length : 0;
		}

		this.t = pt.ToArray();
		this.x = px.ToArray();
		this.y = py.ToArray();
		this.x2 = SecondDerivatives(this.t, this.x);
		this.y2 = SecondDerivatives(this.t, this.y);
	}

	/// <summary>
	/// The point at parameter t (0..1) as {x, y}; t outside 0..1 is clamped.
	/// </summary>
	public double[] getPoint(double t)
	{
		int n = this.t.Length;
		if (n == 0)
		{
			return new double[] { 0, 0 };
		}
		if (n == 1)
		{
			return new double[] { x[0], y[0] };
		}
		if (t < 0) t = 0;
		if (t > 1) t = 1;

		// Segment i runs from this.t[i] to this.t[i + 1].
		int i = 0;
		while (i < n - 2 && this.t[i + 1] < t)
		{
			i++;
		}
		return new double[] { Evaluate(x, x2, i, t), Evaluate(y, y2, i, t) };
	}

	private double Evaluate(double[] v, double[] v2, int i, double s)
	{
		double h = t[i + 1] - t[i];
		double a = (t[i + 1] - s) / h;
		double b = (s - t[i]) / h;
		return a * v[i] + b * v[i + 1] + ((a * a * a - a) * v2[i] + (b * b * b - b) * v2[i + 1]) * h * h / 6.0;
	}

	/// <summary>
	/// Second derivatives of the natural cubic spline through (t[i], v[i]): zero at both ends, the
	/// rest from the tridiagonal system solved by forward elimination and back substitution.
	/// </summary>
	private static double[] SecondDerivatives(double[] t, double[] v)
	{
		int n = t.Length;
		double[] m = new double[n];
		if (n < 3)
		{
			return m;
		}
		double[] c = new double[n];
		double[] d = new double[n];
		for (int i = 1; i < n - 1; i++)
		{
			double h0 = t[i] - t[i - 1];
			double h1 = t[i + 1] - t[i];
			double diagonal = 2 * (h0 + h1) - h0 * c[i - 1];
			double right = 6 * ((v[i + 1] - v[i]) / h1 - (v[i] - v[i - 1]) / h0) - h0 * d[i - 1];
			c[i] = h1 / diagonal;
			d[i] = right / diagonal;
		}
		for (int i = n - 2; i > 0; i--)
		{
			m[i] = d[i] - c[i] * m[i + 1];
		}
		return m;
	}
}
