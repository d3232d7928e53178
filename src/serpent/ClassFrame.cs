using System.Drawing;
using BitmapToRegion;

namespace serpent
{
	//  Кадры ментовоза: изображение каждого кадра и его контур (область формы)
	public class ClassFrame
	{
		// Количество кадров
		public int viNumImage;

		private Bitmap[] bitmap;
		private Region[] region;

		// создаем массивы bitmap[viNumImage],region[viNumImage]
		public void CreateFrames()
		{
			this.bitmap=new Bitmap[this.viNumImage];
			this.region=new Region[this.viNumImage];
		}

		// изображение кадра j
		public void SetFrameB(Bitmap b,int j)
		{
			this.bitmap[j]=b;
		}

		// контур кадра j: изображение без пикселей цвета левого верхнего пикселя
		public void SetFrameR(int j)
		{
			this.region[j]=BitmapConverter.ToRegion(this.bitmap[j],this.bitmap[j].GetPixel(0,0),TransparencyMode.ColorKeyTransparent);
		}

		public Region GetRegion(int j)
		{
			return this.region[j];
		}

		public Bitmap GetbBitmap(int j)
		{
			return this.bitmap[j];
		}
	}
}
