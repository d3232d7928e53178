/*
 * Shows a fixed dialog whose label is filled at construction with the assembly's product name,
 * version and description; its OK button sets the dialog result and closes the form.
 */
using System.Reflection;
using System.Windows.Forms;

namespace serpent
{
	/// <summary>
	/// Информация о программе: название, версия и описание из сборки
	/// </summary>
	public class AboutBox1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;

		public AboutBox1()
		{
			InitializeComponent();
			Assembly assembly=typeof(AboutBox1).Assembly;
			// Both attributes must be present on the assembly, since GetCustomAttribute gives null
			// when one is absent and dereferencing it throws.
			this.label1.Text=assembly.GetCustomAttribute<AssemblyProductAttribute>().Product
				+"\nVersion "+assembly.GetName().Version
				+"\n\n"+assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(268, 90);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(205, 108);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// AboutBox1
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new System.Drawing.Size(292, 143);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion

		// Закрываем окно
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
