/*
 * Declares a two-valued enum and nothing else.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BitmapToRegion
{
	public enum TransparencyMode
	{
		/// <summary>
		/// Value 0, so an unassigned TransparencyMode field defaults to this member.
		/// </summary>
		ColorKeyTransparent,
		ColorKeyOpaque
	};
}
