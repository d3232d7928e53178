// Stand-in for the Windows Media Player ActiveX control (AxWMPLib, WMPLib), which this machine
// can't have: only what serpent calls. play() plays the WAV named by URL with SoundPlayer and
// reports playing, then stopped when the length from the WAV header has passed.
using System;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Text;
using System.Windows.Forms;

namespace WMPLib
{
	public enum WMPPlayState
	{
		wmppsStopped,
		wmppsPlaying
	}
}

namespace AxWMPLib
{
	public class _WMPOCXEvents_PlayStateChangeEvent
	{
	}

	public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender,_WMPOCXEvents_PlayStateChangeEvent e);

	public class AxWindowsMediaPlayer : Control, ISupportInitialize
	{
		// отсчитывает длину звука в потоке окна
		private Timer timer=new Timer();

		public AxWindowsMediaPlayer()
		{
			this.timer.Tick+=new EventHandler(this.timer_Tick);
		}

		public AxHost.State OcxState { get; set; }
		public string URL { get; set; }
		public WMPLib.WMPPlayState playState { get; private set; }
		public AxWindowsMediaPlayer Ctlcontrols { get { return this; } }
		public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void play()
		{
			byte[] wav=File.ReadAllBytes(this.URL);
			// длина звука: размер блока data / байт в секунду
			int pos=12;
			while(Encoding.ASCII.GetString(wav,pos,4)!="data")
			{
				pos+=8+BitConverter.ToInt32(wav,pos+4);
			}
			long ms=BitConverter.ToInt32(wav,pos+4)*1000L/BitConverter.ToInt32(wav,28);
			new SoundPlayer(new MemoryStream(wav)).Play();
			this.timer.Stop();
			this.timer.Interval=(int)Math.Max(1,ms);
			this.timer.Start();
			this.vSetState(WMPLib.WMPPlayState.wmppsPlaying);
		}

		private void timer_Tick(object sender,EventArgs e)
		{
			this.timer.Stop();
			this.vSetState(WMPLib.WMPPlayState.wmppsStopped);
		}

		private void vSetState(WMPLib.WMPPlayState state)
		{
			this.playState=state;
			if(this.PlayStateChange!=null)
			{
				this.PlayStateChange(this,new _WMPOCXEvents_PlayStateChangeEvent());
			}
		}
	}
}
