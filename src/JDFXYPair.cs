/*
 * Stores two doubles read by index; at accepts only 0 or 1 and otherwise throws, naming the bad
 * index.
 */
using System;

namespace AlraLio.JDF
{
	public class JDFXYPair
	{
		public JDFXYPair(double d1, double d2)
		{
			m_d[0] = d1;
			m_d[1] = d2;
		}
		public double at(int n)
		{
			if (n > 1 || n < 0)
				throw new IndexOutOfRangeException("Index '"+n.ToString()+"' is invalid for an XYPair.  Must use index '0' or '1'");
			return m_d[n];
		}
		private double[] m_d = new double[2];
	}
}
