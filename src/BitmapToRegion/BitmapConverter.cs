using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BitmapToRegion
{
	// Создает область (Region) формы из изображения по цвету-ключу
	public static class BitmapConverter
	{
		//  ColorKeyTransparent - в область не входят пиксели цвета key,
		//  ColorKeyOpaque - входят только они.
		//  Область собирается из отрезков подходящих пикселей в каждой строке
		public static Region ToRegion(Bitmap bitmap,Color key,TransparencyMode mode)
		{
			int viWidth=bitmap.Width;
			BitmapData data=bitmap.LockBits(new Rectangle(0,0,viWidth,bitmap.Height),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
			int[] pixels=new int[viWidth*bitmap.Height];
			Marshal.Copy(data.Scan0,pixels,0,pixels.Length);
			bitmap.UnlockBits(data);

			bool fOpaque=mode==TransparencyMode.ColorKeyOpaque;
			int viKey=key.ToArgb();
			Region region=new Region();
			region.MakeEmpty();
			for(int y=0;y<bitmap.Height;y++)
			{
				// начало текущего отрезка или -1
				int x0=-1;
				for(int x=0;x<=viWidth;x++)
				{
					bool fIn=x<viWidth && (pixels[y*viWidth+x]==viKey)==fOpaque;
					if(fIn && x0<0)
					{
						x0=x;
					}
					else if(!fIn && x0>=0)
					{
						region.Union(new Rectangle(x0,y,x-x0,1));
						x0=-1;
					}
				}
			}
			return region;
		}
	}
}
