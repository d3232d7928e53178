using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;

namespace serpent
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Drawing into a back buffer keeps the per-tick swaps of Region and BackgroundImage
			// from flickering.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer, true);
		}

		#region "Переменные"
		//	Массив всех WAV файлов, которые используются 
		//  в программу.Файлы берутся из каталога Wav
		//  Каждый файл WAV проигрывается когда на дисплее 
		//  ментовоза появлеятся тот или иной кадр

		private System.Collections.SortedList sortedlistWav=new System.Collections.SortedList();

		//  Генератор случайных чисел
		private System.Random rand=new System.Random(System.DateTime.Now.Millisecond);

		//	Через какое время должен проигрываться кадр с WAV
		//  Эта переменная определяет количество тиков /время запуска таймера (timer3)/ когда 
		//	произойдет вывод
		public int viBeepStart=30;

		//  Разрешен ли вывод звука. По умолчанию разрешен
		public bool fSound=true;

		//   Переменная true когда созданы изображения для 
		//   памяти.
		//   Если она true , то вызвается из меню для создания 
		//   файла frames.frm . Этот файл содержит все кадры 
		//   в памяти. Это нужно для того, чтобы быстрее отображались 
		//   кадры во время проигрывания
		public bool fYesLod=true;

		//   Блокирует работу таймеров
		public bool fBlock=true;

		//   Директория с файлами EXE
		private string sCurDir=string.Empty;

		//   Имя файла с сохраненными кадрами
		private string sFileNameFrames="frames.frm";

		//   Каждое смещение формы оп времени взависимости от 
		//   скорости передвижения ментовиза
		public int PixelMove=20;

		//   Контур изображения создается при уменьшении 
		//   процентом от оригинала, задется iPixelPress
		public int iPixelPress=1;
		public System.Windows.Forms.Timer timer1;
		public System.Windows.Forms.Timer timer2;
		#endregion

		// экземпляр класс Frame , содержащий в себе создание
		// формы ментовоза из контура и прозрачных частей формы
		public ClassFrame myFrame;

		//  Размер рабочего стола
		private System.Drawing.Size screen;
		//   Текущее, от 0 до 22, изображение движения ментовоза
		private int viActiveNumber;
		//   Текущее, от 24 до 33, изображение, когда проигрывается wav-файл
		private int viActiveNumberWav;
		//   Счетчик , который обеспечивает проигрывание 
		//   WAV файла
		private int viBeep;

		// после первого запуска
		public bool fStart;

		// Количество кадров для ментовоза
		private	int viNumImage;

		public bool fBottom;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		public Form1 myForm;
		public ClassBR br;
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.timer3 = new System.Windows.Forms.Timer(this.components);
			this.timer4 = new System.Windows.Forms.Timer(this.components);
			this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Interval = 150;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// timer2
			// 
			this.timer2.Enabled = true;
			this.timer2.Interval = 1000;
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem6,
            this.menuItem7,
            this.menuItem4,
            this.menuItem5,
            this.menuItem3,
            this.menuItem1});
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Settings";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "Repeat";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.Text = "-";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "SaveFrames";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 4;
			this.menuItem5.Text = "Help";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 5;
			this.menuItem3.Text = "About";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 6;
			this.menuItem1.Text = "Exit";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// timer3
			// 
			this.timer3.Enabled = true;
			this.timer3.Interval = 1000;
			this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
			// 
			// timer4
			// 
			this.timer4.Interval = 200;
			this.timer4.Tick += new System.EventHandler(this.timer4_Tick);
			// 
			// axWindowsMediaPlayer1
			// 
			this.axWindowsMediaPlayer1.Enabled = true;
			this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(35, 119);
			this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
			this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
			this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(222, 116);
			this.axWindowsMediaPlayer1.TabIndex = 0;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.axWindowsMediaPlayer1);
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Form1";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "mycar";
			this.TopMost = true;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResizeBegin += new System.EventHandler(this.Form1_ResizeBegin);
			this.ResizeEnd += new System.EventHandler(this.Form1_ResizeEnd);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseUp);
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem1;

		// Обеспечивает периодическое проигрывание WAV файлов
		public System.Windows.Forms.Timer timer3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;

		// Обеспечивает мигание во время проигрывания WAV файла.
		// Период таймера равен 200 mS
		private System.Windows.Forms.Timer timer4;

		private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		#region Events

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// блокируем работу таймеров
			fBlock=true;
			this.axWindowsMediaPlayer1.Visible=false;
			this.axWindowsMediaPlayer1.PlayStateChange+=new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(axWindowsMediaPlayer1_PlayStateChange);
			string strFile=string.Empty;

			// установка размера экрана
			Screen[] allMyScreens = System.Windows.Forms.Screen.AllScreens;
			// Uses the working area of the first listed screen, which leaves out the taskbar.
			screen.Width=allMyScreens[0].WorkingArea.Width;
			screen.Height=allMyScreens[0].WorkingArea.Height;

			//получаем имя_EXE файла И директорию с файлом EXE
			try
			{
				strFile=Environment.CommandLine;
				// A quoted command line starts with the exe path, so "D:\x\serpent.exe" in quotes
				// yields D:\x. Without quotes the current directory is used.
				if(strFile.Contains("\""))
				{
					strFile= strFile.Replace("\"","");
					strFile=strFile.Trim();
					// директория с EXE
					sCurDir=strFile.Substring(0,strFile.LastIndexOf("\\"));
				}
				else
				{
					sCurDir=Directory.GetCurrentDirectory();
				}
			}
			catch(Exception)
			{
				sCurDir=Directory.GetCurrentDirectory();
			}



			// Settings are read before the frames load, because pixelpress sets the reduction
			// applied while the frames are built.
			iRegistry(0,"draralin","serpent");
			
			vGetFrames();

			// Timers act only after myFrame exists.
			fBlock=false;
			this.DoubleBuffered=true;

			// период таймера 150 мс
			timer1.Enabled=true;
			fStart=true;
			
		}

		//    Загружает кадры в память
		//    Если есть каталог с bmp, загружает их
		//    Если нет, то ищет frames.frm
		public void vGetFrames()
		{
			fYesLod=false;
			//    Есть ли каталог SetFrame с *.bmp. Если есть, то загружаются из него
			//    Если нет, то загружаются из файла frames.frm
			if(Directory.Exists(sCurDir+@"\SetFrame"))
			{
				this.vGetFramesFromBmp();
			}

			//   Если  fYesLod=true , то создан frames.frm 
			// он будет создан при нажатии ту кнопку устройства 
			// мыши, когда  fYesLod=true   .После создания  fYesLod=false
			//   Если  fYesLod=false , то загружается из  файла frames.frm
			if(fYesLod)
			{
				menuItem4.Visible=true;
			}


			//    Если fYesLod==false , то загружается из файла frames.frm
			if(!fYesLod)
			{
				this.menuItem4.Visible=false;
				if(!File.Exists(sCurDir+@"\"+sFileNameFrames))
				{
					MessageBox.Show(" Отсутствует файл "+sCurDir+@"\frames.frm "+"в директории программы!!","Ошибка!",MessageBoxButtons.OK,MessageBoxIcon.Error);
					// Closing here stops the load before any frame is displayed.
					this.Close();
					return ;
				}
				else if(!this.vLoadFrames())
				{
					MessageBox.Show(" Не читается файл "+sCurDir+@"\frames.frm "+"в директории программы!!","Ошибка!",MessageBoxButtons.OK,MessageBoxIcon.Error);
					this.Close();
					return ;
				}
			}




			// A copy is assigned so the form never holds the region object kept by myFrame.
			this.Region=this.myFrame.GetRegion(this.viActiveNumber).Clone();
			this.BackgroundImage=this.myFrame.GetbBitmap(this.viActiveNumber);
			DesktopLocation=new Point(screen.Width-this.Width,screen.Height-this.Height);

			// Restarts the travel sequence, so the first timer1 tick shows frame 1.
			this.viActiveNumber=0;
		}

		//  Загружает кадры из frames.frm
		private bool vLoadFrames()
		{

			this.br=new ClassBR();
			BinaryFormatter bf = null;
			FileStream fs = null;
			try
			{
				fs = new FileStream(sCurDir+@"\"+sFileNameFrames, FileMode.Open, FileAccess.Read);
				bf = new BinaryFormatter();
				this.br = bf.Deserialize(fs) as ClassBR;
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Console.WriteLine(ex.Message);
			}
			catch (IOException)
			{
			}
			finally 
			{
				if (fs != null)
					fs.Close();
				if (bf != null)
					bf = null;
			}

			// Read and format errors are swallowed. A missing, unreadable or wrongly typed file
			// leaves br null and returns false.
			if(br==null || br.b==null)
			{
				return false;
			}
			this.viNumImage=br.b.Length;


			if(this.viNumImage>=2)
			{
				this.myFrame=new ClassFrame();
				this.myFrame.viNumImage=this.viNumImage;

		// создаем  массивы frame[viNumImage],region[viNumImage],bitmap[viNumImage],bitmapNegative[viNumImage]
				this.myFrame.CreateFrames();
	
				Bitmap b1;
				for(int j=0;j<this.viNumImage;j++)	
				{

					// Keeps every iPixelPress-th pixel in each direction. With 2, a 201x100 image
					// becomes 100x50, built from pixels (0,0), (2,0) and so on. iPixelPress must
					// be at least 1.
					b1=new Bitmap(br.b[j].Width/this.iPixelPress,br.b[j].Height/this.iPixelPress);
	
					// изменяем оригинальную bitmap.
					// это нужно для того чтобы можно было 
					// ускорить область отображения ментовоза за время
					// N миллисекунд
					for(int i=0;i<br.b[j].Width/this.iPixelPress;i++)	
					{
						for(int k=0;k<br.b[j].Height/this.iPixelPress;k++)	
						{
							b1.SetPixel(i,k,br.b[j].GetPixel(i*this.iPixelPress,k*this.iPixelPress));
						}
					}
					
					// изменим размер картинки
					this.myFrame.SetFrameB(b1,j);
			
					// создаем контурное отображение
					this.myFrame.SetFrameR(j);

					// размер формы дисплея равен размеру
					// контурного божражения 
					if(j==0)
					{
						// The form takes the size of the first frame.
						this.Width=this.myFrame.GetbBitmap(j).Width;
						this.Height=this.myFrame.GetbBitmap(j).Height;
					}
				}

			}
		// The deserialized bitmaps are not needed once they are copied into myFrame.
		br=null;
		return true;
		}

		// Загружает кадры из каталога SetFrame
		public void vGetFramesFromBmp()
		{
			string strFile=string.Empty;
			// Files are ordered by name, so "frame10.bmp" comes before "frame2.bmp". The numbers
			// in the names need equal width to keep the frame order.
			SortedList sortedlist=new SortedList();
			// создаем экземпляр класса Frame - обработка изображений на дисплее
			this.myFrame=new ClassFrame();

			// Store the Image names of the Selected File in an Array
			string[] f = Directory.GetFiles(sCurDir+@"\SetFrame\","*.bmp");
			// Считаем количество изображений для ментовоза
			// Дальше будем делать кадры для отображения менсовоза
			this.viNumImage=0;
			foreach(string f1 in f)
			{
				sortedlist.Add(f1,f1);
				this.viNumImage++;
			}
			this.myFrame.viNumImage=this.viNumImage;

			// создаем  массивы frame[viNumImage],region[viNumImage],bitmap[viNumImage],bitmapNegative[viNumImage]
			this.myFrame.CreateFrames();

			// записыавем			  
			int j=0;
			// Only a set of more than two images offers saving to frames.frm. With fewer,
			// vGetFrames falls back to loading that file.
			if(this.viNumImage>2)
			{
				this.fYesLod=true;
			}
            foreach (DictionaryEntry myDE in sortedlist)
			{
				// определяем имя файла
				strFile=myDE.Key.ToString();

				//  загружаем bmp
				Bitmap b=new Bitmap(new MemoryStream(File.ReadAllBytes(strFile)));
				// Same reduction as in vLoadFrames.
				Bitmap b1=new Bitmap(b.Width/this.iPixelPress,b.Height/this.iPixelPress);

				// изменяем оригинальную bitmap.
				// это нужно для того чтобы можно было 
				// ускорить область отображения ментовоза за время
				// N миллисекунд
				for(int i=0;i<b.Width/this.iPixelPress;i++)	
				{
					for(int k=0;k<b.Height/this.iPixelPress;k++)	
					{
						b1.SetPixel(i,k,b.GetPixel(i*this.iPixelPress,k*this.iPixelPress));
					}
				}
					
				// изменим размер картинки
				this.myFrame.SetFrameB(b1,j);
			
				// создаем контурное отображение
				this.myFrame.SetFrameR(j);

				// размер формы дисплея равен размеру
				// контурного божражения 
				if(j==0)
				{
					this.Width=this.myFrame.GetbBitmap(j).Width;
					this.Height=this.myFrame.GetbBitmap(j).Height;
				}
	
				// b was built from a copy of the file's bytes, so the file is not locked. It is
				// disposed once its pixels are copied.
				b.Dispose();
				b=null;

				// устанавливаем размер очередного кадра для ментовоза
				j++;
			}
		}

		// Вызывается когда нажата на крестик
		private void Form1_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			iRegistry(1,"draralin","serpent");
		}

		// Вызывается, когда нажата кнопка мыши 
		// Перемещение формы по дисплею с помощью мыши
		private bool mousePressed;
		private Point diff;
		private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				this.mousePressed = true;

				Point point = new Point(e.X, e.Y);
				point = this.PointToScreen(point);
				// This is the cursor's offset from the form's corner. Keeping it during the drag
				// stops the form from jumping under the cursor.
				diff.X  = point.X - DesktopLocation.X;
				diff.Y  = point.Y - DesktopLocation.Y;

			}
		}
		private void Form1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The form moves only while the left button stays down after a MouseDown on it.
			if (this.mousePressed && (e.Button & MouseButtons.Left) != 0)
			{
				Point point = new Point(e.X, e.Y);
				
				// вычисляем теекущие координаты экрана холла
				point=this.PointToScreen(point);
				point.X=point.X-diff.X;
				point.Y=point.Y-diff.Y;

				// устанавливаем форму для отображения на 
				// новые координаты
				this.DesktopLocation=point;
			
			}
		}
		private void Form1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.mousePressed = false;
		}

		// Устанавливает переменные из констант и реестра
		private int iRegistry(int viMode,string sKey,string sProgram)
		{
			RegistryKey r;
			sKey="Software\\"+sKey+@"\"+sProgram;
			// Mode 0 reads the values, creating the key if it is absent. Any other mode writes
			// them. Returns 0 on success and 1 on failure.
			if(viMode==0)
			{
				r=Registry.CurrentUser.OpenSubKey(sKey);
				if(r==null)
				{
					r=Registry.CurrentUser.CreateSubKey(sKey);
				}
			}
			else
			{
				r=Registry.CurrentUser.OpenSubKey(sKey,true);
			}

			if(r!=null)
			{

				if(viMode==0)
				{
					string[] names=r.GetValueNames();
					//  есть ли параметр в реестре
					if(names.Length!=0)
					{
						foreach(string v in names)
						{
							switch(v)
							{
								case "speedkadr":
									// Numeric values must be stored as DWORD for the int casts to
									// work, and the interval must be at least 1.
									this.timer1.Interval=(int)r.GetValue("speedkadr");
									break;

								case "speedline":
									this.PixelMove=(int)r.GetValue("speedline");
									break;

								case "fsound":
									// SetValue stores a bool as the string "True" or "False", so
									// the value is parsed rather than cast.
									this.fSound=Convert.ToBoolean(r.GetValue("fsound"));
									break;

								case "vibeepstart":
									this.viBeepStart=(int)r.GetValue("vibeepstart");
									break;

								case "pixelpress":
									this.iPixelPress=(int)r.GetValue("pixelpress");
									break;
							}
						}

						r.Close();
						return 0;
					}

					// если параметра нет, то устанавливаем параметры
					// по умолчанию
					r.SetValue("speedkadr",this.timer1.Interval);
					r.SetValue("speedline",this.PixelMove);
					r.SetValue("fsound",this.fSound);
					r.SetValue("vibeepstart",this.viBeepStart);

					r.Close();

					return 0;
				}
				// устанавливаем параметры в настоящие значения
				try
				{
					r.SetValue("speedkadr",this.timer1.Interval);
					r.SetValue("speedline",this.PixelMove);
					r.SetValue("fsound",this.fSound);
					r.SetValue("vibeepstart",this.viBeepStart);
					r.SetValue("pixelpress",this.iPixelPress);

					r.Close();
				}
				catch (Exception)
				{
					return 1;
				}
				return 0;


			}
			return 1;
		}
		// Проигрывает последовательно 23 кадра
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(this.fBlock)
			{
				return;
			}

			this.viActiveNumber=this.viActiveNumber+1;
			// Frames 1 to 23 play once, one per tick. Afterwards the form rests on frame 23 and is
			// no longer pinned to the bottom edge.
			if(this.viActiveNumber>=24)
			{
				this.viActiveNumber=23;
				timer2.Enabled=false;
			}
			this.Region=this.myFrame.GetRegion(viActiveNumber).Clone();
			this.BackgroundImage=this.myFrame.GetbBitmap(viActiveNumber);
		}

		// Удерживает форму у нижней границы экрана
		private void timer2_Tick(object sender, System.EventArgs e)
		{
			if(this.fBlock)
			{
				return;
			}
	
			this.fBlock=true;

			// Keeps the form on the bottom edge of the working area each second until the travel
			// sequence ends.
			DesktopLocation=new Point(DesktopLocation.X,screen.Height-this.Height);
			this.fBlock=false;
		}

		#region Контекстное меню формы
		// Выход из программы
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		// Установки параметров программы
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.timer1.Enabled=false;
			this.timer2.Enabled=false;
			this.timer3.Enabled=false;
			Form2 myForm=new Form2();
			myForm.myForm=this;
			myForm.ShowDialog();
		}

		//  Информация о программе
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			AboutBox1 aboutBox=new AboutBox1();

			aboutBox.Show();

		}
		#endregion

		// Загружает список WAV файлов и периодически проигрывает их
		private void timer3_Tick(object sender, System.EventArgs e)
		{
			// Rescans the Wav directory on the first tick after loading and on every tick while
			// blocked. The directory must exist beside the executable.
			if(fBlock||fStart)
			{
				fStart=false;
				string[] f = Directory.GetFiles(sCurDir+@"\Wav\","*.wav");
				this.sortedlistWav.Clear();
				foreach(string f1 in f)
				{
					sortedlistWav.Add(f1,f1);
				}
				return;
			}
	
			// Вывод bitmap и WAV
			if(this.viBeep>=this.viBeepStart && this.fSound)
			{
				// ЗДЕСЬ ВЫВОД WAV-файла и 
				// кадры с (25 -32) -	ментовоз вывод синего

				// Блокируем таймер timer1 , который
				// привел бы к проигрыванию кадров на 
				// перемещения менсовоза.

				// Блокировка
				if(this.fSound && this.sortedlistWav.Count>0)
				{
					// The travel animation pauses while a sound plays, and the player's stop event
					// resumes it.
					this.timer1.Enabled=false;
					this.viActiveNumberWav=25;
					this.timer4.Enabled=true;

					// генерируем индекс 
					int i2=rand.Next(0,this.sortedlistWav.Count);
					this.axWindowsMediaPlayer1.URL=this.sortedlistWav.GetByIndex(i2).ToString();

					this.axWindowsMediaPlayer1.Ctlcontrols.play();
				}
				this.viBeep=0;
			}
			// viBeep counts timer3 ticks. With the 1000 ms interval and viBeepStart 30, a sound
			// starts roughly every 30 seconds, and the count restarts even when no wav file was
			// found.
			this.viBeep=this.viBeep+1;
		}

		// Этот обработчик вызывается Windows Media Player,
		// когда проигрывание wav закончено
		private void axWindowsMediaPlayer1_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
		{
			// Разрелаем мигание менсовоза
			if(this.axWindowsMediaPlayer1.playState==WMPLib.WMPPlayState.wmppsStopped)
			{
				// The handler fires on every state change, but only Stopped ends the blinking.
				this.timer4.Enabled=false;
				this.timer1.Enabled=true;
				// The next timer1 tick moves to frame 23 and stays there, so the last travel frame
				// replaces whichever blinking frame was shown.
				this.viActiveNumber=22;

			}
		}

		// Мигание менсовоза
		private void timer4_Tick(object sender, System.EventArgs e)
		{
			// Shows frames 25 to 32, then spends one extra tick on 32 before restarting. A cycle
			// is 9 ticks, 1.8 s at 200 ms. Frames up to 32 are read, so a set needs at least 33
			// images.
			if(this.viActiveNumberWav<33)
			{
				this.Region=this.myFrame.GetRegion(viActiveNumberWav).Clone();
				this.BackgroundImage=this.myFrame.GetbBitmap(viActiveNumberWav);
				this.viActiveNumberWav=this.viActiveNumberWav+1;
			}
			else
			{
				this.viActiveNumberWav=25;
			}
		}

		// Перед смещением - делаем форму невидимой
		private void Form1_ResizeBegin(object sender, System.EventArgs e)
		{
			// The form is hidden while it is resized or moved, and shown again afterwards.
			this.Visible=false;
		}

		// Смещение окончено- делаем форму видимой
		private void Form1_ResizeEnd(object sender, System.EventArgs e)
		{
			this.Visible=true;
		}
	
		// Сохраняет загруженные кадры в frames.frm
		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			

			this.br=new ClassBR();
			// frames.frm stores the already reduced bitmaps, and loading reduces them again by
			// iPixelPress. Saved and loaded with 2, each side ends up a quarter of the original.
			this.br.b=new System.Drawing.Bitmap[viNumImage];

		
			for (int i=0;i< viNumImage;i++)
			{
				this.br.b[i]=this.myFrame.GetbBitmap(i);
			}

			

			BinaryFormatter bf = null;

			using (FileStream fs1 = File.Create(sCurDir+@"\"+sFileNameFrames)) 
			{
				try
				{
					bf = new BinaryFormatter();
					bf.Serialize(fs1, this.br);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}

			// The item is hidden after saving, so the set is written once per load.
			this.menuItem4.Visible=false;
		}

		// Вывод справки о программе
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			if(File.Exists(sCurDir+@"\readme.doc"))
			{
				Process.Start(sCurDir+@"\readme.doc");
			}
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			// Reloading the frames also restarts the travel sequence from frame 0, and the sound
			// countdown starts again.
			this.vGetFrames();
			this.viBeep=0;
			this.Enabled=true;
		}


		#endregion
	}
}
