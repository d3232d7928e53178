/*
 * Edits five settings of the main form. On load it copies the current frame interval, move step,
 * sound flag, sound period and contour reduction into the controls, and on close it writes them
 * back only when the result is OK. myForm must be set before the dialog is shown, because both
 * handlers read it. However the dialog closes, all three main timers are switched on again.
 */
using System.Windows.Forms;

namespace serpent
{
	/// <summary>
	/// Установки параметров программы
	/// </summary>
	public class Form2 : System.Windows.Forms.Form
	{
		// Главная форма, параметры которой изменяются
		public Form1 myForm;

		public Form2()
		{
			InitializeComponent();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.NumericUpDown numericUpDown3;
		private System.Windows.Forms.NumericUpDown numericUpDown4;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 14);
			this.label1.Size = new System.Drawing.Size(150, 20);
			this.label1.Text = "Frame interval, ms";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(170, 12);
			this.numericUpDown1.Maximum = new decimal(100000);
			this.numericUpDown1.Minimum = new decimal(1);
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(80, 20);
			this.numericUpDown1.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 44);
			this.label2.Size = new System.Drawing.Size(150, 20);
			this.label2.Text = "Move step, pixels";
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.Location = new System.Drawing.Point(170, 42);
			this.numericUpDown2.Maximum = new decimal(1000);
			this.numericUpDown2.Minimum = new decimal(1);
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(80, 20);
			this.numericUpDown2.TabIndex = 1;
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(12, 72);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(150, 20);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "Sound";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 104);
			this.label3.Size = new System.Drawing.Size(150, 20);
			this.label3.Text = "Sound every, s";
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.Location = new System.Drawing.Point(170, 102);
			this.numericUpDown3.Maximum = new decimal(3600);
			this.numericUpDown3.Minimum = new decimal(1);
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(80, 20);
			this.numericUpDown3.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 134);
			this.label4.Size = new System.Drawing.Size(150, 20);
			this.label4.Text = "Contour reduction";
			// 
			// numericUpDown4
			// 
			this.numericUpDown4.Location = new System.Drawing.Point(170, 132);
			this.numericUpDown4.Maximum = new decimal(10);
			this.numericUpDown4.Minimum = new decimal(1);
			this.numericUpDown4.Name = "numericUpDown4";
			this.numericUpDown4.Size = new System.Drawing.Size(80, 20);
			this.numericUpDown4.TabIndex = 4;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(94, 168);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(175, 168);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 6;
			this.button2.Text = "Cancel";
			// 
			// Form2
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(262, 203);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label1, this.numericUpDown1, this.label2, this.numericUpDown2, this.checkBox1,
            this.label3, this.numericUpDown3, this.label4, this.numericUpDown4, this.button1, this.button2});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form2";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Settings";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form2_FormClosed);
			this.Load += new System.EventHandler(this.Form2_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		// Показываем текущие значения параметров
		private void Form2_Load(object sender, System.EventArgs e)
		{
			// Assigning Value throws if the main form's number lies outside the control's Minimum
			// to Maximum range, for example an interval of 0 or above 100000.
			this.numericUpDown1.Value=this.myForm.timer1.Interval;
			this.numericUpDown2.Value=this.myForm.PixelMove;
			this.checkBox1.Checked=this.myForm.fSound;
			this.numericUpDown3.Value=this.myForm.viBeepStart;
			this.numericUpDown4.Value=this.myForm.iPixelPress;
		}

		// OK - устанавливаем параметры, в любом случае запускаем таймеры,
		// остановленные на время установки
		private void Form2_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			if(this.DialogResult==DialogResult.OK)
			{
				this.myForm.timer1.Interval=(int)this.numericUpDown1.Value;
				this.myForm.PixelMove=(int)this.numericUpDown2.Value;
				this.myForm.fSound=this.checkBox1.Checked;
				this.myForm.viBeepStart=(int)this.numericUpDown3.Value;
				this.myForm.iPixelPress=(int)this.numericUpDown4.Value;
			}
			this.myForm.timer1.Enabled=true;
			this.myForm.timer2.Enabled=true;
			this.myForm.timer3.Enabled=true;
		}
	}
}
