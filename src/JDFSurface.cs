/*
 * Holds two gripper and two tail color control strips plus a flag for scanning the gripper color
 * bar, and offers one shared null object in place of null references. Getters return a new
 * two-element array on each call, so changing an array never touches the stored fields.
 */
using AlraLio.Utility;

namespace AlraLio.JDF
{
	public class JDFSurface
	{
		public static JDFSurface GetNull()
		{
			return m_TheNullObject;
		}

		public bool IsNull()
		{
			// Compares by reference, so only the shared instance counts as null; a separately
			// constructed JDFSurfaceNull returns false.
			if (this == m_TheNullObject)
				return true;
			return false;
		}

		public JDFSurface(JDFColorControlStrip ccsGripper0, JDFColorControlStrip ccsGripper1, JDFColorControlStrip ccsTail0, JDFColorControlStrip ccsTail1, bool bScanGripperColorBar)
		{
			m_ColorControlStripGripper0 = ccsGripper0;
			m_ColorControlStripGripper1 = ccsGripper1;
			m_ColorControlStripTail0 = ccsTail0;
			m_ColorControlStripTail1 = ccsTail1;
			m_bScanGripperColorBar = bScanGripperColorBar;
		}

		public JDFColorControlStrip[] GetGripperColorControlStrips()
		{
			return new JDFColorControlStrip[] { m_ColorControlStripGripper0, m_ColorControlStripGripper1 };
		}

		public JDFColorControlStrip[] GetTailColorControlStrips()
		{
			return new JDFColorControlStrip[] { m_ColorControlStripTail0, m_ColorControlStripTail1 };
		}

		public bool ScanGripperColorBar()
		{
			return m_bScanGripperColorBar;
		}

		private JDFColorControlStrip m_ColorControlStripGripper0;
		private JDFColorControlStrip m_ColorControlStripGripper1;
		private JDFColorControlStrip m_ColorControlStripTail0;
		private JDFColorControlStrip m_ColorControlStripTail1;
		/// <summary>
		/// The constructor always assigns this field, so the initializer value never survives.
		/// </summary>
		private bool m_bScanGripperColorBar = true;
		public class JDFSurfaceNull : JDFSurface
		{
			public JDFSurfaceNull() : base(JDFColorControlStrip.GetNull(), JDFColorControlStrip.GetNull(), JDFColorControlStrip.GetNull(), JDFColorControlStrip.GetNull(), true) { }
		}
		/// <summary>
		/// Created once when the type is initialized, with null strips and the flag true; GetNull
		/// hands out this same instance every time.
		/// </summary>
		private static JDFSurfaceNull m_TheNullObject = new JDFSurfaceNull();
	}
}
