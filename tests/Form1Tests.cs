/*
 * xUnit tests that drive the main form much as a user would. Each test clears the program's
 * registry key, copies the SetFrame and Wav folders from the test binary's folder into a fresh
 * temp directory, makes that directory current, and starts Form1 after writing any given registry
 * values. Helpers pump messages while polling, find the shown frame by reference, and act on
 * dialogs from a UI timer started before the action that opens them. Parallel runs are off because
 * tests share the current directory and the registry key.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BitmapToRegion;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace serpent.Tests
{
	// Form1 запускается как в Program, в папке с копией SetFrame/ и Wav/
	public class Form1Tests : IDisposable
	{
		private const string sKey=@"Software\draralin\serpent";
		private string sDir=Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
		private Form1 form;

		public Form1Tests()
		{
			// Passing false means a missing key does not throw, so every test starts with no
			// stored settings.
			Registry.CurrentUser.DeleteSubKeyTree(sKey,false);
			foreach(string s in new string[]{"SetFrame","Wav"})
			{
				Directory.CreateDirectory(Path.Combine(this.sDir,s));
				foreach(string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,s)))
				{
					File.Copy(f,Path.Combine(this.sDir,s,Path.GetFileName(f)));
				}
			}
			// The tests reach SetFrame, Wav and frames.frm by relative paths, so the current
			// directory must be the copy before Start.
			Directory.SetCurrentDirectory(this.sDir);
		}

		public void Dispose()
		{
			// The form may already be disposed, for example after Exit or a startup error.
			if(this.form!=null && !this.form.IsDisposed)
			{
				this.form.Close();
			}
			// The current directory is moved off sDir first, because Windows cannot delete a
			// directory that is current.
			Directory.SetCurrentDirectory(Path.GetTempPath());
			Directory.Delete(this.sDir,true);
		}

		// записывает пары имя-значение в реестр и запускает Form1
		private Form1 Start(params object[] values)
		{
			// values alternates name and value: Start("speedkadr",10) stores the int 10 as a DWORD
			// under speedkadr, and an odd count indexes past the end.
			for(int i=0;i<values.Length;i+=2)
			{
				Registry.SetValue(@"HKEY_CURRENT_USER\"+sKey,(string)values[i],values[i+1]);
			}
			this.form=new Form1();
			this.form.Show();
			return this.form;
		}

		/// <summary>
		/// Pumps window messages between tries so the form's timers can fire, and returns one more
		/// evaluation so a condition met at the deadline still counts. Until(() =&gt; false,300) is
		/// just a 300 ms pump.
		/// </summary>
		private static bool Until(Func<bool> f,int ms=5000)
		{
			DateTime end=DateTime.Now.AddMilliseconds(ms);
			while(!f() && DateTime.Now<end)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			return f();
		}

		// номер показанного кадра
		private static int Frame(Form1 f)
		{
			// Frames are compared by reference, so -1 means the background is none of the current
			// myFrame bitmaps.
			for(int i=0;i<f.myFrame.viNumImage;i++)
			{
				if(f.BackgroundImage==f.myFrame.GetbBitmap(i))
				{
					return i;
				}
			}
			return -1;
		}

		// когда откроется форма типа T, вызывает act
		private static void WhenShown<T>(Action<T> act) where T : Form
		{
			// A Windows Forms timer ticks on the UI thread, even inside a modal loop, so act can
			// run while the call that opened the window is still waiting.
			System.Windows.Forms.Timer t=new System.Windows.Forms.Timer();
			t.Interval=50;
			t.Tick+=delegate
			{
				foreach(Form f in Application.OpenForms)
				{
					// Form1 is excluded so that WhenShown<Form> matches the other window rather
					// than the main form.
					if(f is T && !(f is Form1) && f.Visible)
					{
						// Stopped before act, so a later tick cannot enter act again while it is
						// still running.
						t.Stop();
						act((T)f);
						return;
					}
				}
			};
			t.Start();
		}

		// область совпадает с рисунком без пикселей цвета левого верхнего
		private static void AssertShape(Region r,Bitmap b)
		{
			// Pixels that differ from the top-left pixel must be inside the region and matching
			// ones outside, which is the rule SetFrameR uses.
			for(int x=0;x<b.Width;x++)
			{
				for(int y=0;y<b.Height;y++)
				{
					Assert.Equal(b.GetPixel(x,y)!=b.GetPixel(0,0),r.IsVisible(x,y));
				}
			}
		}

		private static Bitmap Load(string sFile)
		{
			// Loading through a memory stream leaves the file unlocked, so SetFrame can be deleted
			// later.
			return new Bitmap(new MemoryStream(File.ReadAllBytes(sFile)));
		}

		[Fact]
		public void Start_ShapesAndPlacesWindowByFrame0_ThenWalksTo23()
		{
			// The window is expected to show frame 0 at frame 0's size in the bottom-right corner
			// of the primary working area, then walk to frame 23 and turn timer2 off.
			Form1 f=this.Start("speedkadr",10);
			Assert.Equal(0,Frame(f));
			Assert.Equal(f.myFrame.GetbBitmap(0).Size,f.Size);
			AssertShape(f.Region,f.myFrame.GetbBitmap(0));
			Rectangle area=Screen.AllScreens[0].WorkingArea;
			Assert.Equal(new Point(area.Width-f.Width,area.Height-f.Height),f.DesktopLocation);

			Assert.True(Until(() => Frame(f)==23));
			// The extra 300 ms checks that the animation stays on 23 rather than passing through
			// it.
			Until(() => false,300);
			Assert.Equal(23,Frame(f));
			Assert.False(f.timer2.Enabled);
		}

		[Fact]
		public void Frames_FromSetFrameInNameOrder_ShrunkByPixelpress_EachWithItsShape()
		{
			Form1 f=this.Start("pixelpress",2);
			string[] files=Directory.GetFiles("SetFrame");
			Array.Sort(files);
			// The copied SetFrame holds 34 images, and menu item 3 is visible while the frames
			// come from files.
			Assert.Equal(34,f.myFrame.viNumImage);
			Assert.True(f.ContextMenu.MenuItems[3].Visible);
			for(int j=0;j<34;j++)
			{
				Bitmap b=f.myFrame.GetbBitmap(j),original=Load(files[j]);
				// pixelpress 2 halves each side, so pixel (7,5) of the result must equal original
				// pixel (14,10): every second pixel is sampled.
				Assert.Equal(new Size(original.Width/2,original.Height/2),b.Size);
				Assert.Equal(original.GetPixel(2*7,2*5),b.GetPixel(7,5));
				Assert.Equal(original.GetPixel(2*33,2*5),b.GetPixel(33,5));
				AssertShape(f.myFrame.GetRegion(j),b);
			}
		}

		[Fact]
		public void SaveFrames_ThenStartWithoutSetFrame_LoadsSameFramesFromFile()
		{
			Form1 f=this.Start();
			// Saving is expected to write frames.frm and hide the item. The next start, without
			// SetFrame, must rebuild both the images and their shapes from that file alone.
			f.ContextMenu.MenuItems[3].PerformClick();
			Assert.False(f.ContextMenu.MenuItems[3].Visible);
			Assert.True(File.Exists("frames.frm"));
			f.Close();

			string[] files=Directory.GetFiles("SetFrame");
			Array.Sort(files);
			// The originals are read before SetFrame is removed, so the reloaded frames can be
			// checked against them at every third pixel in x and y.
			Bitmap[] originals=Array.ConvertAll(files,Load);
			Directory.Delete("SetFrame",true);
			f=this.Start();
			Assert.False(f.ContextMenu.MenuItems[3].Visible);
			Assert.Equal(34,f.myFrame.viNumImage);
			for(int j=0;j<34;j++)
			{
				for(int x=0;x<originals[j].Width;x+=3)
				{
					for(int y=0;y<originals[j].Height;y+=3)
					{
						Assert.Equal(originals[j].GetPixel(x,y).ToArgb(),f.myFrame.GetbBitmap(j).GetPixel(x,y).ToArgb());
					}
				}
				AssertShape(f.myFrame.GetRegion(j),originals[j]);
			}
		}

		[Fact]
		public void Start_WithTwoFramesAndNoOrUnreadableFramesFile_ShowsErrorAndCloses()
		{
			string[] files=Directory.GetFiles("SetFrame");
			Array.Sort(files);
			// Only two frame files are kept. First with no frames.frm and then with a text file in
			// its place, startup must show a window titled "Ошибка!" and dispose the form.
			for(int j=2;j<files.Length;j++)
			{
				File.Delete(files[j]);
			}
			foreach(string sFrm in new string[]{null,"not a frames file"})
			{
				if(sFrm!=null)
				{
					File.WriteAllText("frames.frm",sFrm);
				}
				string sTitle=null;
				// Registered before Start because sTitle is checked as soon as Start returns, so
				// the window must already have been seen by then.
				WhenShown<Form>(m => { sTitle=m.Text; m.Close(); });
				Form1 f=this.Start();
				Assert.Equal("Ошибка!",sTitle);
				Assert.True(Until(() => f.IsDisposed,2000));
				// Form1_Load включает timer1 и после Close; программа здесь уже завершилась бы
				f.timer1.Enabled=false;
			}
		}

		[Fact]
		public void Settings_ShowsValuesInForce_OkAppliesThem_CancelKeepsThem_TimersRunAgain()
		{
			Form1 f=this.Start("speedkadr",10);
			// Menu item 0 opens Form2 and waits until it closes. Typing "0" into numericUpDown4,
			// whose minimum is 1, is expected to end up as 1.
			WhenShown<Form2>(d =>
			{
				NumericUpDown speed=(NumericUpDown)d.Controls.Find("numericUpDown1",true)[0];
				Assert.Equal(10,speed.Value);
				speed.Value=500;
				((NumericUpDown)d.Controls.Find("numericUpDown2",true)[0]).Value=7;
				((CheckBox)d.Controls.Find("checkBox1",true)[0]).Checked=false;
				((NumericUpDown)d.Controls.Find("numericUpDown3",true)[0]).Value=5;
				((NumericUpDown)d.Controls.Find("numericUpDown4",true)[0]).Text="0";
				((Button)d.AcceptButton).PerformClick();
			});
			f.ContextMenu.MenuItems[0].PerformClick();
			Assert.Equal(new object[]{500,7,false,5,1},new object[]{f.timer1.Interval,f.PixelMove,f.fSound,f.viBeepStart,f.iPixelPress});
			Assert.True(f.timer1.Enabled && f.timer2.Enabled && f.timer3.Enabled);

			WhenShown<Form2>(d =>
			{
				NumericUpDown speed=(NumericUpDown)d.Controls.Find("numericUpDown1",true)[0];
				Assert.Equal(500,speed.Value);
				speed.Value=20;
				((Button)d.CancelButton).PerformClick();
			});
			// Cancel leaves the interval at 500 although 20 was entered, and the timers run again
			// because FormClosed switches them on either way.
			f.ContextMenu.MenuItems[0].PerformClick();
			Assert.Equal(500,f.timer1.Interval);
			Assert.True(f.timer1.Enabled && f.timer2.Enabled && f.timer3.Enabled);
		}

		[Fact]
		public void Exit_ClosesAndKeepsSettingsInRegistry_NextStartUsesThem()
		{
			Form1 f=this.Start();
			// A start with an empty key is expected to store the default speedkadr of 150.
			Assert.Equal(150,Registry.GetValue(@"HKEY_CURRENT_USER\"+sKey,"speedkadr",null));
			f.timer1.Interval=33;
			f.PixelMove=7;
			f.fSound=false;
			f.viBeepStart=5;
			f.iPixelPress=2;
			// Menu item 6 must dispose the form and save all five settings under the names read
			// below. fsound goes through Convert.ToBoolean because its stored type is not fixed.
			f.ContextMenu.MenuItems[6].PerformClick();
			Assert.True(f.IsDisposed);
			using(RegistryKey r=Registry.CurrentUser.OpenSubKey(sKey))
			{
				Assert.Equal(new object[]{33,7,false,5,2},new object[]{r.GetValue("speedkadr"),r.GetValue("speedline"),Convert.ToBoolean(r.GetValue("fsound")),r.GetValue("vibeepstart"),r.GetValue("pixelpress")});
			}

			f=this.Start();
			Assert.Equal(new object[]{33,7,false,5,2},new object[]{f.timer1.Interval,f.PixelMove,f.fSound,f.viBeepStart,f.iPixelPress});
			// pixelpress 2 gives a 50×25 window, half of frame 0's size.
			Assert.Equal(new Size(50,25),f.Size);
		}

		[Fact]
		public void Sound_PlaysWavWhileFrames25To32Blink_ThenResumesFrom22_NotWhenOff()
		{
			// vibeepstart 3 with sound on is expected to stop timer1 within 7 s while the sound
			// plays.
			Form1 f=this.Start("speedkadr",10,"vibeepstart",3);
			Assert.True(Until(() => !f.timer1.Enabled,7000));
			DateTime start=DateTime.Now;
			bool fBlink=true;
			long viSeen=0;
			Until(() =>
			{
				int i=Frame(f);
				// While timer1 is off, only frames 25 to 32 or 23 may show. Each frame seen sets
				// bit i, so 0x1FE<<24|1<<23 means all of 25 to 32 and 23 appeared.
				fBlink&=i>=25 && i<=32 || i==23;
				viSeen|=1L<<i;
				return f.timer1.Enabled;
			});
			double seconds=(DateTime.Now-start).TotalSeconds;
			Assert.True(fBlink);
			Assert.Equal(0x1FEL<<24|1L<<23,viSeen);
			// The blink must last between 1.9 and 2.6 s, and the walk must then settle back on 23.
			Assert.InRange(seconds,1.9,2.6);
			Assert.True(Until(() => Frame(f)<25));
			Assert.Equal(23,Frame(f));

			f.fSound=false;
			// With sound off, timer1 must stay on for the whole 3.5 s.
			Assert.False(Until(() => !f.timer1.Enabled,3500));
		}

		[Fact]
		public void Repeat_ReloadsFramesAndPlaysAnimationAgain()
		{
			Form1 f=this.Start("speedkadr",10);
			Assert.True(Until(() => Frame(f)==23));
			ClassFrame old=f.myFrame;
			// Menu item 1 must replace myFrame with a new object and play the walk from an early
			// frame to 23 again.
			f.ContextMenu.MenuItems[1].PerformClick();
			Assert.NotSame(old,f.myFrame);
			Assert.True(Until(() => Frame(f)>0 && Frame(f)<23));
			Assert.True(Until(() => Frame(f)==23));
		}

		[Fact]
		public void Help_ShipsReadmeDocBesideProgram_AndWithoutItDoesNothing()
		{
			string sText=File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"readme.doc"));
			Assert.StartsWith(@"{\rtf1",sText);
			foreach(string s in new string[]{"Settings","Repeat","SaveFrames","Help","About","Exit","SetFrame","frames.frm","Wav"})
			{
				Assert.Contains(s,sText);
			}
			Form1 f=this.Start();
			// The click runs in sDir, where readme.doc is not copied, so it only has to return
			// without error.
			f.ContextMenu.MenuItems[4].PerformClick();
		}

		[Fact]
		public void About_ShowsNameAndVersionFromAssembly_OkClosesIt()
		{
			Form1 f=this.Start();
			AboutBox1 about=null;
			WhenShown<AboutBox1>(a => about=a);
			f.ContextMenu.MenuItems[5].PerformClick();
			Assert.True(Until(() => about!=null));
			Assert.Contains("serpent\nVersion 1.0.0.0",about.Controls.Find("label1",true)[0].Text);
			((Button)about.AcceptButton).PerformClick();
			Assert.True(about.IsDisposed);
			Assert.True(f.timer1.Enabled);
		}

		[Fact]
		public void Drag_LeftButtonMovesWindow_OtherButtonOrReleasedDoesNot()
		{
			Form1 f=this.Start();
			Point p=f.DesktopLocation;
			// Invokes the protected OnMouse handlers through reflection, so no real input is
			// needed. The coordinates are client-relative.
			Action<string,MouseButtons,int,int> mouse=(s,b,x,y) => typeof(Control).GetMethod(s,System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).Invoke(f,new object[]{new MouseEventArgs(b,1,x,y,0)});
			mouse("OnMouseDown",MouseButtons.Left,10,10);
			mouse("OnMouseMove",MouseButtons.Left,-30,-10);
			// A press at (10,10) followed by a move to (-30,-10) shifts the window by (-40,-20).
			Assert.Equal(new Point(p.X-40,p.Y-20),f.DesktopLocation);
			mouse("OnMouseUp",MouseButtons.Left,-30,-10);
			// After release, and while the right button is held, moves must leave the window where
			// it was.
			mouse("OnMouseMove",MouseButtons.Left,0,0);
			mouse("OnMouseDown",MouseButtons.Right,10,10);
			mouse("OnMouseMove",MouseButtons.Right,30,30);
			Assert.Equal(new Point(p.X-40,p.Y-20),f.DesktopLocation);
		}

		[Fact]
		public void Converter_TransparentLeavesKeyPixelsOut_OpaqueKeepsOnlyThem()
		{
			Bitmap b=new Bitmap(5,2);
			foreach(Point p in new Point[]{new Point(0,0),new Point(3,0),new Point(4,0),new Point(1,1)})
			{
				b.SetPixel(p.X,p.Y,Color.Red);
			}
			Region transparent=BitmapConverter.ToRegion(b,Color.FromArgb(0),TransparencyMode.ColorKeyTransparent);
			Region opaque=BitmapConverter.ToRegion(b,Color.FromArgb(0),TransparencyMode.ColorKeyOpaque);
			for(int x=0;x<5;x++)
			{
				for(int y=0;y<2;y++)
				{
					// The expected side of each pixel comes from its own ARGB value, so the check
					// holds whatever value the unpainted pixels have.
					bool fKey=b.GetPixel(x,y).ToArgb()==0;
					Assert.Equal(!fKey,transparent.IsVisible(x,y));
					Assert.Equal(fKey,opaque.IsVisible(x,y));
				}
			}
		}
	}
}
