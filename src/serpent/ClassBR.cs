using System;
using System.Drawing;

namespace serpent
{
	//  Кадры для файла frames.frm (BinaryFormatter)
	[Serializable]
	public class ClassBR
	{
		public Bitmap[] b;
	}
}
